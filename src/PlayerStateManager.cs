using UnityEngine;

public class PlayerStateManager : ScriptableObject
{
	private PlayerState m_State;		// Current state of the player

	public void Init( Rigidbody characterController, Transform playerTransform, PlayerController playerController )
	{
		m_State.Init( characterController, playerTransform, playerController );
	}
	
	public void Update()
	{
		m_State.Update();
	}
	
	public void ChangeState( PlayerState newState )
	{
		m_State = newState;
	}
}

/*
 * Holds the current PlayerState and forwards Init and Update to it; ChangeState must run first, as
 * PlayerController's Start does.
 */
using UnityEngine;

public class PlayerStateManager : ScriptableObject
{
	private PlayerState m_State;		// Current state of the player

	public void Init( Rigidbody rigidBody, Transform playerTransform, PlayerController playerController )
	{
		m_State.Init( rigidBody, playerTransform, playerController );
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

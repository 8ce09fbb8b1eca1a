using UnityEngine;

public class PlayerFlameScript : MonoBehaviour 
{
	public float m_StartSpeed;
	private Transform m_PlayerTransform;

	// Use this for initialization
	void Start () 
	{
		m_StartSpeed = particleSystem.startSpeed;
		m_PlayerTransform = this.transform.parent;

		if ( networkView.isMine )
		{
			// The owner's own flame is stopped locally.
			particleSystem.Stop();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Rising faster than 0.5 units/s adds 5 to the start speed. It then decays at 8.5 per
		// second, so +5 returns to base in about 0.6 s.
		if ( m_PlayerTransform.rigidbody.velocity.y > 0.5f )		// Fire speed goes up the higher player jumps
		{
			particleSystem.startSpeed = m_StartSpeed + 5;
		}
		else if ( particleSystem.startSpeed > m_StartSpeed )			// Fire speed goes down back to normal
		{
			particleSystem.startSpeed = particleSystem.startSpeed - Time.deltaTime * 8.5f;
		}
		else 																// Fire speed stays normal
		{
			particleSystem.startSpeed = m_StartSpeed;
		}
	}
}

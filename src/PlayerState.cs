using UnityEngine;

/// <summary>
/// Base class for movement states. Init must run before Update, because the stored references stay
/// null until then.
/// </summary>
public abstract class PlayerState : ScriptableObject
{
	protected Transform m_PlayerTransform;			// Player transform object
	protected Rigidbody m_RigidBody;				// Player rigidbody object
	protected PlayerController m_PlayerController;	// Player controller script
	
	/// <summary>
	/// Subclasses fill this each update.
	/// </summary>
	protected Vector3 m_TargetVelocity = Vector3.zero;		// Vector x,y,z of the velocity
	
	public virtual void Print()
	{
		Debug.Log( "PlayerState Print" );
	}
	
	// Use this for initialization
	virtual public void Init( Rigidbody rigidBody, Transform playerTransform, PlayerController playerController )
	{
		Debug.Log( "PlayerState Start" );

		m_PlayerTransform = playerTransform;
		m_RigidBody = rigidBody;
		m_PlayerController = playerController;
	}
	
	public virtual void Update()
	{	
		
	}
}

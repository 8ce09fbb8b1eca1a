using UnityEngine;

/// <summary>
/// Drives only the locally owned player. Remote copies disable this component in Start, so physics
/// and mouse-look run on one peer per player.
/// </summary>
public class PlayerController : MonoBehaviour
{
	public bool			m_CanJump = true;						// Enabled jumping
	public float		m_JumpHeight = 5.0f;						// Jump height
	public float		m_MaxVelocityChange = 5.0f;				

	public float		m_WalkSpeed = 6.0f;						// Walking speed
	public float		m_RunSpeed = 8.0f;						// Running speed
	public float		m_Gravity = -17.0f;						// Downwards gravity

	public float		m_CamSensitivity = 6.0f;					// X axis camera sensitivity
	public float		m_MinimumY = -85f;							// Minumun movement value on the Y axis for the camera
	public float		m_MaximumY = 85f;							// Maximum movement vaue on the Y axis for the camera
	
	private PlayerStateManager m_PlayerStateManager;
	
	private Transform m_CameraDummyTransform;			// Dummy object parented to the first person camera
	private Transform m_PlayerTransform;					// Transform of the first person controller
	private Rigidbody m_RigidBody;							// Rigidbody of the first person controller
	
	private Quaternion m_DefaultPlayerRotation;			// Default rotation of the player transform
	private bool m_Grounded = false;						// Checks if player is walking on ground

	private bool m_Crushed = false;


	private Quaternion m_DefaultCameraRotation;			// Default rotaion of the camera dummy object
	
	private Vector2 m_Rotation = Vector2.zero;				// Mouse view movement vector
	
	// Use this for initialization
	private void Start()
	{
		if( networkView.isMine )
		{
			m_CameraDummyTransform = this.transform.FindChild( "CameraDummy" ).transform;		// Assigning the camera dummy object
			m_PlayerTransform = this.transform;													// Assigning the player controller's transform
			m_RigidBody = this.GetComponent<Rigidbody>();

			// Keeps physics from tipping the body over. Rotation is set only by
			// updateCameraRotation.
			m_RigidBody.freezeRotation = true;

			m_DefaultCameraRotation = m_CameraDummyTransform.rotation;							// Assigning camera's rotation
			m_DefaultPlayerRotation = m_PlayerTransform.rotation;									// Assigning the player controller's rotation

			m_PlayerStateManager = ScriptableObject.CreateInstance<PlayerStateManager>();
			// The state must be set before Init, because Init forwards to the current state.
			m_PlayerStateManager.ChangeState( ScriptableObject.CreateInstance<WalkingState>() );
			m_PlayerStateManager.Init( m_RigidBody, m_PlayerTransform, this );
		}
		else
		{
			this.enabled = false;
		}
	}
	
	private void FixedUpdate()
	{
		// The state reads the flags from the previous step, including contacts from
		// OnCollisionStay, before they are reset and re-tested below.
		m_PlayerStateManager.Update();
		
		m_Grounded = false;		// Set the boolean m_Grounded to false when the player is in the air
		m_Crushed = false;


		Vector3 down = Vector3.down;		// Bottom vector used to check for ground below
		RaycastHit hit;						// Object to save raycast results
		
		// Ray length scales with the player's Y scale. At scale 1 it reaches 1.1 units below the
		// pivot.
		if ( Physics.Raycast( m_PlayerTransform.position, down, out hit, ( m_PlayerTransform.localScale.y * (1.1f) ) ) )
		{
			m_Grounded = true;			// Player is grounded
		}






		Vector3 up = Vector3.up;	
		
		// Anything directly overhead within the same distance marks the player crushed, and
		// PlayerHealthScript turns that into a death.
		if ( Physics.Raycast( m_PlayerTransform.position, up, out hit, ( m_PlayerTransform.localScale.y * (1.1f) ) ) )
		{
			m_Crushed = true;	
		}




	}
	
	// Update is called once per frame
	private void Update()
	{
		// Mouse-look runs only while the cursor is locked.
		if ( Screen.lockCursor )
		{
			updateCameraRotation();
		}
	}
	
	private void OnCollisionStay( Collision collisionInfo )
	{
		// Any contact not tagged "Stone" counts as ground, walls included.
		if ( collisionInfo.collider.tag != "Stone" )
		{	
			m_Grounded = true;
		}
	}
	
	public bool isGrounded()
	{
		return m_Grounded;
	}

	public bool isCrushed()
	{
		return m_Crushed;
	}

	public void setCrushed( bool crushed )
	{
		m_Crushed = crushed;
	}

	// Updates the camera angle based on mouse movement
	private void updateCameraRotation()
	{
		m_Rotation.x += Input.GetAxis( "Mouse X" ) * m_CamSensitivity;
		m_Rotation.y += Input.GetAxis( "Mouse Y" ) * m_CamSensitivity;
		
		// Only pitch is clamped (default -85 to 85) so the view cannot flip over. Yaw grows
		// without bound.
		m_Rotation.y = Mathf.Clamp( m_Rotation.y, m_MinimumY, m_MaximumY );
		
		Quaternion quatX = Quaternion.AngleAxis( m_Rotation.x, Vector3.up );
		Quaternion quatY = Quaternion.AngleAxis( m_Rotation.y, Vector3.left );

		// Yaw turns the whole body and pitch only the camera dummy, so the body stays upright.
		m_PlayerTransform.localRotation = m_DefaultPlayerRotation * quatX;
		m_CameraDummyTransform.localRotation = m_DefaultCameraRotation * quatY;
	}
	

}

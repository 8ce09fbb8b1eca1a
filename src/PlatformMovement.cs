/*
 * Moves platforms under server authority. On the server, doMove starts motion along a direction;
 * Update then moves the rigidbody at m_Speed, keeps it inside the sibling Volume collider's
 * bounds, and sends its position to clients whenever it has moved at least 0.1 since the last
 * send. Clients never integrate motion themselves; they ease toward the last position received. A
 * newly joined client is first snapped to the server position through setPosition.
 */
using UnityEngine;

public class PlatformMovement : MonoBehaviour {

	private bool m_Move;
	public float m_Speed = 5.0f;
	/// <summary>
	/// m_Direction is also compared in doMove to decide whether a repeated call reverses the
	/// platform.
	/// </summary>
	private Vector3 m_Direction = Vector3.zero;
	/// <summary>
	/// m_LastPosition is the last position sent to clients; m_NextPosition is the client-side
	/// target set by updateMovement.
	/// </summary>
	private Vector3 m_LastPosition, m_NextPosition;
	
	private Rigidbody m_RigidBody;
	private Bounds m_ParentBounds;
	private Vector3 m_ParentCenter;
	/// <summary>
	/// These bounds are captured once in Start, so later moving or scaling of either collider is
	/// not reflected.
	/// </summary>
	private Bounds m_Bounds;
	
	// Use this for initialization
	void Start () 
	{	
		m_RigidBody = GetComponent<Rigidbody>();
		m_RigidBody.freezeRotation = true;
		m_RigidBody.useGravity = false;
		
		m_LastPosition = m_RigidBody.position;
		m_NextPosition = m_RigidBody.position;

		// Requires a parent that has a child named Volume with a collider.
		m_ParentBounds = transform.parent.FindChild("Volume").collider.bounds;
		m_ParentCenter = m_ParentBounds.center;

		m_Bounds = transform.collider.bounds;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Network.peerType == NetworkPeerType.Server)
		{
			if(m_Move)
	        {
	            m_RigidBody.MovePosition(m_RigidBody.position + m_Direction * m_Speed * Time.deltaTime);
				// Prevent movement if it's beyond the limits
				// Only for SERVER. The client must do his best to follow the server
								
				activateBoundaries();
	        }
			// Synch with clients
	        if(shouldUpdateMovement())
	        {
				// OthersBuffered means clients that join later also replay every buffered update.
				networkView.RPC("updateMovement", RPCMode.OthersBuffered, m_RigidBody.position);
	            m_LastPosition = m_RigidBody.position;
	        }
		}
		else
		{
			// Clients ease toward the received position by 4×deltaTime per frame, about 6.7% of
			// the gap at 60 fps.
			m_RigidBody.MovePosition(Vector3.Lerp(m_RigidBody.position, m_NextPosition, 
				Time.deltaTime * 4));
		}
	}
	
	void OnPlayerConnected(NetworkPlayer networkPlayer)
	{
		if(Network.peerType == NetworkPeerType.Server)
		{
			// Sends the current position so the new client starts in place instead of easing in
			// from its scene position.
			networkView.RPC("setPosition", RPCMode.OthersBuffered, m_RigidBody.position);
		}
	}
	
	/// <summary>
	/// For each axis and side, if the platform's edge passes the volume's edge, the platform is
	/// pushed back by twice the overshoot and stopped. For example, with a limit of 10 and a
	/// platform top at 10.3, it shifts by -0.6 so the top sits at 9.7. Motion resumes only after
	/// another doMove call.
	/// </summary>
	private void activateBoundaries()
	{
		// Top limit
		if(m_RigidBody.position.y + m_Bounds.size.y * 0.50f > m_ParentCenter.y + m_ParentBounds.size.y * 0.50f)
		{
			m_RigidBody.MovePosition(m_RigidBody.position + new Vector3(0, (m_ParentCenter.y + m_ParentBounds.size.y * 0.50f) - 
				(m_RigidBody.position.y + m_Bounds.size.y * 0.50f), 0) * 2);
			m_Move = false;
		}
		// Bottom
		if(m_RigidBody.position.y - m_Bounds.size.y * 0.50f < m_ParentCenter.y - m_ParentBounds.size.y * 0.50f)
		{
			m_RigidBody.MovePosition(m_RigidBody.position + new Vector3(0, (m_ParentCenter.y - m_ParentBounds.size.y * 0.50f) - 
				(m_RigidBody.position.y - m_Bounds.size.y * 0.50f), 0) * 2);
			m_Move = false;
		}
		// Back
		if(m_RigidBody.position.z + m_Bounds.size.z * 0.50f > m_ParentCenter.z + m_ParentBounds.size.z * 0.50f)
		{
			m_RigidBody.MovePosition(m_RigidBody.position + new Vector3(0, 
				0, (m_ParentCenter.z + m_ParentBounds.size.z * 0.50f) - (m_RigidBody.position.z + m_Bounds.size.z * 0.50f)) * 2);
			m_Move = false;
		}
		// Front
		if(m_RigidBody.position.z - m_Bounds.size.z * 0.50f < m_ParentCenter.z - m_ParentBounds.size.z * 0.50f)
		{
			m_RigidBody.MovePosition(m_RigidBody.position + new Vector3(0, 
				0, (m_ParentCenter.z - m_ParentBounds.size.z * 0.50f) - (m_RigidBody.position.z - m_Bounds.size.z * 0.50f)) * 2);
			m_Move = false;
		}
		// Right
		if(m_RigidBody.position.x + m_Bounds.size.x * 0.50f > m_ParentCenter.x + m_ParentBounds.size.x * 0.50f)
		{
			m_RigidBody.MovePosition(m_RigidBody.position + new Vector3((m_ParentCenter.x + m_ParentBounds.size.x * 0.50f) - 
				(m_RigidBody.position.x + m_Bounds.size.x * 0.50f), 0, 0) * 2);
			m_Move = false;
		}
		// Left
		if(m_RigidBody.position.x - m_Bounds.size.x * 0.50f < m_ParentCenter.x - m_ParentBounds.size.x * 0.50f)
		{
			m_RigidBody.MovePosition(m_RigidBody.position + new Vector3((m_ParentCenter.x - m_ParentBounds.size.x * 0.50f) - 
				(m_RigidBody.position.x - m_Bounds.size.x * 0.50f), 0, 0) * 2);
			m_Move = false;
		}
	}
	
	private bool shouldUpdateMovement()
	{
		if(Vector3.Distance(m_RigidBody.position, m_LastPosition) >= 0.1f)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Giving the same direction twice reverses the platform: doMove(right) then doMove(right)
	/// gives left, and a third call gives right again. A different direction simply replaces the
	/// current one, and every call restarts motion.
	/// </summary>
	public void doMove(Vector3 direction)
	{
		m_Move = true;
		if(m_Direction == direction)
		{
			m_Direction = -direction;
		}
		else
		{
			m_Direction = direction;
		}
	}
	
	[RPC]
	void updateMovement(Vector3 newPosition)
	{
		// This only sets the target; the actual movement happens in the client branch of Update.
		m_NextPosition = newPosition;
	}
	
	[RPC]
	void setPosition(Vector3 newPosition)
	{
		// Writes the transform directly rather than easing, so the platform jumps straight to the
		// server position.
		transform.position = newPosition;
	}
}

/*
 * Aims and fires the local player's weapon. Each frame Update turns the weapon dummy like the
 * camera, finds the point the camera looks at, and derives a normalized direction from the weapon
 * to that point, so shots leaving the weapon converge on what the camera centers on. Holding Fire1
 * or Fire2 starts the shoot coroutine, which plays effects, raycasts along that direction and
 * sends RPCs: Fire1 damages players of the other team, Fire2 asks the server to move a hit
 * platform. m_CanShoot blocks a new shot until the coroutine has waited m_FireLatency.
 */
using UnityEngine;
using System.Collections;

public class RayCasterWeapon : MonoBehaviour 
{
	public float m_Power = 10.0f;
	public float m_Range = 200.0f;
	public const float m_FireLatency = 0.15f;
	
	private bool m_CanShoot = true;

	public Transform m_ImpactParticle;
	public Transform m_MovePlatformParticle;

	public Transform m_FlashRightParticle;
	public Transform m_FlashLeftParticle;

	public AudioClip m_EnemyAudioClip;
	public AudioClip m_ImpactClip;
	public AudioClip m_PlatformAudioClip;
	
	private Vector3 m_Position;
	private Vector3 m_Direction;
	
	private Transform m_WeaponDummyTransform;
	private Transform m_CameraTransform;

	private Transform m_FlashDummyRTransform;
	private Transform m_FlashDummyLTransform;

	private GameObject m_Player;

	public bool m_MyNetworkView;
	
	// Use this for initialization
	void Start () 
	{
		// Remote copies are disabled, so Update and shoot run only on the owner; the RPC methods
		// below still run on every peer's copy.
		if ( networkView.isMine )
		{
			m_MyNetworkView = true;

			m_WeaponDummyTransform = this.transform;
			m_CameraTransform = Camera.main.transform;
			
			// ignore player's layer for the ray cast		
			m_Player = m_WeaponDummyTransform.parent.gameObject;		
			// Moving the parent player onto Ignore Raycast keeps the rays here from hitting the
			// player's own collider.
			m_WeaponDummyTransform.parent.gameObject.layer = LayerMask.NameToLayer( "Ignore Raycast" );

			m_FlashDummyRTransform = m_WeaponDummyTransform.FindChild( "FlashDummyR" );
			m_FlashDummyLTransform = m_WeaponDummyTransform.FindChild( "FlashDummyL" );
		}
		else
		{
			this.enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{			
		// The RPC goes out only when the squared lengths of the two Euler-angle vectors differ, so
		// an unchanged camera sends nothing.
		if ( m_WeaponDummyTransform.rotation.eulerAngles.sqrMagnitude != m_CameraTransform.rotation.eulerAngles.sqrMagnitude )
		{
			m_WeaponDummyTransform.rotation = m_CameraTransform.rotation;

			networkView.RPC( "updateWeaponRotation", RPCMode.Others, m_CameraTransform.rotation );
		}

		m_Position = m_WeaponDummyTransform.position;
		
		Vector3 weaponToCamera = m_CameraTransform.position - m_Position;
		float sqrWeaponDistance = weaponToCamera.sqrMagnitude;		// Player to weapon distance
		
		// Removes the weapon's offset from the aim distance: with range 200 and the weapon 0.5
		// units from the camera, dis is sqrt(40000 - 0.25), about 199.999.
		float dis = Mathf.Sqrt( m_Range * m_Range - sqrWeaponDistance );	// Calculating new distance for ray cast
		
		Vector3 fwd = m_CameraTransform.TransformDirection( Vector3.forward ) * dis;	// Calculation new direction
		Vector3 result = m_CameraTransform.position + fwd;	// New position variable
		
		RaycastHit hit;
		
		// No maximum distance is given, so a hit at any range replaces the fallback point dis
		// ahead of the camera.
		if ( Physics.Raycast( m_CameraTransform.position, fwd, out hit ) )
		{
			result = hit.point;
		}
		
		m_Direction = result - m_Position;
		
		m_Direction.Normalize();
		Debug.DrawLine( m_Position, (m_Position + m_Direction * m_Range) );
		
		if ( Input.GetButton( "Fire1" ) || Input.GetButton( "Fire2" ) )
		{
			if ( m_CanShoot )
			{				
				m_CanShoot = false;
				
				// When both buttons are held, Fire1 wins.
				StartCoroutine( shoot( Input.GetButton("Fire1"), m_FireLatency ) );
			}
		}
	}
	
	private IEnumerator shoot( bool fire1, float fireLatency )
	{
		if ( fire1 )
		{
			AudioSource.PlayClipAtPoint( m_EnemyAudioClip, m_FlashDummyRTransform.position );

			networkView.RPC( "instantiateFlashRightParticle", RPCMode.All, m_FlashDummyRTransform.position );
		}
		else
		{
			AudioSource.PlayClipAtPoint( m_PlatformAudioClip, m_FlashDummyLTransform.position );

			networkView.RPC( "instantiateFlashLeftParticle", RPCMode.All, m_FlashDummyLTransform.position );
		}

		RaycastHit hit;
		
		// The ray starts at the weapon and is limited to m_Range.
		if ( Physics.Raycast( m_Position, m_Direction * m_Range, out hit, m_Range ) )
		{
			AudioSource.PlayClipAtPoint( m_ImpactClip, hit.point );
		
				if ( fire1 )
				{
					// Damage is only sent when the hit object's tag is the opposite team of the
					// shooter's own tag; other hits only get the impact effect.
					if ( hit.transform.CompareTag( "RedTeam" ) && m_Player.tag == "GreenTeam" )
					{
						GameObject gameManager = GameObject.FindGameObjectWithTag( "GameManager" );
						PlayerStatus playerStatus = gameManager.GetComponent<PlayerStatus>();

						// The target is passed by object name, and shootPlayer looks it up with
						// GameObject.Find on each peer.
						networkView.RPC( 
							"shootPlayer", 
							RPCMode.AllBuffered, 
							hit.transform.gameObject.name, 
							playerStatus.m_NetworkPlayerID,
							playerStatus.m_PlayerName
						);
					}
					
					if ( hit.transform.CompareTag( "GreenTeam" ) && m_Player.tag == "RedTeam" )
					{
						GameObject gameManager = GameObject.FindGameObjectWithTag( "GameManager" );
						PlayerStatus playerStatus = gameManager.GetComponent<PlayerStatus>();

						networkView.RPC( 
							"shootPlayer", 
							RPCMode.AllBuffered, 
							hit.transform.gameObject.name, 
							playerStatus.m_NetworkPlayerID,
							playerStatus.m_PlayerName
						);
					}

					networkView.RPC( "instantiateImpactParticle", RPCMode.All, hit.point);
				}
				else
				{
					if ( hit.transform.CompareTag( "Platform" ) )
					{
						networkView.RPC( 
							"movePlatform", 
							RPCMode.Server, 
							hit.transform.gameObject.name,
							hit.normal
						);
					}

					// The Fire2 hit particle is networked and appears at the hit point whether or
					// not a platform was hit.
					Network.Instantiate( m_MovePlatformParticle, hit.point, Quaternion.identity, 0 );
				}
		}
		
		// m_CanShoot stays false during this wait, allowing at most one shot every m_FireLatency
		// (0.15 s).
		yield return new WaitForSeconds( fireLatency );
		
		m_CanShoot = true;
	}

	// ------------------- RPCs -------------------
	[RPC]
	void shootPlayer( string attackedPlayerName, NetworkPlayer attackingPlayerID, string attackingPlayerName )
	{	
		GameObject attackedPlayer = GameObject.Find( attackedPlayerName );
		
		if ( attackedPlayer )
		{
			PlayerHealthScript playerHealthScript = attackedPlayer.GetComponent<PlayerHealthScript>();
			// Runs on each peer's copy of the shooter's weapon and subtracts that copy's m_Power;
			// only the hit player's owner acts on the result in PlayerHealthScript.
			playerHealthScript.m_Health -= m_Power;
			playerHealthScript.m_AttackerID = attackingPlayerID;
			playerHealthScript.m_AttackerName = attackingPlayerName;
		}
	}

	[RPC]
	void movePlatform( string attackedPlatformName, Vector3 hitNormal )
	{	
		GameObject attackedPlatform = GameObject.Find( attackedPlatformName );
		
		PlatformMovement platformMovement = attackedPlatform.GetComponent<PlatformMovement>();
	
		// Only moves the platform when the named object has a PlatformMovement component; the RPC
		// is sent to the server only.
		if ( platformMovement )
		{
			platformMovement.doMove( hitNormal );
		}
	}

	[RPC]
	void instantiateImpactParticle( Vector3 pos )
	{
		Instantiate( m_ImpactParticle, pos, Quaternion.identity );
	}
	
	[RPC]
	void instantiateFlashRightParticle( Vector3 pos )
	{
		Transform flashInstance = Instantiate( m_FlashRightParticle, pos, Quaternion.identity ) as Transform;

		// Parented to the weapon so the flash follows it as it turns.
		flashInstance.parent = this.transform;
	}

	[RPC]
	void instantiateFlashLeftParticle( Vector3 pos )
	{
		Transform flashInstance = Instantiate( m_FlashLeftParticle, pos, Quaternion.identity ) as Transform;

		flashInstance.parent = this.transform;
	}

	[RPC]
	void updateWeaponRotation( Quaternion newRotation )
	{
		this.transform.rotation = newRotation;
	}
}

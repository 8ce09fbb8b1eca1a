/*
 * Tracks the local player's health and ends a life in one of three ways: health dropping to zero
 * credits the last attacker with a point and logs the kill on every peer; the m_Kill flag or a
 * crush reported by PlayerController counts a death only; m_DestroyAndRespawn changes neither
 * score nor deaths. Every path goes through destroyAndRespawn, which asks SpawnScript to respawn
 * and removes this owner's networked objects. It also draws an F1 team-change window whose team
 * choices count a death and respawn the player on the new team.
 */
using UnityEngine;

public class PlayerHealthScript : MonoBehaviour 
{
	public float m_Health = 100.0f;
	public float m_MaxHealth = 100.0f;
	/// <summary>
	/// Set remotely by the shootPlayer RPC in RayCasterWeapon, together with m_AttackerName, so
	/// both name the last peer that hit this player.
	/// </summary>
	public NetworkPlayer m_AttackerID;
	public string m_AttackerName;

	public bool m_DestroyAndRespawn;
	public bool m_Kill;

	public AudioClip m_DeathSound;
	
	private bool m_ShowChangeTeamWindow;

	private SpawnScript m_SpawnScript;
	private PlayerStatus m_PlayerStatus;
	private PlayerController m_PlayerController;
	private NetworkScript m_NetworkScript;

	private Transform m_PlayerTransform;

	// Use this for initialization
	void Start () 
	{
		// Only the owning peer resolves these references, and Update and OnGUI check isMine again
		// before using them.
		if ( networkView.isMine )
		{
			GameObject spawnManager = GameObject.FindGameObjectWithTag( "SpawnManager" );
			m_SpawnScript = spawnManager.GetComponent<SpawnScript>();

			m_Health = 100;

			GameObject gameManager = GameObject.FindGameObjectWithTag( "GameManager" );
			m_PlayerStatus = gameManager.GetComponent<PlayerStatus>();

			m_PlayerController = this.GetComponent<PlayerController>();

			m_PlayerTransform = this.transform;

			m_NetworkScript = GameObject.FindGameObjectWithTag( "NetworkManager" ).GetComponent<NetworkScript>();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( networkView.isMine )
		{
			if ( Input.GetKeyDown( KeyCode.F1 ) )
			{
				m_ShowChangeTeamWindow = !m_ShowChangeTeamWindow;
			}

			if ( m_Health <= 0 )
			{
				// The attacker gets one point and this player one death, both sent out through
				// PlayerStatus RPCs before the respawn.
				m_PlayerStatus.updatePlayerScore( m_AttackerID, 1 );
				m_PlayerStatus.updateDeaths( 1 );

				networkView.RPC( "showCombatLogMessage", RPCMode.AllBuffered, m_AttackerName, m_PlayerStatus.m_PlayerName );

				destroyAndRespawn();
			}

			if ( m_DestroyAndRespawn )
			{
				destroyAndRespawn();

				m_DestroyAndRespawn = false;
			}

			// A crush counts a death like m_Kill, and both flags are cleared so the same event is
			// not counted again next frame.
			if ( m_Kill || m_PlayerController.isCrushed() )
			{
				m_PlayerStatus.updateDeaths( 1 );
				destroyAndRespawn();
				m_Kill = false;
				m_PlayerController.setCrushed( false );
			}
		}
	}

	private void destroyAndRespawn()
	{
		// PlayClipAtPoint plays on its own temporary source, so the sound is not cut off when the
		// player object is destroyed below.
		AudioSource.PlayClipAtPoint( m_DeathSound, m_PlayerTransform.position );

		m_SpawnScript.m_Respawn = true;
		// Clears this owner's buffered RPCs so peers joining later do not replay them for the
		// destroyed player.
		Network.RemoveRPCs( networkView.owner );
		Network.DestroyPlayerObjects( networkView.owner );
	}

	[RPC]
	private void showCombatLogMessage( string attackerName, string destroyedName )
	{
		GameObject gameManager = GameObject.FindGameObjectWithTag( "GameManager" );
		CombatLog combatLog = gameManager.GetComponent<CombatLog>();

		combatLog.m_UpdateKillMessage = true;
		combatLog.m_AttackerName = attackerName;
		combatLog.m_DestroyedName = destroyedName;
	}

	void OnGUI()
	{
		if ( networkView.isMine )
		{
			GUI.skin = m_NetworkScript.thisAmigaGUISkin;

			if ( m_ShowChangeTeamWindow )
			{
				// Centers the 330 by 160 window: on a 1024 by 768 screen it starts at (347, 304).
				float posX = (Screen.width / 2) - 165;
				float posY = (Screen.height / 2) - 80;
				Rect windowLocation = new Rect( posX, posY, 330.0f, 160.0f );

				// Window ID 0; GUILayout.Window calls ChangeTeamWindow to lay out its buttons.
				windowLocation = GUILayout.Window( 0, windowLocation, ChangeTeamWindow, "Change Team" );
			}
		}
	}

	private void ChangeTeamWindow( int windowID )
	{
		// Each team button closes the window, counts a death, sets SpawnScript's team flags and
		// the team name in the player list, then respawns the player.
		if ( GUILayout.Button( "Join Red Team", GUILayout.Height( 30 ) ) )
		{
			m_ShowChangeTeamWindow = false;
			m_PlayerStatus.updateDeaths( 1 );

			m_SpawnScript.m_AmIOnTheRedTeam = true;
			m_SpawnScript.m_AmIOnTheGreenTeam = false;

			GameObject gameManager = GameObject.FindGameObjectWithTag( "GameManager" );
			PlayerStatus playerStatus = gameManager.GetComponent<PlayerStatus>();
			playerStatus.updatePlayerTeam( "red" );

			destroyAndRespawn();
		}

		// This button sets the green flags and the "green" team name.
		if ( GUILayout.Button( "Join Blue Team", GUILayout.Height( 30 ) ) )
		{
			m_ShowChangeTeamWindow = false;
			m_PlayerStatus.updateDeaths( 1 );

			m_SpawnScript.m_AmIOnTheRedTeam = false;
			m_SpawnScript.m_AmIOnTheGreenTeam = true;

			GameObject gameManager = GameObject.FindGameObjectWithTag( "GameManager" );
			PlayerStatus playerStatus = gameManager.GetComponent<PlayerStatus>();
			playerStatus.updatePlayerTeam( "green" );

			destroyAndRespawn();
		}
		
		if ( GUILayout.Button( "Return to Game", GUILayout.Height( 30 ) ) )
		{
			m_ShowChangeTeamWindow = false;
		}
	}

	public bool showChangeTeamWindow()
	{
		return m_ShowChangeTeamWindow;
	}
}

/*
 * Runs a capture base on the server. Trigger callbacks mark players as on or off the base. Each
 * server frame counts them per team and moves a shared signed timer up for red players and down
 * for green players. When the timer passes plus or minus the stay time, that team scores, the
 * timer resets, and buffered RPCs push the scores and a respawn flag to the other peers.
 * FlameLightScript reads the timer through the getters.
 */
using UnityEngine;

public class BaseScript : MonoBehaviour
{
	/// <summary>
	/// Signed progress in seconds: positive values favour red, negative values favour green.
	/// </summary>
	private float m_TimeOnBase = 0.0f;
	/// <summary>
	/// Seconds of uncontested presence a team needs; the timer must pass plus or minus this value
	/// to score.
	/// </summary>
	private float m_TimeToStay = 40.0f;
	private PlayerStatus m_PlayerStatus;
	private GameObject[] redPlayers;
	private GameObject[] greenPlayers;
	
	void Start()
	{
		GameObject playerStatusObject = GameObject.FindGameObjectWithTag("GameManager");
		m_PlayerStatus = playerStatusObject.GetComponent<PlayerStatus>();
	}
	
	void Update ()
	{
		if (Network.peerType == NetworkPeerType.Server)
		{
			checkPlayersOnBase();
		}
	}
	
	/// <summary>
	/// Recounts the on-base players every server frame from the tagged objects, using the flags
	/// that the trigger callbacks set.
	/// </summary>
	void checkPlayersOnBase()
	{
		redPlayers = GameObject.FindGameObjectsWithTag("RedTeam");
		greenPlayers = GameObject.FindGameObjectsWithTag("GreenTeam");
		
		int redTeamInBase = 0;
		for (int i = 0; i < redPlayers.Length; i++)
		{
			PlayerBaseScript playerScript = redPlayers[i].GetComponent<PlayerBaseScript>();
			if (playerScript.m_IsOnBase == true)
			{
				redTeamInBase += 1;
			}
		}
		
		int greenTeamInBase = 0;
		for (int i = 0; i < greenPlayers.Length; i++)
		{
			PlayerBaseScript playerScript = greenPlayers[i].GetComponent<PlayerBaseScript>();
			if (playerScript.m_IsOnBase == true)
			{
				greenTeamInBase += 1;
			}
		}
		
		// The timer moves only while at most one team is present, so it freezes while both teams
		// hold the base; with nobody inside, both products are zero and it stays put.
		if (redTeamInBase == 0 || greenTeamInBase == 0)
		{
			// Each present player adds time: three red players at 0.02 s per frame add 0.06 s, so
			// 40 s is reached after about 13.3 s.
			m_TimeOnBase += Time.deltaTime * redTeamInBase;
			m_TimeOnBase -= Time.deltaTime * greenTeamInBase;
			
			bool scoreChanged = false;
			if (m_TimeOnBase > m_TimeToStay)
			{
				Debug.Log("RedTeam++");
				m_PlayerStatus.m_RedTeamScore++;
				scoreChanged = true;
			}
			if (m_TimeOnBase < -m_TimeToStay)
			{
				Debug.Log("GreenTeam++");
				m_PlayerStatus.m_GreenTeamScore++;
				scoreChanged = true;
			}
			
			if (scoreChanged)
			{
				// Without this reset the timer would stay past the limit and the same team would
				// score again on every frame.
				m_TimeOnBase = 0.0f;
				// The server changed its own scores above; OthersBuffered sends to every other
				// peer and keeps the call for peers that connect later.
				networkView.RPC("updateScoreOnClients", RPCMode.OthersBuffered, m_PlayerStatus.m_GreenTeamScore, m_PlayerStatus.m_RedTeamScore);
				networkView.RPC("respawnAllPlayers", RPCMode.OthersBuffered);
			}
			
			if (m_PlayerStatus.m_RedTeamScore > 0 || m_PlayerStatus.m_GreenTeamScore > 0)
			{
				Debug.Log("LOADLEVEL");	
			}
		}
	}
	
	/// <summary>
	/// Sets the flag on every physics step while a team player overlaps the trigger; OnTriggerExit
	/// clears it.
	/// </summary>
	void OnTriggerStay(Collider other)
	{
		if (other.tag == "RedTeam" || other.tag == "GreenTeam")
		{
			PlayerBaseScript playerScript = other.GetComponent<PlayerBaseScript>();
			playerScript.m_IsOnBase = true;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (other.tag == "RedTeam" || other.tag == "GreenTeam")
		{
			PlayerBaseScript playerScript = other.GetComponent<PlayerBaseScript>();
			playerScript.m_IsOnBase = false;
		}
	}
	
	/// <summary>
	/// Overwrites both scores with the server's values, in the same green-then-red order the server
	/// sends. The PlayerStatus is fetched again on each call rather than read from the field.
	/// </summary>
	[RPC]
	void updateScoreOnClients(int newGreenTeamScore, int newRedTeamScore)
	{
		GameObject playerStatusObject = GameObject.FindGameObjectWithTag("GameManager");
		m_PlayerStatus = playerStatusObject.GetComponent<PlayerStatus>();
		m_PlayerStatus.m_GreenTeamScore = newGreenTeamScore;
		m_PlayerStatus.m_RedTeamScore = newRedTeamScore;
	}
	
	[RPC]
	void updateRedTeamScoreOnClients(int newScore)
	{
		GameObject playerStatusObject = GameObject.FindGameObjectWithTag("GameManager");
		m_PlayerStatus = playerStatusObject.GetComponent<PlayerStatus>();
		m_PlayerStatus.m_RedTeamScore = newScore;
	}
	
	[RPC]
	void updateGreenTeamScoreOnClients(int newScore)
	{
		GameObject playerStatusObject = GameObject.FindGameObjectWithTag("GameManager");
		m_PlayerStatus = playerStatusObject.GetComponent<PlayerStatus>();
		m_PlayerStatus.m_GreenTeamScore = newScore;
	}
	
	/// <summary>
	/// Only sets m_DestroyAndRespawn on every tagged player. Because the RPC is sent with
	/// OthersBuffered, this runs on the receiving peers and not on the server.
	/// </summary>
	[RPC]
	void respawnAllPlayers()
	{
		redPlayers = GameObject.FindGameObjectsWithTag("RedTeam");
		greenPlayers = GameObject.FindGameObjectsWithTag("GreenTeam");
		
		for (int i = 0; i < redPlayers.Length; i++)
		{
			PlayerHealthScript playerScript = redPlayers[i].GetComponent<PlayerHealthScript>();
			playerScript.m_DestroyAndRespawn = true;
		}
		for (int i = 0; i < greenPlayers.Length; i++)
		{
			PlayerHealthScript playerScript = greenPlayers[i].GetComponent<PlayerHealthScript>();
			playerScript.m_DestroyAndRespawn = true;
		}	
	}
	
	public float getTimeOnBase()
	{
		return m_TimeOnBase;
	}
	
	public float getTimeToStay()
	{
		return m_TimeToStay;
	}
}

using UnityEngine;

/// <summary>
/// Puts the local player into the game: on a client that has just connected, or whose player must
/// respawn, it instantiates the player of its team at that team's spawn point.
/// </summary>
public class SpawnScript : MonoBehaviour
{
	public Transform m_RedTeamPlayer;
	public Transform m_GreenTeamPlayer;
	public Transform m_RedSpawnPoint;
	public Transform m_GreenSpawnPoint;

	public bool m_Respawn;
	public bool m_AmIOnTheRedTeam;
	public bool m_AmIOnTheGreenTeam;
	public bool justConnectedToServer;
	
	void OnConnectedToServer()
	{
		justConnectedToServer = true;
	}
	
	void Update()
	{
		// The server is a dedicated host; only clients have a player.
		if (Network.peerType == NetworkPeerType.Client && (justConnectedToServer || m_Respawn))
		{
			justConnectedToServer = false;
			m_Respawn = false;
			
			// A copy with no team yet joins the smaller one, red on a tie.
			if (!m_AmIOnTheRedTeam && !m_AmIOnTheGreenTeam)
			{
				int redCount = GameObject.FindGameObjectsWithTag("RedTeam").Length;
				int greenCount = GameObject.FindGameObjectsWithTag("GreenTeam").Length;
				m_AmIOnTheRedTeam = redCount <= greenCount;
				m_AmIOnTheGreenTeam = !m_AmIOnTheRedTeam;
				
				PlayerStatus playerStatus = GameObject.FindGameObjectWithTag("GameManager").GetComponent<PlayerStatus>();
				playerStatus.updatePlayerTeam(m_AmIOnTheRedTeam ? "red" : "green");
			}
			
			if (m_AmIOnTheRedTeam)
			{
				Network.Instantiate(m_RedTeamPlayer, m_RedSpawnPoint.position, m_RedSpawnPoint.rotation, 0);
			}
			else
			{
				Network.Instantiate(m_GreenTeamPlayer, m_GreenSpawnPoint.position, m_GreenSpawnPoint.rotation, 0);
			}
			GameStatus.PlayerEnteredGame = true;
		}
	}
}

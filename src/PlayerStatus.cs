/*
 * Keeps this peer's own score, deaths, name and team, plus m_PlayerList, a copy on every peer of
 * all players' info keyed by NetworkPlayer. Changes travel as RPCs sent with AllBuffered, so a
 * peer joining later replays them and builds the same list. A client registers itself on
 * connecting or on m_Restart, the server removes disconnected players, and score goes both to the
 * list and, through a server relay, to the scorer's own m_PlayerScore.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerStatus : MonoBehaviour 
{
	public NetworkPlayer m_NetworkPlayerID;
	
	public int m_PlayerScore;
	public int m_PlayerDeaths;
	public string m_PlayerName;
	public string m_PlayerTeam;
	
	public List<PlayerInfo> m_PlayerList = new List<PlayerInfo>();
	
	public int m_RedTeamScore;
	public int m_GreenTeamScore;
	
	public bool m_Restart;
	
	// Use this for initialization
	void Start () 
	{	
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// A restart re-registers the client with a new list entry and zero score; the death count
		// is kept.
		if ( Network.peerType == NetworkPeerType.Client && m_Restart )
		{
			Debug.Log( "RRRRREEEESSTAAAAARRTTT" );
			m_Restart = false;
			
			m_NetworkPlayerID = Network.player;	
			m_PlayerScore = 0;	
			
			networkView.RPC( "addPlayerToPlayerList", RPCMode.AllBuffered, m_NetworkPlayerID );
		}
	}
	
	void OnPlayerConnected( NetworkPlayer player )
	{
		// Runs on the server and targets only the new player, whose playerJustConnected then flags
		// every team-tagged player object.
		networkView.RPC( "playerJustConnected", player );
	}
	
	void OnConnectedToServer()
	{
		m_NetworkPlayerID = Network.player;	
		
		m_PlayerScore = 0;	
		m_PlayerDeaths = 0;	

		
		
		networkView.RPC( "addPlayerToPlayerList", RPCMode.AllBuffered, m_NetworkPlayerID );
	}
	
	void OnPlayerDisconnected( NetworkPlayer networkPlayer )
	{
		networkView.RPC( "removePlayerFromPlayerList", RPCMode.AllBuffered, networkPlayer );
	}
	
	public void updatePlayerName( string newName )
	{
		m_PlayerName = newName;
		
		// The list entry is found by m_NetworkPlayerID, so this needs OnConnectedToServer or a
		// restart to have set it first.
		networkView.RPC( "updatePlayerListName", RPCMode.AllBuffered, m_NetworkPlayerID, m_PlayerName );
	}
	
	public void updatePlayerTeam( string newTeam )
	{
		m_PlayerTeam = newTeam;
		
		networkView.RPC( "updatePlayerListTeam", RPCMode.AllBuffered, m_NetworkPlayerID, m_PlayerTeam );
	}
	
	public void updatePlayerScore( NetworkPlayer scorerID, int score )
	{
		// The server relays to the scorer's own peer through updateScorer, which adds to that
		// peer's local m_PlayerScore, while the second RPC adds to the scorer's list entry on
		// every peer.
		networkView.RPC( "updateScorerOnServer", RPCMode.Server, scorerID, score );
		
		networkView.RPC( "updatePlayerListScore", RPCMode.AllBuffered, scorerID, score );
	}

	public void updateDeaths( int deathCount )
	{
		// The running total is sent, not the increment, so updatePlayerDeaths overwrites the list
		// value: after three deaths every copy holds 3.
		m_PlayerDeaths += deathCount;

		networkView.RPC( "updatePlayerDeaths", RPCMode.AllBuffered, m_NetworkPlayerID, m_PlayerDeaths );
	}
	
	// ------------------- RPCs -------------------
	[RPC]
	void updatePlayerDeaths( NetworkPlayer player, int deaths )
	{
		// Every entry with a matching ID is updated, since addPlayerToPlayerList does not check
		// for an existing entry.
		for ( int i = 0; i < m_PlayerList.Count; i++ )
		{
			if ( m_PlayerList[i].m_NetworkID == player ) 
			{
				m_PlayerList[i].m_Deaths = deaths;
			}
		}
	}

	[RPC]
	void addPlayerToPlayerList( NetworkPlayer networkID )
	{
		PlayerInfo playerInfo = ScriptableObject.CreateInstance<PlayerInfo>();
		
		playerInfo.m_NetworkID = networkID;
		playerInfo.m_Score = 0;
		playerInfo.m_Deaths = 0;
		
		m_PlayerList.Add( playerInfo );
	}
	
	[RPC]
	void removePlayerFromPlayerList( NetworkPlayer networkID )
	{
		// Stepping i back after RemoveAt rechecks the element that shifted into slot i, so all
		// entries for that player are removed.
		for ( int i = 0; i < m_PlayerList.Count; i++ )
		{
			if ( m_PlayerList[i].m_NetworkID == networkID )
			{
				m_PlayerList.RemoveAt( i );
				i--;
			}
		}
	}
	
	[RPC]
	void updatePlayerListName( NetworkPlayer networkID, string playerName )
	{
		for ( int i = 0; i < m_PlayerList.Count; i++ )
		{
			if ( m_PlayerList[i].m_NetworkID == networkID )
			{
				m_PlayerList[i].m_Name = playerName;
			}
		}
	}
	
	[RPC]
	void updatePlayerListTeam( NetworkPlayer networkID, string playerTeam )
	{
		for ( int i = 0; i < m_PlayerList.Count; i++ )
		{
			if ( m_PlayerList[i].m_NetworkID == networkID )
			{
				m_PlayerList[i].m_Team = playerTeam;
			}
		}
	}
	
	[RPC]
	void updatePlayerListScore( NetworkPlayer scorerID, int score )
	{
		for ( int i = 0; i < m_PlayerList.Count; i++ )
		{
			if ( m_PlayerList[i].m_NetworkID == scorerID )
			{
				// Adds rather than sets, so each list copy holds the sum of every increment it
				// received.
				m_PlayerList[i].m_Score += score;
			}
		}
	}
	
	[RPC]
	void updateScorer( int score )
	{
		GameObject gameManager = GameObject.FindGameObjectWithTag( "GameManager" );
		PlayerStatus playerStatus = gameManager.GetComponent<PlayerStatus>();
		
		// Always the PlayerStatus on the GameManager object, whichever object received the RPC.
		playerStatus.m_PlayerScore += score;
	}
	
	[RPC]
	void updateScorerOnServer( NetworkPlayer scorer, int score )
	{
		networkView.RPC( "updateScorer", scorer, score );
	}
	
	[RPC]
	void playerJustConnected()
	{
		GameObject[] redPlayers = GameObject.FindGameObjectsWithTag( "RedTeam" );
		
		for ( int i = 0; i < redPlayers.Length; i++ )
		{
			// Sets m_JustConnectedToServer on the UpdatePlayerMovement of each red and green
			// tagged object.
			redPlayers[i].GetComponent<UpdatePlayerMovement>().m_JustConnectedToServer = true;
		}
		
		GameObject[] greenPlayers = GameObject.FindGameObjectsWithTag( "GreenTeam" );
		
		for ( int i = 0; i < greenPlayers.Length; i++ )
		{
			greenPlayers[i].GetComponent<UpdatePlayerMovement>().m_JustConnectedToServer = true;
		}
	}
}

/*
 * Ends a round once either team reaches m_PointsToWin, then reloads the level on every peer.
 * Update starts TeamWon once per round and shows the scoreboard while Tab is held. TeamWon shows
 * the scoreboard for four seconds and zeroes the scores; on the server it also sends a buffered
 * LoadLevel RPC in network group 1. LoadLevel pauses networking, loads PoiseLocal, resumes two
 * frames later, notifies every object and then destroys this surviving copy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadLevelScript : MonoBehaviour
{
	/// <summary>
	/// Score either team must reach to end the round.
	/// </summary>
	public int m_PointsToWin = 3;
	private bool m_ShowWinWindow = false;
	/// <summary>
	/// Stops TeamWon from starting again every frame while the winning score is still set; TeamWon
	/// clears it.
	/// </summary>
	private bool m_Restart = false;
	private string disconnectedLevel = "PoiseLocal";
	private int levelPrefix = 0;
	private PlayerStatus m_PlayerStatus;
	private NetworkScript m_NetworkScript;
	
	void Start ()
	{
		// Keeps this object through Application.LoadLevel, so the running loadLevel coroutine can
		// finish after the scene changes.
		DontDestroyOnLoad(this);		
		// Puts the buffered LoadLevel RPC in group 1, so TeamWon can remove earlier ones by group.
		networkView.group = 1;
 		m_PlayerStatus = GameObject.FindGameObjectWithTag("GameManager").GetComponent<PlayerStatus>();
 		m_NetworkScript = GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<NetworkScript>();
	}
	
	void Update ()
	{
	    if ((m_PlayerStatus.m_GreenTeamScore >= m_PointsToWin || m_PlayerStatus.m_RedTeamScore >= m_PointsToWin) && !m_Restart)
	    {
			m_Restart = true;
			StartCoroutine(TeamWon());
	    }
	    	    
	    // Key down and key up each toggle the flag, so starting from false, the window shows only
	    // while Tab is held.
	    if (Input.GetKeyDown (KeyCode.Tab))
	    {
	    	m_ShowWinWindow = !m_ShowWinWindow;
	    }
	    
	    if (Input.GetKeyUp (KeyCode.Tab))
	    {
	    	m_ShowWinWindow = !m_ShowWinWindow;
    	}
	}

	void OnGUI ()
	{
	    // Drawn only while connected as a server or a client.
	    if ((Network.peerType == NetworkPeerType.Server) || (Network.peerType == NetworkPeerType.Client))
	    {
	    	if (m_ShowWinWindow)
	    	{
	    		string winnerString = string.Empty;
	    		// A tie, including 0 to 0, reads as no winner.
	    		if (m_PlayerStatus.m_GreenTeamScore == m_PlayerStatus.m_RedTeamScore)
	    			winnerString += "Winner: No Winner!\n";
	    		else
	    			if (m_PlayerStatus.m_GreenTeamScore > m_PlayerStatus.m_RedTeamScore)
	    				winnerString += "Winner: GreenTeam!\n";
	    			else
	    				winnerString += "Winner: RedTeam!\n";
	    		string redTeamString = string.Empty;
	    		redTeamString += "Red Team: " + m_PlayerStatus.m_RedTeamScore.ToString();
	    		string greenTeamString = string.Empty;
	    		greenTeamString += "Blue Team: " + m_PlayerStatus.m_GreenTeamScore.ToString();
	    		string redTeamPlayers = string.Empty;
	    		string greenTeamPlayers = string.Empty;
	    		int redCount = 0;
	    		int greenCount = 0;
	    		for (int i = 0; i < m_PlayerStatus.m_PlayerList.Count; i++)
	    		{
	    			if (m_PlayerStatus.m_PlayerList[i].m_Team == "red")
	    			{
	    				redTeamPlayers += m_PlayerStatus.m_PlayerList[i].m_Name + "\n";
	    				redTeamPlayers += "Score: " + m_PlayerStatus.m_PlayerList[i].m_Score + "\n";
	    				redTeamPlayers += "Deaths: " + m_PlayerStatus.m_PlayerList[i].m_Deaths + "\n";
						redCount++;
	    			}
	    			if (m_PlayerStatus.m_PlayerList[i].m_Team == "green")
	    			{
	    				greenTeamPlayers += m_PlayerStatus.m_PlayerList[i].m_Name + "\n";
	    				greenTeamPlayers += "Score: " + m_PlayerStatus.m_PlayerList[i].m_Score + "\n";
	    				greenTeamPlayers += "Deaths: " + m_PlayerStatus.m_PlayerList[i].m_Deaths + "\n";
						greenCount++;
	    			}
	    		}
	    		// Box heights scale with player count, with at least one row so an empty team
	    		// still gets a box; two red players give 120 pixels.
	    		if (redCount < 1)
					redCount = 1;
				if (greenCount < 1)
					greenCount = 1;
	    		
				GUI.Box(new Rect(Screen.width /2 - 200, Screen.height /2 - 300, 400, 25), winnerString);
				GUI.Box(new Rect(Screen.width /2 - 200, Screen.height /2 - 275, 200, 25), redTeamString);
				GUI.Box(new Rect(Screen.width /2 , Screen.height /2 - 275, 200, 25), greenTeamString);
				GUI.Box(new Rect(Screen.width /2 - 200, Screen.height /2 - 250, 200, 60 * redCount), redTeamPlayers);
				GUI.Box(new Rect(Screen.width /2 , Screen.height /2 - 250, 200, 50 * greenCount), greenTeamPlayers);
			}
		}
	}
	
	public IEnumerator TeamWon () 
	{
		Debug.Log("BU");
		m_NetworkScript.m_ShowPauseWindow = false;
		m_ShowWinWindow = true;
		// Scores are kept during the wait, so the window still shows the winner.
		yield return new WaitForSeconds(4);
		Debug.Log("BA");
		m_ShowWinWindow = false;
		m_PlayerStatus.m_GreenTeamScore = 0;
		m_PlayerStatus.m_RedTeamScore = 0;
		m_Restart = false;
		// Only the server sends it. AllBuffered runs it locally too and replays it to peers that join
		// later; the earlier rounds' loads are dropped first, so a late joiner loads once.
		if (Network.peerType == NetworkPeerType.Server)
		{
			Network.RemoveRPCsInGroup(1);
			// levelPrefix is never changed, so every reload uses prefix 0.
			networkView.RPC("LoadLevel", RPCMode.AllBuffered, disconnectedLevel, levelPrefix);
		}
	}
	
	[RPC]
	public void LoadLevel (string level, int levelPrefix)
	{
		// Every peer, including the server through AllBuffered, zeroes the scores before loading.
		GameObject gameManager = GameObject.FindGameObjectWithTag("GameManager");
		PlayerStatus playerStatus = gameManager.GetComponent<PlayerStatus>();
	
		playerStatus.m_GreenTeamScore = 0;
		playerStatus.m_RedTeamScore = 0;
        StartCoroutine(loadLevel(level, levelPrefix));
	}
	
	
	private IEnumerator loadLevel (string level, int levelPrefix)
	{
        Debug.Log("Loading level " + level + " with prefix " + levelPrefix);
        // Sending on group 0 and the incoming queue stay off while the old scene is replaced, so
        // no network messages are handled during the load.
        Network.SetSendingEnabled(0, false);	
        Network.isMessageQueueRunning = false;
        // Notice that the level prefix is applied when the level is loaded.
        Network.SetLevelPrefix(levelPrefix);
        // The scene name is fixed here; the level argument is only logged.
        Application.LoadLevel("PoiseLocal");
        // Two end-of-frame waits let the load finish before messages are processed again.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // Allow receiving data again
        Debug.Log("Loading complete");
        Debug.Log("load level DONE");
        Network.isMessageQueueRunning = true;
        // Now the level has been loaded and we can start sending out data to clients
        Network.SetSendingEnabled(0, true);
        Debug.Log("sending load msg");
        // Sends OnNetworkLoadedLevel to every GameObject; because of DontRequireReceiver, objects
        // without a handler are skipped. The SpawnManager and GameManager objects, matched by
        // name, also get their flags set.
        foreach (GameObject go in FindObjectsOfType(typeof(GameObject)))
        {
        	Debug.Log("sending load msg");
            go.SendMessage("OnNetworkLoadedLevel", SendMessageOptions.DontRequireReceiver);
            if (go.name == "SpawnManager")
            {
            	go.GetComponent<SpawnScript>().justConnectedToServer = true;
            }
            if (go.name == "GameManager")
            {
            	go.GetComponent<PlayerStatus>().m_Restart = true;
            }
        }
        // The reloaded scene brought its own level loader, so this kept one goes.
        Destroy(gameObject);
	}
}

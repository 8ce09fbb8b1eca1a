/*
 * Provides a persistent connection UI and session glue on Unity's legacy networking. While
 * disconnected it shows a centred window for creating or joining a server; as server it shows a
 * status window, and as client a pause window toggled by Escape. Server and player names persist
 * in PlayerPrefs, and a newly connected client receives the server's name through the
 * TellPlayerServerName RPC. The component survives level loads; on losing the server it destroys
 * the LevelLoader-tagged object and itself, then reloads the current level. ConnectWindow is a
 * small state machine driven by m_CreateServer and m_JoinServer.
 */
using UnityEngine;

public class NetworkScript : MonoBehaviour {

	public GUISkin thisAmigaGUISkin;
	/// <summary>
	/// These public defaults are replaced in Start by any names saved in PlayerPrefs.
	/// </summary>
	public string m_PlayerName = "Player", m_ServerName = "Server";
	public int m_MaxPlayerCount = 10;
	
	private string m_Title = "Poise";
	private string m_ConnectionIP = "127.0.0.1";
	/// <summary>
	/// The create and join forms share this port, so a port typed in one appears in the other.
	/// </summary>
	private int m_ConnectionPort = 26500;
	private bool m_UseNat = false;
	/// <summary>
	/// m_CreateServer and m_JoinServer are each set only from the menu branch that runs while both
	/// are false, so at most one is ever true.
	/// </summary>
	private bool m_CreateServer = false;
	private bool m_JoinServer = false;
	private int m_ConnectionWindowWidth = 400, m_ConnectionWindowHeight = 300;
	private int m_ButtonHeight = 30;
	private int m_LeftIndent, m_TopIndent;
	private Rect m_ConnectionWindowRect;
	private int m_ServerWindowWidth = 300, m_ServerWindowHeight = 150;
	private int m_ServerWindowLeftIndent = 10, m_ServerWindowTopIndent = 10;
	private Rect m_ServerWindowRect;
	private int m_PauseWindowWidth = 300, m_PauseWindowHeight = 170;
	private Rect m_PauseWindowRect;
	/// <summary>
	/// Escape toggles this flag and the pause window's Return button clears it; showPauseWindow
	/// exposes it to other scripts.
	/// </summary>
	public bool m_ShowPauseWindow = false;
	
	void Start() {
		// This keeps the object alive across Application.LoadLevel, which is why every teardown
		// path destroys it explicitly before loading a level.
		DontDestroyOnLoad (this);
		networkView.group = 1;
		Debug.Log("NetworkScript invoked");
		
		//Retain previous server name if available
		m_ServerName = PlayerPrefs.GetString("m_ServerName");
		// GetString returns an empty string when the key is absent, so a first run, or a saved
		// empty name, falls back to the default.
		if(m_ServerName == string.Empty)
		{
			m_ServerName = "Server";
		}
		//Retain previous player name if available
		m_PlayerName = PlayerPrefs.GetString("m_PlayerName");
		if(m_PlayerName == string.Empty)
		{
			m_PlayerName = "Player";
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			m_ShowPauseWindow = !m_ShowPauseWindow;
		}
	}
	
	void OnDisconnectedFromServer()
	{
		Debug.Log("Disconnected");
		Destroy(GameObject.FindGameObjectWithTag("LevelLoader"));
		Destroy(this);
		Application.LoadLevel(Application.loadedLevel);
	}
	
	void OnPlayerDisconnected(NetworkPlayer networkPlayer) {
		// Runs on the server when a client leaves. It clears that player's buffered RPCs so later
		// joiners do not replay them, then removes the objects that player instantiated over the
		// network.
		Network.RemoveRPCs(networkPlayer);
		Network.DestroyPlayerObjects(networkPlayer);
	}
	
	void OnPlayerConnected(NetworkPlayer networkPlayer) {
		// Sent only to the new player and not buffered, so each joiner receives the name once, at
		// connect time.
		networkView.RPC( "TellPlayerServerName", networkPlayer, m_ServerName);
	}
	
	[RPC]
	void TellPlayerServerName(string servername) {
		// On a client this overwrites the local name shown in the pause window; it is not saved to
		// PlayerPrefs.
		m_ServerName = servername;
	}
	
	void OnGUI() {
		GUI.skin = thisAmigaGUISkin;
		
		//Deparate windows based on peerType
		if(Network.peerType == NetworkPeerType.Disconnected)
		{
			// Recomputed on every GUI pass so the window stays centred after a resize. For
			// example, 1024x768 gives 512-200 = 312 left and 384-150 = 234 top.
			m_LeftIndent = (Screen.width/2) - (m_ConnectionWindowWidth/2);
			m_TopIndent = (Screen.height/2) - (m_ConnectionWindowHeight/2);
			m_ConnectionWindowRect = new Rect(m_LeftIndent, m_TopIndent, m_ConnectionWindowWidth, m_ConnectionWindowHeight);
			// The rect returned here is replaced on the next pass by the centred values, so the
			// window position always comes from the lines above.
			m_ConnectionWindowRect = GUILayout.Window(0, m_ConnectionWindowRect, ConnectWindow, m_Title);
			
		}
		
		if(Network.peerType == NetworkPeerType.Server)
		{
			m_ServerWindowRect = new Rect(m_ServerWindowLeftIndent, m_ServerWindowTopIndent, m_ServerWindowWidth, m_ServerWindowHeight);
			// The server and pause windows both use ID 1. Only one peerType branch can match per
			// pass, so the two windows never show together.
			m_ServerWindowRect = GUILayout.Window(1, m_ServerWindowRect, ServerWindow, m_Title + " Server");
			
		}
		if(Network.peerType == NetworkPeerType.Client)
		{
			if(m_ShowPauseWindow)
			{
				m_PauseWindowRect = new Rect((Screen.width/2) - (m_PauseWindowWidth/2), (Screen.height/2) - (m_PauseWindowHeight/2), m_PauseWindowWidth, m_PauseWindowHeight);
				m_PauseWindowRect = GUILayout.Window(1, m_PauseWindowRect, PauseWindow, string.Empty);
			}
		}
	}
	
	void ConnectWindow(int windowID) {
		GUILayout.Space(15.0f);
		if(!m_CreateServer && !m_JoinServer)
		{
			if(GUILayout.Button("Create Server", GUILayout.Height(m_ButtonHeight)))
			{
				m_CreateServer = true;
			}
			
			GUILayout.Space(25.0f);
			if(GUILayout.Button("Join server", GUILayout.Height(m_ButtonHeight)))
			{
				m_JoinServer = true;
			}
			
			GUILayout.Space(25.0f);
			if(GUILayout.Button("Return", GUILayout.Height(m_ButtonHeight)))
			{
				
				// Or if you are coming from the main menu
				Destroy(GameObject.FindGameObjectWithTag("LevelLoader"));
				Destroy(this);
				Application.LoadLevel("PoiseMenu");
			}
		}
		
		if (m_CreateServer) {
			GUILayout.Label ("Server Name");
			m_ServerName = GUILayout.TextField(m_ServerName);
			GUILayout.Space(5.0f);
			GUILayout.Label ("Server Port");
			// int.TryParse sets the port to 0 on failure. Typing a letter into "26500" turns the
			// port into 0, and the field shows 0 on the next pass.
			int.TryParse (GUILayout.TextField (m_ConnectionPort.ToString ()), out m_ConnectionPort);
			GUILayout.Space(10.0f);
			if (GUILayout.Button ("Start Server", GUILayout.Height (m_ButtonHeight))) {
				// The server name is saved only when Start Server is pressed. Clearing the flag
				// closes the form; once peerType becomes Server, the connection window stops
				// drawing.
				Network.InitializeServer (m_MaxPlayerCount, m_ConnectionPort, m_UseNat);
				PlayerPrefs.SetString("m_ServerName", m_ServerName);
				m_CreateServer = false;
			}
			
			if (GUILayout.Button ("Go Back", GUILayout.Height (m_ButtonHeight))) {
				m_CreateServer = false;
			}
		}
		
		if (m_JoinServer)
		{
			// This flag is set on every GUI pass while the join form is open, not just once.
			GameStatus.PlayerIsAboutToConnect = true;
			GUILayout.Label ("Player Name");
			m_PlayerName = GUILayout.TextField(m_PlayerName);
			GUILayout.Space(5.0f);
			GUILayout.Label ("Server IP");
			m_ConnectionIP = GUILayout.TextField (m_ConnectionIP);
			GUILayout.Space(5.0f);
			GUILayout.Label ("Server Port");
			int.TryParse (GUILayout.TextField (m_ConnectionPort.ToString ()), out m_ConnectionPort);
			GUILayout.Space(5.0f);
			if (GUILayout.Button ("Connect", GUILayout.Height (25))) 
			{
				// An empty name is replaced with the default before connecting, so this path never
				// saves an empty player name.
				if(m_PlayerName == string.Empty)
				{
					m_PlayerName = "Player";
				}
				if(m_PlayerName != string.Empty)
				{
					
					// The join form stays up until peerType changes to Client, because
					// m_JoinServer is not cleared here.
					Network.Connect (m_ConnectionIP, m_ConnectionPort);
					PlayerPrefs.SetString("m_PlayerName", m_PlayerName);
					
				}
			}
			GUILayout.Space(5.0f);
			if (GUILayout.Button ("Go Back", GUILayout.Height (25))) {
				m_JoinServer = false;
				GameStatus.PlayerCancelledConnecting = true;
			}
		}
	}
	
	void ServerWindow(int windowID) {
		GUILayout.Label("Server Name: " + m_ServerName);
		GUILayout.Label("Connected Players: " + Network.connections.Length);
		// With no clients the connections array is empty, so the ping row is shown only when at
		// least one client exists, and only for the first one.
		if(Network.connections.Length >= 1)
		{
			GUILayout.Label("Ping: " + Network.GetAveragePing(Network.connections[0]));
		}
		
		if(GUILayout.Button("Shutdown server", GUILayout.Height(25)))
		{
			Network.Disconnect();
		}
	}
	
	void PauseWindow(int windowID) {
		GUILayout.Label("Connected to Server: " + m_ServerName);
		// On a client, connections[0] is the server, so this shows the round trip to it.
		GUILayout.Label("Ping: " + Network.GetAveragePing(Network.connections[0]));
		
		GUILayout.Space(7.0f);
		if(GUILayout.Button("Disconnect", GUILayout.Height(25)))
		{
			Network.Disconnect();
		}
		
		GUILayout.Space(5.0f);
		if(GUILayout.Button("Return To Game", GUILayout.Height(25)))
		{
			m_ShowPauseWindow = false;
		}
	}
	
	public bool showPauseWindow()
	{
		return m_ShowPauseWindow;
	}
}

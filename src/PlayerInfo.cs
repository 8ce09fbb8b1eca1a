using UnityEngine;

/// <summary>
/// One entry per player in PlayerStatus.m_PlayerList, matched by m_NetworkID.
/// </summary>
public class PlayerInfo : ScriptableObject
{
	public NetworkPlayer m_NetworkID;			// Networking ID number
	public int m_Score;							// Current player score
	public int m_Deaths;						// Player deaths count
	public string m_Name;						// Player name
	public string m_Team;						// Player team (red or green)
}

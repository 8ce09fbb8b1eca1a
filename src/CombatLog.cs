/*
 * Keeps a short on-screen list of kill messages. Callers fill m_AttackerName and m_DestroyedName
 * and set m_UpdateKillMessage, and the next OnGUI call appends the entry. Entries are dropped
 * oldest first when more than three exist, or every six seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatLog : MonoBehaviour 
{
    public bool m_UpdateKillMessage = false;
    public string m_AttackerName = "";
    public string m_DestroyedName = "";
    public List<string> m_CombatLog = new List<string>();
    private int m_MaxMessageCount = 3;
    private float m_PassedTime = 0;

    void OnGUI()
    {
        bool removeLast = false;

        if (m_CombatLog.Count > 0)
        {
            // Every 6 seconds while entries exist, the oldest one is dropped; the time counts once a
            // frame, in its repaint pass.
            if (Event.current.type == EventType.Repaint)
                m_PassedTime = m_PassedTime + Time.deltaTime;
            if (m_PassedTime > 6.0f)
            {
                m_PassedTime = 0;
                removeLast = true;
            }
        }
        else
        {
            m_PassedTime = 0;
        }

        if( m_UpdateKillMessage == true )
        {
			m_CombatLog.Add(m_AttackerName + " --> " + m_DestroyedName);
			m_UpdateKillMessage = false;
			Debug.Log(m_AttackerName + " --> " + m_DestroyedName);
		}
	
		// Removes at most one entry per call; since at most one is added per call, the list holds
		// no more than three afterwards.
		if( m_CombatLog.Count > m_MaxMessageCount || removeLast == true)
		{
		    m_CombatLog.RemoveAt(0);
		}
		
		int boxSize = 25;
	    // Boxes stack downward 25 pixels apart, with the oldest at the top.
	    for (int i = 0; i < m_CombatLog.Count; i++)
	    {
            GUI.Box(new Rect(10, 4 + boxSize * i, 150, boxSize), m_CombatLog[i]);
	    }
	    
    }
}

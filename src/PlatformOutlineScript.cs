/*
 * Shows this object's renderer only on frames when R is held or another script sets
 * m_ShowOutlines; otherwise it stays hidden.
 */
using UnityEngine;

public class PlatformOutlineScript : MonoBehaviour {

	public bool m_ShowOutlines;
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKey("r"))
		{
			m_ShowOutlines = true;
		}
		
		if(m_ShowOutlines)
		{
			if(!renderer.enabled)
			{
				renderer.enabled = true;
			}
			
			m_ShowOutlines = false;
		}
		else
		{
			renderer.enabled = false;
		}
	}
}

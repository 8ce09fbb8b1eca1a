using UnityEngine;

/// <summary>
/// Sets the cushion colour from the base hold fraction on the server and mirrors it to clients.
/// </summary>
public class PillowScript : MonoBehaviour {

	private BaseScript m_BaseScript;
	private Renderer m_Renderer;
	
	void Start()
	{
		m_BaseScript = GameObject.FindGameObjectWithTag("BaseVolume").GetComponent<BaseScript>();

		m_Renderer = renderer;
	}

	void Update () 
	{
		if(Network.peerType == NetworkPeerType.Server)
		{
			// Get the percentage from base script
			float colorValue = m_BaseScript.getTimeOnBase()/m_BaseScript.getTimeToStay();

			// Check to see if the value is outside the interval value
			if(Mathf.Abs(Mathf.Abs(colorValue) - Mathf.Abs(m_Renderer.material.color.r))>0.02f)
			{
				// Red gets the fraction and green its negation; colour channels below 0 show as 0,
				// so one of the two is always dark.
				m_Renderer.material.color = new Color(colorValue, -colorValue, 0);
				// OthersBuffered because the server has already set its own colour just above.
				networkView.RPC("updatePillow", RPCMode.OthersBuffered, new Vector3(colorValue, -colorValue, 0));
			}
		}
	}
	
	[RPC]
	void updatePillow(Vector3 newColor)
	{
		renderer.material.color = new Color(newColor.x, newColor.y, newColor.z);
	}
}

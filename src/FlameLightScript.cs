/*
 * Tints a light from the base capture timer. On the server, the timer becomes a ratio of roughly
 * -1 to 1, shown as red when positive and blue when negative. A buffered RPC makes the other peers
 * set the same colour and intensity.
 */
using UnityEngine;

public class FlameLightScript : MonoBehaviour
{
	private BaseScript m_BaseScript;
	private Light m_Light; 
	private float m_LastColorFaktor;
	
	void Start ()
	{
		m_BaseScript = GameObject.FindGameObjectWithTag("BaseVolume").GetComponent<BaseScript>();
		m_Light = light;
	}
	
	void Update ()
	{
		if (Network.peerType == NetworkPeerType.Server)
		{
			float colorFaktor = m_BaseScript.getTimeOnBase() / m_BaseScript.getTimeToStay();
			// Updates only when the magnitude changed by more than 0.02, which limits how often
			// the RPC is sent.
			if (Mathf.Abs(Mathf.Abs(colorFaktor) - Mathf.Abs(m_LastColorFaktor)) > 0.02)
			{
				m_LastColorFaktor = colorFaktor;
				// For example, a ratio of 0.5 becomes 0.75, giving colour (0.75, 0.15, -0.75) and
				// intensity 1.25; a ratio of -0.5 becomes -0.74, giving colour (-0.74, 0.148,
				// 0.74) and intensity 0.24.
				if (colorFaktor > 0.01f)
				{
					colorFaktor += 0.25f;
				}
				if (colorFaktor < -0.01f)
				{
					colorFaktor -= 0.24f;
				}
				m_Light.color = new Color(colorFaktor, 0.2f * Mathf.Abs(colorFaktor), -colorFaktor);
				light.intensity = Mathf.Abs(colorFaktor + 0.5f);
			
				networkView.RPC("updateLightColor", RPCMode.OthersBuffered, new Vector3(colorFaktor, 0.2f * Mathf.Abs(colorFaktor), -colorFaktor));
			}
		}
	}
	
	[RPC]
	void updateLightColor(Vector3 newColor)
	{
		light.color = new Color(newColor.x, newColor.y, newColor.z);
		light.intensity = Mathf.Abs(newColor.x + 0.5f);
	}
}

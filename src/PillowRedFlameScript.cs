using UnityEngine;

/// <summary>
/// Red counterpart of the green flame: lifetime scales with the positive fraction of time on base.
/// </summary>
public class PillowRedFlameScript : MonoBehaviour {

	private BaseScript m_BaseScript;
	private float m_LastRedValue;
	private float m_StartLifetime;
	
	// Use this for initialization
	void Start () 
	{
		m_BaseScript = GameObject.FindGameObjectWithTag("BaseVolume").GetComponent<BaseScript>();
		m_StartLifetime = particleSystem.startLifetime;

		// Starts at zero lifetime until the server's first update, because m_LastRedValue is still
		// 0.
		particleSystem.startLifetime = m_StartLifetime * m_LastRedValue;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Network.peerType == NetworkPeerType.Server)
		{
			// Get the percentage from base script
			float redMaterialValue = m_BaseScript.getTimeOnBase()/m_BaseScript.getTimeToStay();

			// Check to see if the value is outside the interval value
			if(Mathf.Abs(Mathf.Abs(redMaterialValue) - Mathf.Abs(m_LastRedValue))>0.02f)
			{
				m_LastRedValue = redMaterialValue;
				networkView.RPC("updatePillowRedFlame", RPCMode.AllBuffered, redMaterialValue);
			}
		}
	}
	
	[RPC]
	void updatePillowRedFlame(float value)
	{
		particleSystem.startLifetime = m_StartLifetime * value;
	}
}

using UnityEngine;

/// <summary>
/// Scales the green flame's lifetime by how long the base has been held. The server computes the
/// value and broadcasts it.
/// </summary>
public class PillowGreenFlameScript : MonoBehaviour {

	private BaseScript m_BaseScript;
	private float m_LastGreenValue;
	private float m_StartLifetime;
	
	// Use this for initialization
	void Start () 
	{
		m_BaseScript = GameObject.FindGameObjectWithTag("BaseVolume").GetComponent<BaseScript>();
		m_StartLifetime = particleSystem.startLifetime;

		// m_LastGreenValue is still 0 here, so the flame starts with zero lifetime until the first
		// RPC arrives.
		particleSystem.startLifetime = m_StartLifetime * m_LastGreenValue;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Network.peerType == NetworkPeerType.Server)
		{
			// Get the percentage from base script
			float greenMaterialValue = -(m_BaseScript.getTimeOnBase()/m_BaseScript.getTimeToStay());

			// Check to see if the value is outside the interval value
			if(Mathf.Abs(Mathf.Abs(greenMaterialValue) - Mathf.Abs(m_LastGreenValue))>0.02f)
			{
				m_LastGreenValue = greenMaterialValue;
				networkView.RPC("updatePillowGreenFlame", RPCMode.AllBuffered, greenMaterialValue);
			}
		}
	}
	
	[RPC]
	void updatePillowGreenFlame(float value)
	{
		particleSystem.startLifetime = m_StartLifetime * value;
	}
}

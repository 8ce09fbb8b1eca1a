using UnityEngine;

public class PlatformRotator : MonoBehaviour {

	private Transform m_Transform;
	
	// Use this for initialization
	void Start () 
	{
		m_Transform = transform;	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Spins 1600 degrees a second about local y, frame-rate independent.
		m_Transform.Rotate(new Vector3(0, 1600 * Time.deltaTime, 0));
	}
}

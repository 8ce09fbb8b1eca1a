using UnityEngine;

public class SelfDestroyParticle : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		// Removes the object once the system's duration elapses. Particles still alive then are
		// cut off.
		Object.Destroy( this.gameObject, this.transform.particleSystem.duration );
	}
}

using UnityEngine;

public class PlayerMeshScript : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		// Hides the owner's own body so it doesn't block the first-person camera.
		if ( networkView.isMine )
		{
			renderer.enabled = false;
		}
	}
}

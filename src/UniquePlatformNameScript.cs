using UnityEngine;

public class UniquePlatformNameScript : MonoBehaviour {

	// Use this for initialization
	void Start () {

        GameObject[] platforms = GameObject.FindGameObjectsWithTag("Platform");

        uint index = 0;
        // Suffixes start at [0] and follow the order FindGameObjectsWithTag returns the tagged
        // platforms.
        foreach (GameObject platform in platforms)
        {
            platform.name = platform.name + "[" + index.ToString() + "]";
            index++;

        }
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}
}

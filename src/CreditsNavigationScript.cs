using UnityEngine;

/// <summary>
/// Credits screen: scrolls the text upward, spins the pictures and returns to the menu on a mouse
/// click.
/// </summary>
public class CreditsNavigationScript : MonoBehaviour
{
	GameObject go;
	float smoothy;
	float currentTime;
	
	void Start ()
	{
		go = GameObject.Find("Credits");
		currentTime = 0;
		smoothy = 3;
	}
	
	void Update()
	{
		currentTime = currentTime + Time.deltaTime;	
		if(Input.GetKey(KeyCode.Mouse0))
		{
			// Holding the button is enough; the check runs every frame.
			Application.LoadLevel("PoiseMenu");
		}
		
		GameObject gi = GameObject.Find("Pics");
		
		Vector3 textMover = go.transform.position + new Vector3(0f, Time.deltaTime * smoothy, 0f);
		go.transform.position = textMover;
		
		gi.transform.Rotate(new Vector3(0f, 0f, 1f), -Time.deltaTime * (smoothy * 4));
		
		GameObject[] gos = GameObject.FindGameObjectsWithTag ("Team");
		for (int i = 0; i < gos.Length; i++)
		{
			gos[i].transform.Rotate(new Vector3(0f, 1f, 0f), -Time.deltaTime * (smoothy * 4));
		}
	}
}

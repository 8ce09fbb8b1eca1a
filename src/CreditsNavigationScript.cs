/*
 * Animates the credits scene. Each frame, Credits rises at 3 units per second, Pics turns about
 * its z axis, and every Team-tagged object turns about its y axis, both at 12 degrees per second.
 * Holding the left mouse button loads PoiseMenu.
 */
using UnityEngine;

public class CreditsNavigationScript : MonoBehaviour
{
	GameObject credits;
	float speed;
	float currentTime;
	
	void Start ()
	{
		credits = GameObject.Find("Credits");
		currentTime = 0;
		speed = 3;
	}
	
	void Update()
	{
		currentTime = currentTime + Time.deltaTime;	
		if(Input.GetKey(KeyCode.Mouse0))
		{
			Application.LoadLevel("PoiseMenu");
		}
		
		// Looked up by name every frame, unlike credits, which is cached in Start.
		GameObject pics = GameObject.Find("Pics");
		
		Vector3 textMover = credits.transform.position + new Vector3(0f, Time.deltaTime * speed, 0f);
		credits.transform.position = textMover;
		
		pics.transform.Rotate(new Vector3(0f, 0f, 1f), -Time.deltaTime * (speed * 4));
		
		GameObject[] teams = GameObject.FindGameObjectsWithTag ("Team");
		for (int i = 0; i < teams.Length; i++)
		{
			teams[i].transform.Rotate(new Vector3(0f, 1f, 0f), -Time.deltaTime * (speed * 4));
		}
	}
}

/*
 * Drives a 3D main menu. Each frame it casts a ray from the mouse through the main camera and
 * slides the hovered item (Play, Credits or Quit, found by tag) toward its matching "Hover..."
 * marker, while the other items ease back to positions recorded in Start and the arms and statue
 * turn toward pose values; hovering a World-tagged object eases everything back. Clicking an item
 * loads a level or quits. Start must run before Update, because it stores the rest positions and
 * sets the starting rotations. currentPosition and oldPosition together make the hover sound play
 * once per newly hovered item.
 */
using UnityEngine;

public class MenuSelectionScript : MonoBehaviour 
{
	private Ray ray;
	/// <summary>
	/// tmpGo is scratch for lookups in Start and for the Poise object in Update. activeGo,
	/// unactiveGo and HoverPosition are looked up again every frame, so none of them carry state
	/// between frames.
	/// </summary>
	private GameObject activeGo, unactiveGo, tmpGo, HoverPosition;
	/// <summary>
	/// Rest positions are captured once in Start, and unhovered items ease back to these. Moving an
	/// item in the scene after Start will not change where it returns.
	/// </summary>
	private Vector3 initialPositionPlay, initialPositionCredits, initialPositionQuit;
	private GameObject arms, statue;
	private Quaternion initialRotationStatue, initialRotationArms, selectedRotationStatue;
	private RaycastHit hit = new RaycastHit();
	private Vector3 SlerpFrom, SlerpTo, SlerpStep;
	private Quaternion From, To, Step;
	private float currentTime;
	/// <summary>
	/// 0 means no item and 1, 2 and 3 mean Play, Credits and Quit. oldPosition is the item that
	/// last triggered the hover sound.
	/// </summary>
	private int currentPosition, oldPosition;

	void Start () 
	{
		// FindGameObjectWithTag returns null when no object has the tag, so all three tags must
		// exist or the .transform read that follows throws.
		tmpGo = GameObject.FindGameObjectWithTag ("Play");
		initialPositionPlay = tmpGo.transform.position;
		tmpGo = GameObject.FindGameObjectWithTag ("Credits");
		initialPositionCredits = tmpGo.transform.position;
		tmpGo = GameObject.FindGameObjectWithTag ("Quit");
		initialPositionQuit = tmpGo.transform.position;

		arms = GameObject.Find ("armsPivot");
		statue = GameObject.Find ("Statue");
		// The statue and arms are forced to fixed rotations so the menu starts in the same pose on
		// every load; the World branch eases back to these same two values.
		initialRotationStatue = new Quaternion (0.2f, -0.8f, 0.5f, -0.2f);
		initialRotationArms = new Quaternion (0.2f, 0.2f, -0.2f, 0.9f);
		selectedRotationStatue = new Quaternion (0.5f, -0.5f, 0.4f, -0.6f); 
		statue.transform.rotation = initialRotationStatue;
		arms.transform.rotation = initialRotationArms;

		// currentTime only grows and drives the Poise bobbing below; Mathf.Sin keeps the result
		// bounded however large it gets.
		currentTime = 0.0f;
		oldPosition = 0;
	}

	void Update () 
	{
		currentTime += Time.deltaTime;
		// The ray is built once per frame and reused by both the hover logic and the click check
		// below.
		ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		// This is the per-frame Slerp factor. At 60 fps it is about 0.083, so each item and
		// rotation covers roughly 8% of its remaining gap per frame and eases out. Slerp clamps
		// the factor to 1, so a frame longer than 0.2 s snaps straight to the target.
		float move = Time.deltaTime * 5;
			// A ray that hits nothing leaves every item and rotation where it is for this frame;
			// only a World hit moves them back.
			if (Physics.Raycast (ray, out hit, 10000.0f))
			{
				if (hit.transform.CompareTag("Play"))
				{				
					currentPosition = 1;
					// The sound plays only when the hover moves to a different item, so resting on
					// Play plays it once. oldPosition is reset only by a World hit, so leaving
					// Play over empty space and returning does not replay it.
					if (currentPosition!=oldPosition)
					{
						audio.Play();
						oldPosition = currentPosition;
					}

					activeGo = GameObject.FindGameObjectWithTag("Play");
					// The marker is looked up by name every frame and must exist in the scene.
					HoverPosition = GameObject.Find("HoverPlay");
					SlerpTo = HoverPosition.transform.position;
					SlerpFrom = activeGo.transform.position;
					SlerpStep = Vector3.Slerp(SlerpFrom, SlerpTo, move);
					activeGo.transform.position = SlerpStep;
					
					unactiveGo = GameObject.FindGameObjectWithTag("Credits");
					SlerpStep = Vector3.Slerp( unactiveGo.transform.position, initialPositionCredits, move);
					unactiveGo.transform.position = SlerpStep;
					
					unactiveGo = GameObject.FindGameObjectWithTag("Quit");
					SlerpStep = Vector3.Slerp( unactiveGo.transform.position, initialPositionQuit, move);
					unactiveGo.transform.position = SlerpStep;
	
					// Each hovered item gives the arms its own target; the three targets differ
					// only in their second component.
					To = new Quaternion (0.1f, 0.2f, 0.2f, 1f);
					From = arms.transform.rotation;
					Step = Quaternion.Slerp( From, To, move);
					arms.transform.rotation = Step;


						// Unity's Quaternion inequality compares within a tolerance, so the statue
						// stops being slerped once it is close enough. All three items share this
						// one statue pose.
						if (statue.transform.rotation != selectedRotationStatue)
						{
							To = selectedRotationStatue;
							From = statue.transform.rotation;
							Step = Quaternion.Slerp( From, To, move);
							statue.transform.rotation = Step;
						}			

				}
				else
				{
				// This branch mirrors the Play branch, with its own marker, arms target and sound
				// index 2.
				if (hit.transform.CompareTag("Credits"))
				{
					currentPosition = 2;
					if (currentPosition!=oldPosition)
					{
						audio.Play();
						oldPosition = currentPosition;
					}

					activeGo = GameObject.FindGameObjectWithTag("Credits");
					HoverPosition = GameObject.Find("HoverCredits");
					SlerpTo = HoverPosition.transform.position;
					SlerpFrom = activeGo.transform.position;
					SlerpStep = Vector3.Slerp(SlerpFrom, SlerpTo, move);
					activeGo.transform.position = SlerpStep;
					
					unactiveGo = GameObject.FindGameObjectWithTag("Play");
					SlerpStep = Vector3.Slerp( unactiveGo.transform.position, initialPositionPlay, move);
					unactiveGo.transform.position = SlerpStep;
					
					unactiveGo = GameObject.FindGameObjectWithTag("Quit");
					SlerpStep = Vector3.Slerp( unactiveGo.transform.position, initialPositionQuit, move);
					unactiveGo.transform.position = SlerpStep;

					To = new Quaternion (0.1f, 0.1f, 0.2f, 1f);
					From = arms.transform.rotation;
					Step = Quaternion.Slerp( From, To, move);
					arms.transform.rotation = Step;

						if (statue.transform.rotation != selectedRotationStatue)
						{
							To = selectedRotationStatue;
							From = statue.transform.rotation;
							Step = Quaternion.Slerp( From, To, move);
							statue.transform.rotation = Step;
						}	

					
				}
				else
				{
				// This branch mirrors the Play branch for Quit, with sound index 3.
				if (hit.transform.CompareTag("Quit"))
				{					
					currentPosition = 3;
					if (currentPosition!=oldPosition)
					{
						audio.Play();
						oldPosition = currentPosition;
					}

					activeGo = GameObject.FindGameObjectWithTag("Quit");
					HoverPosition = GameObject.Find("HoverQuit");
					SlerpTo = HoverPosition.transform.position;
					SlerpFrom = activeGo.transform.position;
					SlerpStep = Vector3.Slerp(SlerpFrom, SlerpTo, move);
					activeGo.transform.position = SlerpStep;
					
					unactiveGo = GameObject.FindGameObjectWithTag("Play");
					SlerpStep = Vector3.Slerp( unactiveGo.transform.position, initialPositionPlay, move);
					unactiveGo.transform.position = SlerpStep;
					
					unactiveGo = GameObject.FindGameObjectWithTag("Credits");
					SlerpStep = Vector3.Slerp( unactiveGo.transform.position, initialPositionCredits, move);
					unactiveGo.transform.position = SlerpStep;
	
					To = new Quaternion (0.1f, 0f, 0.2f, 1f);
					From = arms.transform.rotation;
					Step = Quaternion.Slerp( From, To, move);
					arms.transform.rotation = Step;
		
						if (statue.transform.rotation != selectedRotationStatue)
						{
							To = selectedRotationStatue;
							From = statue.transform.rotation;
							Step = Quaternion.Slerp( From, To, move);
							statue.transform.rotation = Step;
						}	
						

				}

				}
				}

				// This check sits outside the item chain. It clears oldPosition so the next
				// hovered item plays its sound again, and eases all three items, the arms and the
				// statue back to their Start values using the same factor.
				if (hit.transform.CompareTag("World")==true)
				{
					oldPosition = 0;
					unactiveGo = GameObject.FindGameObjectWithTag("Play");
					SlerpStep = Vector3.Slerp( unactiveGo.transform.position, initialPositionPlay, move);
					unactiveGo.transform.position = SlerpStep;
				
					unactiveGo = GameObject.FindGameObjectWithTag("Credits");
					SlerpStep = Vector3.Slerp( unactiveGo.transform.position, initialPositionCredits, move);
					unactiveGo.transform.position = SlerpStep;
				
					unactiveGo = GameObject.FindGameObjectWithTag("Quit");
					SlerpStep = Vector3.Slerp( unactiveGo.transform.position, initialPositionQuit, move);
					unactiveGo.transform.position = SlerpStep;

					
					To = initialRotationArms;
					From = arms.transform.rotation;
					Step = Quaternion.Slerp( From, To, move);
					arms.transform.rotation = Step;
					
					To = initialRotationStatue;
					From = statue.transform.rotation;
					Step = Quaternion.Slerp( From, To, move);
					statue.transform.rotation = Step;
				}
			}
		// GetKey is true on every frame the button is held, not just the press. The same ray is
		// cast again, so the click acts on whatever is under the pointer now.
		if (Input.GetKey (KeyCode.Mouse0))
		{
			if (Physics.Raycast (ray, out hit, 10000.0f))
			{
				if (hit.transform.CompareTag("Play"))
				{
					// Scenes are loaded by name, so the named scene must be included in the build.
					Application.LoadLevel ("PoiseLocal");
				}
				else
				{
				if (hit.transform.CompareTag("Credits"))
				{
					Application.LoadLevel ("PoiseCredits");
				}
				else
				{
				if (hit.transform.CompareTag("Quit"))
				{
					// In the editor or the web player, clicking Quit does nothing.
					if(!Application.isWebPlayer&&!Application.isEditor)
					{
						Application.Quit();
					}

				}

				}//end of 2nd else
				}//end of 1st else
			}
		}

			// Poise is found by name every frame and bobs whether or not the ray hit anything.
			tmpGo = GameObject.Find("Poise");
			// Adds the frame's share of a -sin(t)/4 velocity, so Poise bobs between its start and
			// half a unit toward -z, at any frame rate.
			Vector3 floating = new Vector3(0f,0f,-Mathf.Sin(currentTime)/4 * Time.deltaTime);		
			Vector3 final = tmpGo.transform.position + floating;
			tmpGo.transform.position = final;

		}


}

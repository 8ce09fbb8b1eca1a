/*
 * Each frame it raycasts from the main camera; on a red or green tagged player it writes the
 * player's name into that player's NameMesh, turns the mesh to the camera's view and flags it to
 * show, and while Left Shift is held it outlines a hit platform. m_ShowName lasts one frame, so a
 * name stays visible only while the ray keeps hitting its player.
 */
using UnityEngine;

public class ShowPlayerNameScript : MonoBehaviour 
{
	private bool m_ShowName;

	private Transform m_Transform;
	private Transform m_CameraTransform;

	// Use this for initialization
	void Start () 
	{
		m_Transform = this.transform;
		m_CameraTransform = Camera.main.transform;
	}
	
	// Update is called once per frame
	void Update () 
	{	
		Vector3 fwd = m_CameraTransform.TransformDirection( Vector3.forward );
		RaycastHit hit;		
		
		if ( Physics.Raycast( m_CameraTransform.position, fwd, out hit ) )
		{
			if ( hit.transform.CompareTag( "RedTeam" ) )
			{
				Transform child = hit.transform.FindChild("NameMesh");
				TextMesh textMesh = child.GetComponent<TextMesh>();
				textMesh.text = hit.transform.name;

				// Colors this script's own renderer, not the hit player's name mesh.
				this.renderer.material.color = Color.red;

				child.GetComponent<ShowPlayerNameScript>().m_ShowName = true;

				child.forward = m_CameraTransform.forward;
			}
			
			if ( hit.transform.CompareTag( "GreenTeam" ) )
			{
				Transform child = hit.transform.FindChild("NameMesh");
				TextMesh textMesh = child.GetComponent<TextMesh>();
				textMesh.text = hit.transform.name;

				this.renderer.material.color = Color.blue;

				child.GetComponent<ShowPlayerNameScript>().m_ShowName = true;

				child.forward = m_CameraTransform.forward;
			}

			if ( hit.transform.CompareTag( "Platform" ) && Input.GetKey( KeyCode.LeftShift ) )
			{
				Transform child = hit.transform.parent.FindChild("Volume");
				child.GetComponent<PlatformOutlineScript>().m_ShowOutlines = true;
			}
		}
		
		if ( m_ShowName )
		{
			m_Transform.renderer.enabled = true;
			// Clearing the flag here means another hit is needed next frame to keep the renderer
			// on.
			m_ShowName = false;
		}
		else
		{
			m_Transform.renderer.enabled = false;
		}
	}
}

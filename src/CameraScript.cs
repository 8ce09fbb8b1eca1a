/*
 * Places the main camera on the local player's CameraDummy child each frame and adds a vertical
 * bob. The bob swings wider and faster while movement input is held on the ground, and shrinks to
 * a slow idle sway otherwise. For players owned by other peers, Start disables the script.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
	private Camera m_Camera;
	private Transform m_CameraDummyTransform;
	private PlayerController m_PlayerController;
	private bool m_OffsetYRising;
	private float m_OffsetY = 0.0f;
	
	void Start()
	{
		if (networkView.isMine)
		{
			m_Camera = Camera.main;
			m_CameraDummyTransform = transform.FindChild("CameraDummy").transform;
			m_PlayerController = GetComponent<PlayerController>();
		}
		else
		{
			enabled = false;	
		}
	}
	
	void Update()
	{
		float vert = Input.GetAxis("Vertical");
		float hor = Input.GetAxis("Horizontal");
		float offsetLimit = 0.035f;
		float cameraSpeed = Time.deltaTime * 0.16f;
		
		// Input beyond a 0.01 dead zone on either axis while grounded counts as walking, which
		// gives a limit of 0.03 at 0.10 units per second; otherwise the limit is 0.01 at 0.01
		// units per second.
		if ((vert > 0.01f || vert < -0.01f || hor > 0.01f || hor < -0.01f) && m_PlayerController.isGrounded())
		{
			offsetLimit = 0.03f;
			cameraSpeed = Time.deltaTime * 0.10f;
		}
		else
		{
			offsetLimit = 0.01f;
			cameraSpeed = Time.deltaTime * 0.01f;
		}
		// Flips direction once the offset passes the current limit, so the offset swings between
		// about -offsetLimit and +offsetLimit.
		if (m_OffsetY > offsetLimit)
		{
			m_OffsetYRising = false;
		}
		if (m_OffsetY < -offsetLimit)
		{
			m_OffsetYRising = true;
		}
		
		if (m_OffsetYRising)
		{
			m_OffsetY += cameraSpeed;
		}
		else
		{
			m_OffsetY -= cameraSpeed;
		}

		m_Camera.transform.position = m_CameraDummyTransform.position + new Vector3(0.0f, m_OffsetY, 0.0f);
		m_Camera.transform.rotation = m_CameraDummyTransform.rotation;
	}
}

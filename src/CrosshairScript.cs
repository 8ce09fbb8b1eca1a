/*
 * For the local player only, locks the cursor unless the pause or change-team window is shown.
 * While the cursor is locked, the crosshair is drawn at the screen centre at half its texture
 * size.
 */
using UnityEngine;

public class CrosshairScript : MonoBehaviour
{
	private GameObject m_NetworkManager;
	private NetworkScript m_NetworkScript;
	private PlayerHealthScript m_PlayerHealthScript;
	public Texture2D m_CrosshairTexture;
	
	void Start ()
	{
		if (networkView.isMine)
		{
			m_NetworkManager = GameObject.FindGameObjectWithTag("NetworkManager");
			m_NetworkScript = m_NetworkManager.GetComponent<NetworkScript>();
			m_PlayerHealthScript = GetComponent<PlayerHealthScript>();
		}
		else
		{
			enabled = false;
		}
	}
	
	void Update()
	{
		if (m_NetworkScript.showPauseWindow() || m_PlayerHealthScript.showChangeTeamWindow())
		{
			Screen.lockCursor = false;
		}
		else
		{
			Screen.lockCursor = true;
		}
	}
	
	void OnGUI()
	{
		if (Screen.lockCursor)
		{
			// The offset is a quarter of the texture size because the drawn size is half: a 64
			// pixel texture is drawn 32 wide, starting 16 left of centre.
			GUI.DrawTexture(new Rect(Screen.width / 2 - m_CrosshairTexture.width / 4, Screen.height /2 - m_CrosshairTexture.height / 4, m_CrosshairTexture.width / 2, m_CrosshairTexture.height / 2), m_CrosshairTexture);
		}
	}
}

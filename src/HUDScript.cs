/*
 * Draws the local player's health bar and score boxes. Start caches the player's health script and
 * the shared PlayerStatus, and builds a one-pixel texture for the bar background. Update
 * recomputes the bar length and colour only when health has changed. OnGUI stacks the bar and the
 * stat boxes up from the bottom edge of the screen. For players owned by other peers, the script
 * is disabled.
 */
using UnityEngine;

public class HUDScript : MonoBehaviour
{
	private PlayerStatus m_PlayerStatus;
	private PlayerHealthScript m_PlayerHealthScript;
    public  Color m_FullHealthColor = new Color(0.0f, 1.0f, 0.0f);
    public  Color m_ConsumedHealthColor = new Color(1.0f, 0.0f, 0.0f);
	private Texture2D m_HealthBarTexture;
	/// <summary>
	/// Width in pixels of each box, and of the bar at full health.
	/// </summary>
	private float m_HUDLength = 200.0f;
	private GUIStyle m_HealthBarStyle = new GUIStyle();
	private float m_LastHealth;
	private float m_CurrentHealthBarLength;
	
	void Start()
	{
		if (networkView.isMine)
		{
			m_PlayerHealthScript = gameObject.GetComponent<PlayerHealthScript>();
			m_PlayerStatus = GameObject.FindGameObjectWithTag("GameManager").GetComponent<PlayerStatus>();	
			m_LastHealth = m_PlayerHealthScript.m_Health;
			CreateHealthTexture();
			m_HealthBarStyle.normal.background = m_HealthBarTexture;
			m_CurrentHealthBarLength = m_PlayerHealthScript.m_Health * m_HUDLength / m_PlayerHealthScript.m_MaxHealth;
		}
		else
		{
			enabled = false;	
		}
	}
	
	void Update()
	{
		if (m_LastHealth != m_PlayerHealthScript.m_Health)
		{
			// Scales health to the 200 pixel width: 75 of 100 health gives 150.
			m_CurrentHealthBarLength = m_PlayerHealthScript.m_Health * m_HUDLength / m_PlayerHealthScript.m_MaxHealth;
			// Blends linearly: at 75 of 100 health, the result is 0.75 of the full colour plus
			// 0.25 of the consumed colour, which with the defaults is green 0.75 and red 0.25.
			Color newHealthColor = m_PlayerHealthScript.m_Health / m_PlayerHealthScript.m_MaxHealth * m_FullHealthColor + ((m_PlayerHealthScript.m_MaxHealth - m_PlayerHealthScript.m_Health) / m_PlayerHealthScript.m_MaxHealth) * m_ConsumedHealthColor;
			newHealthColor.a = 1.0f;
			// Apply uploads the changed pixel. The style keeps this same texture, so the bar shows
			// the new colour without rebuilding the style.
			m_HealthBarTexture.SetPixel(0, 0, newHealthColor);
			m_HealthBarTexture.Apply();
			m_LastHealth = m_PlayerHealthScript.m_Health;
		}
	}

	/// <summary>
	/// The bar is inset 2 pixels inside the health box, so its width is the computed length minus
	/// 4.
	/// </summary>
	void OnGUI()
	{
		//Draw HealthBar
		GUI.Box (new Rect(2, Screen.height - 23, m_CurrentHealthBarLength - 4, 21), string.Empty, m_HealthBarStyle);

		//Draw HUD
		GUI.Box(new Rect(0, Screen.height - 25, m_HUDLength, 25), "Health: " + m_PlayerHealthScript.m_Health.ToString());
		GUI.Box(new Rect(0, Screen.height - 50, m_HUDLength, 25), "Deaths: " + m_PlayerStatus.m_PlayerDeaths.ToString());
		GUI.Box(new Rect(0, Screen.height - 75, m_HUDLength, 25), m_PlayerStatus.m_PlayerName + ": " + m_PlayerStatus.m_PlayerScore.ToString());
		GUI.Box(new Rect(0, Screen.height - 100, m_HUDLength, 25), "RedTeam: " + m_PlayerStatus.m_RedTeamScore.ToString());
		// The Blue label shows m_GreenTeamScore.
		GUI.Box(new Rect(0, Screen.height - 125, m_HUDLength, 25), "BlueTeam: " + m_PlayerStatus.m_GreenTeamScore.ToString());
	}
	
	/// <summary>
	/// A 1x1 texture stretched over the bar gives a solid colour; Update recolours its single
	/// pixel.
	/// </summary>
	void CreateHealthTexture()
	{
		m_HealthBarTexture = new Texture2D(1, 1);
		m_HealthBarTexture.SetPixel(0, 0, m_FullHealthColor);
		m_HealthBarTexture.Apply();
	}
}

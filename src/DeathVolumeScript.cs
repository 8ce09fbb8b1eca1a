/*
 * A trigger volume that sets the kill flag on any red or green team player that enters it.
 */
using UnityEngine;

public class DeathVolumeScript : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "RedTeam" || other.tag == "GreenTeam")
		{
			PlayerHealthScript playerScript = other.GetComponent<PlayerHealthScript>();
			playerScript.m_Kill = true;
		}
	}
}

/*
 * For a weapon whose m_MyNetworkView is true, swaps in the first-person mesh. It also reparents
 * the object from the weapon to the player's CameraDummy, so the mesh follows the view.
 */
using UnityEngine;

public class FirstPersonMeshScript : MonoBehaviour
{
	public Mesh m_FirstPersonMesh;
	
	void Start()
	{
		RayCasterWeapon weaponScript = transform.parent.GetComponent<RayCasterWeapon>();
		if (weaponScript.m_MyNetworkView == true)
		{
			MeshFilter meshFilter = GetComponent<MeshFilter>();
			meshFilter.mesh = m_FirstPersonMesh;
			Transform playerCameraDummy = transform.parent.parent.FindChild("CameraDummy");
			transform.parent = playerCameraDummy;
		}
	}
}

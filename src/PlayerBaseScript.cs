/*
 * Holds one public flag, m_IsOnBase, with no behaviour of its own.
 */
using UnityEngine;

public class PlayerBaseScript : MonoBehaviour {

	public bool m_IsOnBase;
}

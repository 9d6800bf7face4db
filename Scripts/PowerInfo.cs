/*
 * Holds per-instance data for a placed power-up: its owning road, its type and a stored rotation.
 */
using UnityEngine;

public class PowerInfo : MonoBehaviour {

	public GameObject m_parentRoad;
	public PowerType m_type;
	public Quaternion m_rotation;
}

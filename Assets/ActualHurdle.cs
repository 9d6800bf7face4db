/*
 * Component holding a GameObject reference in m_parent, null until assigned.
 */
using UnityEngine;

public class ActualHurdle : MonoBehaviour {
	public GameObject m_parent = null;
}

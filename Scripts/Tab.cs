/*
 * Holds whether a tab is the active one; SetActive only sets this flag.
 */
using UnityEngine;

public class Tab : MonoBehaviour {

	public bool m_bActive;

	public void SetActive(bool bActive)
	{
		m_bActive = bActive;
	}
}

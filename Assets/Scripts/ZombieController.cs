/*
 * Tracks whether the zombie is mid-kick: a hit back only ends a kick in progress, while death ends
 * it and disables every collider on the zombie and its children.
 */
using UnityEngine;

public class ZombieController : MonoBehaviour
{
	private bool m_bKicking = false;

	public void KickPlayer()
	{
		m_bKicking = true;
		Debug.Log("Zombie kicks");
	}

	public void SetPlayerHitBack()
	{
		if (m_bKicking)
		{
			m_bKicking = false;
			Debug.Log("Zombie is hit back");
		}
	}

	public void SetDead()
	{
		m_bKicking = false;
		Collider[] colliders = GetComponentsInChildren<Collider>();
		for (int i = 0; i < colliders.Length; i++)
		{
			colliders[i].enabled = false;
		}
		Debug.Log("Zombie is dead");
	}
}

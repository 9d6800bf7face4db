/*
 * Component that attaches an integer m_index to its GameObject.
 */
using UnityEngine;

public class BuyCoinTile : MonoBehaviour {
	public int m_index;

}

/*
 * Fills one store tile: the thumbnail texture goes on the thumbnail's material, and the coins and
 * level are written as text, the level after "Level ".
 */
using UnityEngine;

public class StoreTile : MonoBehaviour {

	public int m_index;
	public GameObject m_thumbnail;
	public TextMesh m_titleTM;
	public TextMesh m_subTitleTM;
	public TextMesh m_coinsTM;
	public TextMesh m_levelTM;

	public void SetData(Texture2D thumbnail, string title, string subTitle, int coins, int level)
	{
		m_thumbnail.renderer.material.mainTexture = thumbnail;
		m_titleTM.text = title;
		m_subTitleTM.text = subTitle;
		m_coinsTM.text = string.Empty + coins;
		m_levelTM.text = "Level " + level;
	}
}

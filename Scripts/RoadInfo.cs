/*
 * Holds a road piece's layout data and exposes helpers that move its parts and gold coins
 * sideways. On Start, its coins get names that are unique across all road pieces.
 */
using UnityEngine;


public class RoadInfo : MonoBehaviour {
	
	public RoadType m_type;
	public float m_length;	
	public GameObject[] m_GOs;
	public Direction[] m_entry;
	public Direction[] m_exit;
	
	public GameObject[] m_goldCoins;
	public GameObject[] m_goldCoinPositions;
	public GameObject m_powerPositioner;
	public GameObject[] m_hurdlePositions;
	public GameObject[] m_lampPositions;
	
	public bool m_moveRoad;
	public GameObject[] m_roadParts;
	public Transform[] m_3Positions;
	
	/// <summary>
	/// Static, so the count is shared by every RoadInfo. For example, two roads with three coins
	/// each name them GoldCoin_1 to GoldCoin_6, in whatever order their Start methods run.
	/// </summary>
	static int m_goldCoinCounter = 0; 
	Vector3 tempVector = Vector3.zero;
	Vector3 translationVector = Vector3.zero;
	
	// Use this for initialization
	void Start () 
	{
		for( int i=0; i<m_goldCoins.Length; i++ )
		{
			GameObject goldCoin = m_goldCoins[i];
			m_goldCoinCounter ++;
			goldCoin.name = "GoldCoin_" + m_goldCoinCounter;
		}
	}
	
	/// <summary>
	/// Does nothing unless m_moveRoad is set. Otherwise it sets the local x of every road part to
	/// xPos and keeps y and z.
	/// </summary>
	public void DoRandomMovementIfEnabled(float xPos)
	{
		if( !m_moveRoad )
			return;
		
		for( int i=0; i<m_roadParts.Length; i++ )
		{
			GameObject go = m_roadParts[i];
			go.transform.localPosition = new Vector3( xPos, go.transform.localPosition.y, go.transform.localPosition.z );
		}
	}
	
	/// <summary>
	/// Turns every coin on or off. The x is moved only when the coins are enabled, so disabled
	/// coins keep their last position.
	/// </summary>
	public void EnableGoldCoins(bool bEnable, float xPos)
	{
		for( int i=0; i<m_goldCoins.Length; i++ )
		{
			GameObject go = m_goldCoins[i];
			go.SetActive( bEnable );
			if( bEnable )
			{
				go.transform.localPosition = new Vector3( xPos, go.transform.localPosition.y, go.transform.localPosition.z );
			}
		}
	}
}

/*
 * Acts as a trigger volume on or under a PlayerControl. Gold coins entering it are handed to the
 * player's AttractGoldCoin, and obstacles tagged ObstacleHead or ObstacleLeg are tracked in a list
 * while they are inside. SetMakeObstaclesTrigger turns the colliders of tracked obstacles, and of
 * later arrivals, into triggers while the flag is set. An obstacle that leaves always gets a
 * non-trigger collider back.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagneticPowerTrigger : MonoBehaviour 
{
    private PlayerControl m_playerControl;
    private bool m_bMakeObstaclesTrigger = false;
    private List<GameObject> m_obstacles = new List<GameObject>();
    
    // Use this for initialization
    void Start() 
    {
        // GetComponentInParent also checks this object itself; if no PlayerControl is found, coins
        // are ignored.
        m_playerControl = GetComponentInParent<PlayerControl>();
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("GoldCoin") == true)
        {
            if (m_playerControl != null)
            {
                m_playerControl.AttractGoldCoin(other.gameObject);
            }
        }
        else if (other.tag.Equals("ObstacleHead") == true || other.tag.Equals("ObstacleLeg") == true)
        {
            if (m_bMakeObstaclesTrigger == true)
            {
                other.gameObject.collider.isTrigger = true;
            }
            m_obstacles.Add(other.gameObject);
        }
    }
        void OnTriggerExit(Collider other)
        {
            if (other.tag.Equals("ObstacleHead") == true || other.tag.Equals("ObstacleLeg") == true)
            {
                m_obstacles.Remove(other.gameObject);
                // Leaving resets isTrigger even when the flag was never set.
                other.gameObject.collider.isTrigger = false;
            }
        }
    public void SetMakeObstaclesTrigger(bool bSet)
    {
        m_bMakeObstaclesTrigger = bSet;
        for (int i = 0; i < m_obstacles.Count; i++)
        {
            m_obstacles[i].collider.isTrigger = bSet;
        }
    }
}

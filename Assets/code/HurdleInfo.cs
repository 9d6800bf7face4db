/*
 * Tags a hurdle with its HurdleType and an optional owning road object.
 */
using UnityEngine;

public class HurdleInfo : MonoBehaviour 
{
    public HurdleType m_type;
    public GameObject m_parentRoad = null;
}

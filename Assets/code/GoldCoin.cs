/*
 * Marks a coin with a destination point that defaults to the origin.
 */
using UnityEngine;

public class GoldCoin : MonoBehaviour 
{
    public Vector3 m_dest = Vector3.zero;
};

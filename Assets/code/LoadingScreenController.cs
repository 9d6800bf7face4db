/*
 * Declares an empty behaviour that adds no fields or methods.
 */
using UnityEngine;

public class LoadingScreenController : MonoBehaviour 
{
}

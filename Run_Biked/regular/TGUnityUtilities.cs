using UnityEngine;

public class TGUnityUtilities
{
	// A random whole number from min to max, both included.
	public static int RandomNumber(int min, int max)
	{
		// Range with whole numbers leaves out max, hence the +1: 1 to 6 calls Range(1, 7).
		return Random.Range(min, max + 1);
	}
}

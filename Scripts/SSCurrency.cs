/*
 * Stores the player's gold coin balance in saved preferences under one key. Credit and Debit each
 * read, change, save and flush the value. Balance reads it with a default of 0.
 */
using UnityEngine;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class SSCurrency
{
	private bool m_bInitializeCalled = false;
	
	private static SSCurrency instance = new SSCurrency();
	public static SSCurrency Instance {
		get {
			instance.Initialize();
			return instance;
		}
	}
	
	private void Initialize()
	{
		if( m_bInitializeCalled )
			return;
		
		m_bInitializeCalled = true;
	}
	
	public void Credit( int nItems )
	{
		// A missing key counts as 0 coins.
		int goldCoinsEarned = PlayerPrefs.GetInt("GoldCoinsEarned", 0);
		goldCoinsEarned += nItems;
		PlayerPrefs.SetInt("GoldCoinsEarned", goldCoinsEarned);
		// Flushing after each change writes the new balance out right away rather than waiting for
		// a later flush.
		PlayerPrefs.Flush();
	}
	
	public void Debit( int nItems )
	{
		int goldCoinsEarned = PlayerPrefs.GetInt("GoldCoinsEarned", 0);
		goldCoinsEarned -= nItems;
		
		// The balance is clamped at zero. For example, a balance of 100 debited 250 is saved as 0.
		if( goldCoinsEarned < 0 )
		{
			goldCoinsEarned = 0;
		}
		
		PlayerPrefs.SetInt("GoldCoinsEarned", goldCoinsEarned);
		PlayerPrefs.Flush();
	}
	
	public int Balance()
	{
		return PlayerPrefs.GetInt("GoldCoinsEarned", 0);
	}
}

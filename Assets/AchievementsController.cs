/*
 * Lazily created singleton that holds a fixed ladder of twelve score thresholds with achievement
 * ids, and unlocks through MPServices each achievement that the stored best score reaches. The
 * first Instance access builds the object and fills the list. CheckForAnyAchievementsCompleted
 * reads "BestScore" from PreviewLabs.PlayerPrefs, defaulting to 0, and walks the list in order;
 * ShowAchievements just passes the request on to MPServices.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// One threshold and id pair; a best score at or above m_scoreRequired earns m_achievementId.
/// </summary>
class Achievement {
	public int m_scoreRequired;
	public string m_achievementId ;

}
public class AchievementsController  {
	private static AchievementsController instance;
	ArrayList m_achievements = new ArrayList();
	private AchievementsController()
	{
	}
	
	public static AchievementsController Instance
	{
		get 
		{
			if (instance == null)
			{
				instance = new AchievementsController();
				// Initialize runs only when the instance is first created, so the list is filled
				// once.
				instance.Initialize();
			}
			
			return instance;
		}
	}
	
	/// <summary>
	/// Entries must stay in ascending m_scoreRequired order, because the check loop stops at the
	/// first threshold not met.
	/// </summary>
	void Initialize()
	{
		Achievement a = new Achievement();
		a.m_scoreRequired = 100;
		a.m_achievementId = "ACHIEVEMENT_ID_01";
		m_achievements.Add(a);
		a = new Achievement();
		a.m_scoreRequired = 500;
		a.m_achievementId = "ACHIEVEMENT_ID_02";
		m_achievements.Add(a);
		a = new Achievement();
		a.m_scoreRequired = 1000;
		a.m_achievementId = "ACHIEVEMENT_ID_03";
		m_achievements.Add(a);
		a = new Achievement();
		a.m_scoreRequired = 2000;
		a.m_achievementId = "ACHIEVEMENT_ID_04";
		m_achievements.Add(a);
		a = new Achievement();
		a.m_scoreRequired = 5000;
		a.m_achievementId = "ACHIEVEMENT_ID_05";
		m_achievements.Add(a);
		a = new Achievement();
		a.m_scoreRequired = 10000;
		a.m_achievementId = "ACHIEVEMENT_ID_06";
		m_achievements.Add(a);
		a = new Achievement();
		a.m_scoreRequired = 20000;
		a.m_achievementId = "ACHIEVEMENT_ID_07";
		m_achievements.Add(a);
		a = new Achievement();
		a.m_scoreRequired = 50000;
		a.m_achievementId = "ACHIEVEMENT_ID_08";
		m_achievements.Add(a);
		a = new Achievement();
		a.m_scoreRequired = 100000;
		a.m_achievementId = "ACHIEVEMENT_ID_09";
		m_achievements.Add(a);
		a = new Achievement();
		a.m_scoreRequired = 200000;
		a.m_achievementId = "ACHIEVEMENT_ID_10";
		m_achievements.Add(a);
		a = new Achievement();
		a.m_scoreRequired = 500000;
		a.m_achievementId = "ACHIEVEMENT_ID_11";
		m_achievements.Add(a);
		a = new Achievement();
		a.m_scoreRequired = 1000000;
		a.m_achievementId = "ACHIEVEMENT_ID_12";
		m_achievements.Add(a);
		
	}
	
	public void CheckForAnyAchievementsCompleted()
	{

		int bestScore = PreviewLabs.PlayerPrefs.GetInt("BestScore",0);
		
		for (int i = 0; i < m_achievements.Count; i++)
		{
			Achievement achievement = (Achievement)m_achievements[i];
			if (bestScore >= achievement.m_scoreRequired)
			{
				MPServices.Instance.UnlockAchievement(achievement.m_achievementId);
			}
			else
			{
				// A best score of 1500 unlocks the 100, 500 and 1000 entries, then breaks at 2000.
				// Entries already earned are sent again on every call.
				break;
			}
			
			
		}
	}
	
	public void ShowAchievements()
	{
		MPServices.Instance.ShowAchievements();
	}
}

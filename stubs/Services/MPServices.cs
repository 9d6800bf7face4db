// Plain stand-in for the MPServices game-services and sign-in plug-in: signing in, achievements, scores,
// the leaderboard, sharing and the session log are only logged.
using UnityEngine;

public class MPServices
{
    private static readonly MPServices s_instance = new MPServices();

    public static MPServices Instance
    {
        get { return s_instance; }
    }

    public void SignIn()
    {
        Debug.Log("MPServices: signed in");
    }

    public void UnlockAchievement(string achievementId)
    {
        Debug.Log("MPServices: achievement unlocked " + achievementId);
    }

    public void ShowAchievements()
    {
        Debug.Log("MPServices: achievements shown");
    }

    public void PostScore(int score)
    {
        Debug.Log("MPServices: score posted " + score);
    }

    public void ShowLeaderboard(int leaderboardIndex)
    {
        Debug.Log("MPServices: leaderboard shown " + leaderboardIndex);
    }

    public void Share(string text)
    {
        Debug.Log("MPServices: shared \"" + text + "\"");
    }

    public void EndSessionLog()
    {
        Debug.Log("MPServices: session ended");
    }
}

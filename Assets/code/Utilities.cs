/// <summary>
/// Static shortcuts for the screens: scores, the leaderboard, sharing and the session log pass
/// straight to the MPServices singleton, while GotoRating hands a review URI to the Windows Phone
/// launcher plug-in.
/// </summary>
public class Utilities
{
    public static void PostScore(int score)
    {
        MPServices.Instance.PostScore(score);
    }

    public static void ShowLeaderBoard(int leaderboardIndex)
    {
        MPServices.Instance.ShowLeaderboard(leaderboardIndex);
    }

    public static void Share(string text)
    {
        MPServices.Instance.Share(text);
    }

    // The store's review page of this app.
    public static void GotoRating()
    {
        UnityPluginForWindowsPhone.UriLauncher.LaunchUri("zune:reviewapp");
    }

    public static void EndSessionLog()
    {
        MPServices.Instance.EndSessionLog();
    }
}

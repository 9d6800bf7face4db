/*
 * Checks the menus and screens around a run: game over, leaderboard, rating, achievements, ad
 * callbacks, sound and quit. Each fact drives a Game with commands, then checks "screen:" and
 * "log:" lines, on-screen text, prefs and component state. GameOver ends a run by touching the
 * fall-over area. Leaderboard opens the board from the main menu. PlayerPrefs here refers to the
 * PreviewLabs class, so writes go to the session's own prefs.
 */
using UnityEngine;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class ScreensTests
{
    /// <summary>
    /// Returns a game left on the game-over overlay; the assert makes a failed crash stop the test
    /// here.
    /// </summary>
    private static Game GameOver()
    {
        Game game = new Game();
        game.Play();
        game.Do("touch FallOverArea", "wait 2.5");
        Assert.NotNull(game.Text("GameOverScore"));
        return game;
    }

    /// <summary>
    /// Must be called while the main menu is shown; it waits a further second after the scene
    /// switch before the caller reads the board.
    /// </summary>
    private static Game Leaderboard(Game game)
    {
        Assert.Contains("screen: Leaderboard", game.Do("wait 1", "tap StatsButton"));
        game.Do("wait 1");
        return game;
    }

    [Fact]
    public void GameOverButtonsShareRateShowScoresAndAchievementsAndLeave()
    {
        Game game = GameOver();
        Application.platform = RuntimePlatform.WindowsPlayer;
        // Share posts a fixed message, and Rate passes a review URI to the launcher, which logs
        // it.
        Assert.Contains("log: MPServices: shared \"Playing awesome game, Temple Scary Castle Run : \"", game.Do("tap ShareButton"));
        Assert.Contains("log: Launcher: zune:reviewapp", game.Do("tap RateButton"));
        Assert.Contains("log: MPServices: leaderboard shown 0", game.Do("tap GlobalScoresButton"));
        Assert.Contains("log: MPServices: achievements shown", game.Do("tap AchievementsButton"));
        Assert.Contains("screen: Store", game.Do("tap StoreButton"));
        // Each way out starts from a new game over, because tapping Store above has left the
        // overlay.
        foreach (string leave in new[] { "tap ReplayButton", "key escape" })
        {
            game = GameOver();
            Assert.Contains("screen: GamePlay", game.Do(leave, "wait 1"));
            Assert.Equal("Play", game.Text("PlayButton"));
        }
    }

    [Fact]
    public void AnInterstitialComesOnTheFirstGameOverThenEveryThirdAndTheCustomOneOnlyBeforeTheFirstRun()
    {
        // One full run from the menu to Replay; four copies are sent to a single launched process
        // so that the game-over count carries across runs.
        string[] run = { "wait 1", "tap PlayButton", "wait 3", "touch FallOverArea", "wait 2.5", "tap ReplayButton" };
        string output = Game.Start(Directory.CreateTempSubdirectory("runbiked").FullName, run.Concat(run).Concat(run).Concat(run).Append("quit").ToArray());
        // The output is split at each ShowGameOver, and each part is cut at the first ">>". Each
        // part is then checked up to Replay, so an ad shown after replaying is not counted.
        string[] gameOvers = output.Split("log: ShowGameOver()").Skip(1).Select(g => g.Split(">>")[0]).ToArray();
        // A default interstitial appears on the first and fourth game over only.
        Assert.Equal(new[] { true, false, false, true }, gameOvers.Select(g => g.Split("Replay")[0].Contains("HZInterstitialAd: shown default")));
        Assert.Single(output.Split('\n'), l => l == "log: TGCustomAds: interstitial shown");
        Assert.Equal(4, output.Split('\n').Count(l => l.StartsWith("log: MPServices: score posted")));
    }

    [Fact]
    public void AchievementsUpToTheBestScoreAreUnlocked()
    {
        Game game = new Game();
        game.Play();
        PlayerPrefs.SetInt("BestScore", 1500);
        // The posted score is the stored best score of 1500, and achievements 01 to 03 are
        // unlocked in order.
        string log = game.Do("touch FallOverArea", "wait 2.5");
        Assert.Contains("log: MPServices: score posted 1500", log);
        Assert.Equal(new[] { "01", "02", "03" }, log.Split('\n').Where(l => l.StartsWith("log: MPServices: achievement unlocked ACHIEVEMENT_ID_")).Select(l => l.Substring(l.Length - 2)));
        PlayerPrefs.SetInt("BestScore", 1000000);
        AchievementsController.Instance.CheckForAnyAchievementsCompleted();
        // Raising the best score to one million and checking again makes the log hold 12 unlock
        // lines.
        Assert.Equal(12, Engine.TakeLog().Count(l => l.StartsWith("MPServices: achievement unlocked")));
    }

    [Fact]
    public void TheLastScoreGoesIntoTheTopTenHighlightedAndIsKept()
    {
        Game game = GameOver();
        int score = int.Parse(game.Text("ScoreText"));
        // Slot 0 is seeded 100 above the run's score, so the new score must go into the second
        // place.
        PlayerPrefs.SetInt("TGHighScore0Score", score + 100);
        PlayerPrefs.SetString("TGHighScore0Name", "1");
        game.Do("tap ReplayButton");
        Leaderboard(game);
        // Rows are numbered from 1, and an empty row shows 0.
        Assert.Equal((score + 100 + "", score + "", "0"), (game.Text("Score1"), game.Text("Score2"), game.Text("Score3")));
        LeaderboardController board = Game.Get<LeaderboardController>();
        float alpha = board.m_scores[1].renderer.material.color.a;
        game.Do("wait 0.1");
        // The new entry's alpha changes within 0.1 s while the top row stays fully opaque, which
        // highlights only the latest score.
        Assert.NotEqual(alpha, board.m_scores[1].renderer.material.color.a);
        Assert.Equal(1f, board.m_scores[0].renderer.material.color.a);
        Assert.Contains("TGHighScore1Score\t" + score + "\n", game.Prefs());

        Assert.Contains("screen: GamePlay", game.Do("tap MenuButton"));
        // Opened again from the menu, the board keeps the same order but shows no Replay button.
        Leaderboard(game);
        Assert.Equal((score + 100 + "", score + ""), (game.Text("Score1"), game.Text("Score2")));
        // Substring(7) strips the 7 characters of "error: ".
        Assert.Equal("ReplayButton is not on the screen", game.Do("tap ReplayButton").Split('\n').First(l => l.StartsWith("error")).Substring(7));
    }

    [Fact]
    public void LeaderboardButtonsShowScoresOpenTheStoreAndReplay()
    {
        Game game = Leaderboard(new Game());
        Assert.Contains("log: MPServices: leaderboard shown 0", game.Do("tap GlobalScoreButton"));
        Assert.Contains("screen: Store", game.Do("tap StoreButton"));
        // With ShowReplay set, reloading the scene shows a Replay button, which leads back to play
        // and saves MenuDisplay as False.
        PlayerPrefs.SetInt("ShowReplay", 1);
        Application.LoadLevel("Leaderboard");
        Assert.Contains("screen: GamePlay", game.Do("wait 0.1", "tap ReplayButton"));
        Assert.Contains("MenuDisplay\tFalse\n", game.Prefs());
    }

    [Fact]
    public void TheAchievementsSceneShowsThemAndBackReturnsToTheSceneThatOpenedIt()
    {
        Game game = new Game();
        string shown = game.Do("wait 1", "tap AchievementsButton");
        Assert.Contains("log: MPServices: achievements shown", shown);
        Assert.Contains("screen: Achievements", shown);
        Assert.Contains("screen: GamePlay", game.Do("key escape"));
        Assert.Equal("Play", game.Text("PlayButton"));
        Leaderboard(game);
        // Opened from the leaderboard, back from achievements returns to the leaderboard instead
        // of the menu.
        Assert.Contains("screen: Leaderboard", game.Do("tap AchievementsButton", "key escape"));
    }

    [Fact]
    public void BackOnTheLeaderboardOpensTheRatingScreenThatRatesAndClosesByButtonOrBack()
    {
        Game game = Leaderboard(new Game());
        Application.platform = RuntimePlatform.WindowsPlayer;
        game.Do("key escape");
        // Back on the board opens the rating overlay and hides the score rows.
        Assert.Equal("Do you like the game? Rate it!", game.Text("RatingScreen(Clone)"));
        Assert.Null(game.Text("Score1"));
        Assert.Contains("screen: Leaderboard", game.Do("tap MenuButton"));
        Assert.Contains("log: Launcher: zune:reviewapp", game.Do("tap RateButton"));
        // Closing the rating overlay brings the rows back.
        Assert.Contains("Score1: 0", game.Do("tap CloseButton"));
        Assert.Contains("screen: GamePlay", game.Do("tap MenuButton"));

        Leaderboard(game);
        // Two backs close the rating overlay again, and all ten rows, down to Score10, show 0.
        game.Do("key escape", "key escape", "wait 0.1");
        Assert.Null(game.Text("RatingScreen(Clone)"));
        Assert.Equal("0", game.Text("Score10"));
    }

    [Fact]
    public void AdCallbacksPauseAndResumeTheScreens()
    {
        Game game = new Game();
        game.Do("wait 0.1");
        GameObject controller = Game.Get<GameController>().gameObject;
        // A start immediately followed by a close leaves the menu usable. The start sent after the
        // wait blocks the Play tap until the close arrives.
        controller.SendMessage("OnCustomCustomFullScreenAdsStartedFromTGCustomAds");
        controller.SendMessage("OnCustomCustomFullScreenAdsClosedFromTGCustomAds");
        game.Do("wait 1");
        controller.SendMessage("OnCustomCustomFullScreenAdsStartedFromTGCustomAds");
        game.Do("tap PlayButton", "wait 1.5");
        Assert.Equal("Play", game.Text("PlayButton"));
        controller.SendMessage("OnCustomCustomFullScreenAdsClosedFromTGCustomAds");
        game.Do("tap PlayButton");
        Assert.Null(game.Text("PlayButton"));

        game = GameOver();
        GameObject gameOver = Game.Get<GameOverController>().gameObject;
        gameOver.SendMessage("OnCustomCustomFullScreenAdsStartedFromTGCustomAds");
        // While the ad runs, neither Replay nor back leaves the game-over overlay.
        Assert.Contains("screen: GamePlay", game.Do("tap ReplayButton", "key escape"));
        Assert.NotNull(game.Text("GameOverScore"));
        gameOver.SendMessage("OnCustomCustomFullScreenAdsClosedFromTGCustomAds");
        game.Do("tap ReplayButton");
        Assert.Null(game.Text("GameOverScore"));

        Leaderboard(game);
        GameObject board = Game.Get<LeaderboardController>().gameObject;
        board.SendMessage("OnCustomCustomFullScreenAdsStartedFromTGCustomAds");
        // During an ad, back does not open the rating overlay, and the menu button stays on the
        // board.
        Assert.Contains("screen: Leaderboard", game.Do("key escape", "tap MenuButton"));
        Assert.Null(game.Text("RatingScreen(Clone)"));
        board.SendMessage("OnCustomCustomFullScreenAdsClosedFromTGCustomAds");
        Assert.Contains("screen: GamePlay", game.Do("tap MenuButton"));

        game = new Game();
        // With the custom-ads object gone, a run must still reach game over.
        UnityEngine.Object.Destroy(GameObject.FindGameObjectWithTag("TGCustomAds"));
        game.Play();
        game.Do("touch FallOverArea", "wait 3");
        Assert.NotNull(game.Text("GameOverScore"));
    }

    [Fact]
    public void SoundPlaysOnlyWhenOnAndTheMusicFollowsThePref()
    {
        Game game = new Game();
        GameController gc = Game.Get<GameController>();
        Assert.Contains("log: PlayClipAtPoint: ButtonClick", game.Do("wait 1", "tap NextCharButton"));
        // With sound on by default, the background music plays.
        gc.WorkOnBackgroundSounds();
        Assert.True(gc.audio.isPlaying);

        PlayerPrefs.SetBool("SoundEnabled", false);
        gc.WorkOnBackgroundSounds();
        Assert.False(gc.audio.isPlaying);
        game.Play();
        // With sound off, no clip plays for buttons, jumps or the crash.
        Assert.DoesNotContain("PlayClipAtPoint", game.Do("tap PrevCharButton", "swipe up", "touch FallOverArea", "wait 2.5"));
    }

    [Fact]
    public void QuitEndsTheSessionLog()
    {
        Assert.Contains("log: MPServices: session ended", new Game().Do("wait 1", "quit"));
    }

    [Fact]
    public void PublicCallsPreloadAnObjectPlaceAnObjectAndLaunchAUri()
    {
        new Game();
        AssetGPULoader loader = Game.Get<GameController>().m_gpuLoader;
        GameObject runner = Engine.SceneObjects().First(o => o.name == "Runner2");
        runner.transform.position = new Vector3(3, 0, 4);
        // Preloading deactivates the object and puts the loader's camera 0.5 units above it,
        // looking straight down. Afterwards no render texture is left bound. Vectors are compared
        // in printed form so tiny float differences do not count.
        loader.PreLoadObject(runner);
        Assert.False(runner.activeSelf);
        Assert.Equal(new Vector3(3, 0.5f, 4).ToString(), loader.activeCamera.transform.position.ToString());
        Assert.Equal(90f, loader.activeCamera.transform.eulerAngles.x, 1);
        Assert.Null(loader.activeCamera.targetTexture);
        Assert.Null(RenderTexture.active);

        RemoteThirdPersonSmooth remote = new GameObject("Remote").AddComponent<RemoteThirdPersonSmooth>();
        remote.SetTransform(new Vector3(1, 2, 3), new Vector3(0, 90, 0));
        Assert.Equal(new Vector3(1, 2, 3).ToString(), remote.transform.position.ToString());

        // The URI is handed on to the launcher, which writes it to the engine log.
        UnityPluginForWindowsPhone.UriLauncher.LaunchUri("http://example.com/page");
        Assert.Contains("Launcher: http://example.com/page", Engine.TakeLog());
    }
}

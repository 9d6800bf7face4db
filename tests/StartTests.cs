/*
 * Drives one scripted session end to end: waits for loading to clear, starts a run, checks that
 * the score climbs, collects a coin, crashes into an obstacle, then opens the store and leaves it
 * with Escape.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void TypedSessionRunsCollectsACoinCrashesAndVisitsTheStore()
    {
        Game game = new Game();
        Game.StraightRoads();
        game.Do("wait 1");
        Assert.Null(game.Text("LoadingText"));
        Assert.Equal("Play", game.Text("PlayButton"));

        game.Do("tap PlayButton", "wait 3");
        int first = int.Parse(game.Text("ScoreText"));
        game.Do("wait 3");
        Assert.True(int.Parse(game.Text("ScoreText")) > first);

        Game.StraightRoads().m_bAlwaysEnableCoins = true;
        game.Do("touch " + game.WaitFor("GoldCoin_"));
        Assert.Equal("1", game.Text("GoldCoinsText"));

        game.Do("touch " + game.WaitFor("ObstacleHead"), "wait 3");
        string score = game.Text("GameOverScore");
        Assert.Matches(@"^Score:   \d+$", score);
        // The best line must equal the score line with only the label swapped, so this session's
        // crash score is expected to be the best.
        Assert.Equal(score.Replace("Score", "Best"), game.Text("GameOverBest"));

        Assert.Contains("screen: Store", game.Do("tap StoreButton"));
        Assert.Equal("201", game.Text("CoinsLeft"));
        Assert.Equal("Magnet Power", game.Text("Tile1Title"));
        Assert.Contains("screen: GamePlay", game.Do("key escape"));
        game.Do("quit");
    }
}

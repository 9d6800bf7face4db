/*
 * Checks the running game through the in-process host in Game. Each fact builds a fresh Game,
 * drives it with wait, tap, touch and swipe commands, then checks reported text, log lines, the
 * prefs file and live scene objects. Private GameController lists are read by reflection. Most
 * facts call StraightRoads before Play so that a run goes on without steering. The expected road
 * types, counts and timings rely on the fixed random seed the Game constructor sets.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class GameplayTests
{
    /// <summary>
    /// Reads a named ArrayList field of the first GameController by reflection: m_roads by default,
    /// and m_roadsLeft or m_roadsRight for the branches of a T junction. If no such field exists,
    /// GetField returns null and the call throws.
    /// </summary>
    private static ArrayList Roads(string list = "m_roads")
    {
        return (ArrayList)Game.Field(Game.Get<GameController>(), list);
    }

    /// <summary>
    /// Picks the first active object carrying PlayerControl. First throws when there is none, so
    /// this is only called once the scene is loaded.
    /// </summary>
    private static GameObject Runner()
    {
        return Engine.SceneObjects().First(o => o.GetComponent<PlayerControl>() != null && o.activeSelf);
    }

    /// <summary>
    /// Reads the animator's RunningState integer. The facts below expect 4 mid-jump, 3 while
    /// sliding, 7 while flying and 1 once running plainly again.
    /// </summary>
    private static int State()
    {
        return Runner().GetComponent<Animator>().GetInteger("RunningState");
    }

    /// <summary>
    /// Launches the host as a separate process twice against the same folder. The first launch is a
    /// true first start, and the second shows that the free coins are not granted again.
    /// </summary>
    [Fact]
    public void FirstStartMovesTheGoldGivesFreeCoinsOnceAndSignsInOnce()
    {
        // A new empty folder, so no PlayerPrefs.txt exists yet.
        string dir = Directory.CreateTempSubdirectory("runbiked").FullName;
        // The trailing quit ends the process, so Start can read the whole output.
        string first = Game.Start(dir, "wait 1", "tap StoreButton", "key escape", "wait 1", "quit");
        Assert.Contains("log: Gold From Uni : 0 -- 0", first);
        Assert.Single(first.Split('\n'), l => l == "log: MPServices: signed in");
        Assert.Contains("CoinsLeft: 200", first);
        // After a second start the file still holds 200, not 400, so the grant happened only once.
        Game.Start(dir, "wait 1", "quit");
        Assert.Contains("GoldCoinsEarned\t200\n", File.ReadAllText(Path.Combine(dir, "PlayerPrefs.txt")));
    }

    [Fact]
    public void LoadingCountsUpFillsThePoolsAndLaysTheSequence()
    {
        // Only the constructor has run here, so loading has not advanced yet.
        Game game = new Game();
        GameController gc = Game.Get<GameController>();
        List<string> texts = new List<string>();
        for (int i = 0; i < 30; i++)
        {
            // Steps one frame at a time so that each label the loader shows in turn can be
            // recorded.
            game.Session.Wait(Host.Session.FrameTime);
            // Only changed labels are kept, so a label held over several frames appears once; 30
            // frames must be enough to reach 100 %.
            if (texts.LastOrDefault() != gc.m_loadingTM.text)
            {
                texts.Add(gc.m_loadingTM.text);
            }
        }
        Assert.Equal(new[] { 10, 40, 60, 70, 80, 90, 100 }.Select(p => "Loading.. " + p + " %"), texts);
        Assert.False(gc.m_loadingTM.gameObject.activeSelf);
        game.Do("wait 0.2");
        // With seed 7 the six laid roads have types 0, 0, 0, 1, 0, 0 when cast to int, and exactly
        // six road objects are active.
        Assert.Equal(new[] { 0, 0, 0, 1, 0, 0 }, Roads().Cast<GameObject>().Select(r => (int)r.GetComponent<RoadInfo>().m_type));
        Assert.Equal(6, Engine.SceneObjects().Count(o => o.GetComponent<RoadInfo>() != null && o.activeSelf));
        // m_roadsNotInGame is a list of lists, and the counts of its five inner lists are checked
        // here; m_powersNotInGame is checked the same way on the next line.
        Assert.Equal(new[] { 5, 1, 2, 2, 2 }, ((ArrayList)Game.Field(gc, "m_roadsNotInGame")).Cast<ArrayList>().Select(l => l.Count));
        Assert.Equal(new[] { 1, 1, 1, 1, 0 }, ((ArrayList)Game.Field(gc, "m_powersNotInGame")).Cast<ArrayList>().Select(l => l.Count));
        Assert.Equal("Play", game.Text("PlayButton"));
    }

    [Fact]
    public void CharacterButtonsCycleBothWaysAndTheChoiceIsKept()
    {
        Game game = new Game();
        // Next from the first runner selects Runner2 and hides Runner1; the next two taps show
        // that both buttons wrap around between the two runners.
        game.Do("wait 1", "tap NextCharButton");
        Assert.Equal("Runner2", Runner().name);
        Assert.False(Engine.SceneObjects().First(o => o.name == "Runner1").activeSelf);
        game.Do("tap NextCharButton");
        Assert.Equal("Runner1", Runner().name);
        game.Do("tap PrevCharButton");
        Assert.Equal("Runner2", Runner().name);
        // Prefs lines have the form key, tab, value, newline, and the choice is saved as index 1.
        Assert.Contains("PlayerType\t1\n", game.Prefs());

        // Reusing the folder makes the new session read the saved PlayerType, so Runner2 is shown
        // without any tap.
        game = new Game(game.Dir);
        Assert.Equal("Runner2", Runner().name);
        game.Play();
        Assert.True(int.Parse(game.Text("ScoreText")) > 0);
    }

    [Fact]
    public void ALongRunLaysRoadsAheadPutsPassedOnesBackAndChangesEnvironment()
    {
        Game game = new Game();
        GameController gc = Game.StraightRoads();
        // The environment changes after 10 tiles, so a 60 second run is sure to pass at least one
        // change.
        gc.m_changeEnvironmentAfterTiles = 10;
        game.Play();
        Assert.Equal("Hit", game.Text("HitButton"));
        int score = int.Parse(game.Text("ScoreText"));
        // After the left turn in the turn area the runner faces 270 degrees and moves toward -x.
        game.Do("touch TurnArea", "swipe left", "wait 60");
        Assert.True(int.Parse(game.Text("ScoreText")) > score + 900);
        // The road list stays at six or seven, and the count of active road objects matches it,
        // which shows passed roads are deactivated rather than left behind.
        Assert.InRange(Roads().Count, 6, 7);
        Assert.Equal(Roads().Count, Engine.SceneObjects().Count(o => o.GetComponent<RoadInfo>() != null && o.activeSelf));
        // Because the runner moves toward -x, a sixth road more than 40 units further along -x
        // lies ahead of it.
        Assert.True(((GameObject)Roads()[5]).transform.position.x < Runner().transform.position.x - 40);
        Assert.NotEqual(EnvType.kEnvType1, gc.m_envType);
        Assert.Contains(Engine.SceneObjects(), o => o.name.StartsWith("LampPost") && o.activeSelf);
        // Every active hurdle sits on an active road, so hurdles are put away along with their
        // road.
        Assert.All(Engine.SceneObjects().Where(o => o.GetComponent<HurdleInfo>() != null && o.activeSelf),
            h => Assert.True(h.GetComponent<HurdleInfo>().m_parentRoad.activeSelf));
    }

    [Fact]
    public void PowersComeSoonerWithThePowerSpawnUpgrade()
    {
        // Counts how often a power becomes active over 45 seconds (90 waits of 0.5 s). An object
        // is removed from seen while inactive, so a power placed again later counts again. For
        // example, a power active from step 3 to 6 and again from step 12 counts twice.
        int Placed(int level)
        {
            Game game = new Game();
            // The level is written into this session's prefs before the run starts.
            PreviewLabs.PlayerPrefs.SetInt("PowerSpawnLevel", level);
            Game.StraightRoads();
            game.Play();
            HashSet<GameObject> seen = new HashSet<GameObject>();
            int placed = 0;
            for (int i = 0; i < 90; i++)
            {
                game.Do("wait 0.5");
                foreach (GameObject power in Engine.SceneObjects().Where(o => o.GetComponent<PowerInfo>() != null))
                {
                    // Thanks to short-circuit evaluation, seen.Add runs only for active powers.
                    placed += power.activeSelf && seen.Add(power) ? 1 : 0;
                    if (!power.activeSelf)
                    {
                        seen.Remove(power);
                    }
                }
            }
            return placed;
        }
        // Level 0 places exactly two powers in the time, and level 5 places at least four.
        Assert.Equal(2, Placed(0));
        Assert.True(Placed(5) >= 4);
    }

    [Fact]
    public void TJunctionLaysBothBranchesAndKeepsTheChosenOne()
    {
        Game game = new Game();
        // The sequence is replaced before any wait, so the roads laid during loading follow it;
        // the test expects the 3 to make the third road the T junction.
        Game.Get<GameController>().m_env1Sequences = new[] { 0, 0, 3, 0, 0 };
        game.Do("wait 1.2");
        GameObject t = (GameObject)Roads()[2];
        GameObject left = (GameObject)Roads("m_roadsLeft")[0];
        GameObject right = (GameObject)Roads("m_roadsRight")[0];
        // The left branch lies at lower x than the T and the right branch at higher x.
        Assert.True(left.transform.position.x < t.transform.position.x && right.transform.position.x > t.transform.position.x);

        game.Do("tap PlayButton", "wait 1.5", "touch TShapeTurnArea", "swipe left");
        // eulerAngles reports a left turn as 270 rather than -90; the last argument is the number
        // of decimal places compared.
        Assert.Equal(270f, Runner().transform.eulerAngles.y, 1);
        // After the turn the left branch joins the main road list and the right branch is
        // deactivated.
        Assert.Contains(left, Roads().Cast<GameObject>());
        Assert.False(right.activeSelf);
    }

    [Fact]
    public void SwipesTurnOnlyInATurnAreaJumpAndSlide()
    {
        Game game = new Game();
        game.Play();
        // A swipe outside a turn area leaves the heading at 0.
        game.Do("swipe right", "wait 1", "touch TurnArea");
        Assert.Equal(0f, Runner().transform.eulerAngles.y, 1);
        game.Do("swipe left");
        Assert.Equal(270f, Runner().transform.eulerAngles.y, 1);
        // A second swipe in the same turn area does not turn the runner again.
        game.Do("swipe right");
        Assert.Equal(270f, Runner().transform.eulerAngles.y, 1);

        game.Do("swipe up", "wait 0.2");
        Assert.Equal(4, State());
        Assert.True(Runner().transform.position.y > 0.2f);
        Assert.Contains("PlayClipAtPoint: JumpStepped", game.Do("wait 1"));
        // The tuple checks that the runner is back in state 1 and exactly on the ground at once.
        Assert.Equal((1, 0f), (State(), Runner().transform.position.y));

        game.Do("swipe down");
        Assert.Equal(3, State());
        // Touching the head obstacle while sliding does not end the run; GameOverScore stays
        // absent and the runner returns to state 1.
        game.Do("touch ObstacleHead", "wait 1.2");
        Assert.Equal(1, State());
        Assert.Null(game.Text("GameOverScore"));
    }

    [Fact]
    public void HitButtonKicksAZombieThatIsKicking()
    {
        Game game = new Game();
        Game.StraightRoads();
        game.Play();
        // Waits until a kick trigger is on an active road; touching it starts the kick, which the
        // hit button then answers.
        game.WaitFor("ZombieKickEnabler");
        Assert.Contains("log: Zombie kicks", game.Do("touch ZombieKickEnabler"));
        Assert.Contains("log: Zombie is hit back", game.Do("tap HitButton"));
        // After being hit back, touching the zombie kills it instead of ending the run.
        Assert.Contains("log: Zombie is dead", game.Do("touch Zombie", "wait 3"));
        Assert.Null(game.Text("GameOverScore"));
    }

    [Fact]
    public void CoinsCountTheUpgradedValueOnceAndTheMagnetAttractsThem()
    {
        Game game = new Game();
        // At multiplier level 2 one coin adds 3, as the next check shows.
        PreviewLabs.PlayerPrefs.SetInt("CoinsMultiplierLevel", 2);
        GameController gc = Game.StraightRoads();
        gc.m_bAlwaysEnableCoins = true;
        gc.m_maxPowerAllowed = PowerType.kType1;
        game.Play();
        // WaitFor returns the coin's generated name, and that name is touched.
        game.Do("touch " + game.WaitFor("GoldCoin_"));
        Assert.Equal("3", game.Text("GoldCoinsText"));

        game.Do("touch " + game.WaitFor("MagnetPower"));
        PowerBar bar = Game.Get<PowerBar>();
        Assert.Equal("MagnetPower", bar.m_thumnail.renderer.material.mainTexture.name);
        GameObject coin = Game.Active("GoldCoin_");
        // One more touched coin plus a second of waiting brings the total from 3 to 6, so each
        // coin is counted once even while the magnet is active.
        game.Do("touch " + coin.name, "wait 1");
        Assert.Equal("6", game.Text("GoldCoinsText"));
        // After about a second the fill bar has shrunk only slightly, to between 0.9 and 1.
        Assert.True(bar.m_fill.transform.localScale.x < 1 && bar.m_fill.transform.localScale.x > 0.9f);
        game.Do("wait 20");
        Assert.False(bar.gameObject.activeSelf);
        // When the magnet has ended, the bar is hidden and the coin flag this test set has been
        // cleared.
        Assert.False(gc.m_bAlwaysEnableCoins);
    }

    [Fact]
    public void FlyingLastsItsUpgradedDurationAndObstaclesDoNotEndIt()
    {
        Game game = new Game();
        PreviewLabs.PlayerPrefs.SetInt("FlyingPowerLevel", 1);
        Game.StraightRoads();
        game.Play();
        // Flying ignores the obstacle touched during it. At level 1 the state is still 7 after 8.5
        // s and back to 1 by 9 s, so the flight ends between those two times.
        game.Do("touch " + game.WaitFor("FlyingPower", 120), "touch " + game.WaitFor("Obstacle"), "wait 8.5");
        Assert.Equal(7, State());
        Assert.True(Game.Get<PowerBar>().gameObject.activeSelf);
        game.Do("wait 0.5");
        Assert.Equal(1, State());
        Assert.Null(game.Text("GameOverScore"));
    }

    [Fact]
    public void ScoreDoublesAndFastRunPassesObstaclesForTheirDurations()
    {
        Game game = new Game();
        Game.StraightRoads();
        game.Play();
        game.Do("touch " + game.WaitFor("ScoreMultiplierPower", 120));
        int before = int.Parse(game.Text("ScoreText"));
        game.Do("wait 2");
        // With the multiplier on, two seconds add 60 to 80 points; eleven seconds after pickup,
        // the same span adds only 30 to 40.
        Assert.InRange(int.Parse(game.Text("ScoreText")) - before, 60, 80);
        game.Do("wait 9");
        before = int.Parse(game.Text("ScoreText"));
        game.Do("wait 2");
        Assert.InRange(int.Parse(game.Text("ScoreText")) - before, 30, 40);

        game.Do("touch " + game.WaitFor("FastInvisiblePower", 120), "touch " + game.WaitFor("Obstacle"), "wait 3");
        Assert.Null(game.Text("GameOverScore"));
        // After the fast run ends, the runner's default move vector has z equal to 20.
        Assert.Equal(20f, ((Vector3)Game.Field(Game.Get<PlayerControl>(), "m_moveDirectionDefault")).z);
    }

    [Fact]
    public void EveryCrashEndsTheRunAndSavesScoresAndCoins()
    {
        // Each hurdle gets a fresh game, so the prefs from one crash do not carry into the next.
        foreach (string hurdle in new[] { "ObstacleHead", "ObstacleLeg", "Barricade1", "Bicycle", "Zombie", "FallOverArea" })
        {
            Game game = new Game();
            GameController gc = Game.StraightRoads();
            gc.m_bAlwaysEnableCoins = true;
            game.Play();
            // The best score is set above any score this short run can reach, so the best line
            // must still show 1000.
            PreviewLabs.PlayerPrefs.SetInt("BestScore", 1000);
            game.Do("touch " + game.WaitFor("GoldCoin_"));
            if (hurdle == "FallOverArea")
            {
                // Switching the first environment to type 2 roads after the coin makes later roads
                // carry the fall-over area.
                gc.m_env1Roads = new[] { RoadType.kType2 };
            }
            string name = game.WaitFor(hurdle);
            // Touching the hurdle twice must still log ShowGameOver only once.
            Assert.Single(game.Do("touch " + name, "touch " + name, "wait 2.5").Split('\n'), l => l == "log: ShowGameOver()");
            int score = int.Parse(game.Text("ScoreText"));
            Assert.Equal("Score:   " + score, game.Text("GameOverScore"));
            Assert.Equal("Best:   1000", game.Text("GameOverBest"));
            // 201 is the 200 free coins plus the one coin collected.
            Assert.Contains("GoldCoinsEarned\t201\n", game.Prefs());
            Assert.Contains("CurrentScore\t" + score + "\n", game.Prefs());
            Assert.Contains("Score\t" + score + "\n", game.Prefs());
        }
    }

    [Fact]
    public void AHigherScoreBecomesTheBestScore()
    {
        Game game = new Game();
        game.Play();
        game.Do("touch " + game.WaitFor("Obstacle"), "wait 2.5");
        // For example, "Score:   412" becomes "Best:   412", which must match the best line when
        // this run set a new best.
        Assert.Equal(game.Text("GameOverScore").Replace("Score", "Best"), game.Text("GameOverBest"));
    }

    [Fact]
    public void PauseStopsTheRunnerUntilCloseOrBack()
    {
        Game game = new Game();
        // The platform is switched from the editor value the Game constructor sets.
        Application.platform = RuntimePlatform.WindowsPlayer;
        game.Play();
        game.Do("tap PauseButton");
        Assert.Equal("Paused", game.Text("PauseScreen(Clone)"));
        Vector3 position = Runner().transform.position;
        game.Do("wait 1");
        string score = game.Text("ScoreText");
        // The runner does not move during a second of pause.
        Assert.Equal(position, Runner().transform.position);
        game.Do("tap CloseButton", "wait 0.5");
        Assert.Null(game.Text("PauseScreen(Clone)"));
        Assert.NotEqual(score, game.Text("ScoreText"));

        game.Do("tap PauseButton", "key escape", "wait 0.5");
        Assert.Null(game.Text("PauseScreen(Clone)"));
        // Back closes the pause as well; the runner has moved more than 5 units along +z from
        // where it was paused, since no turn was made.
        Assert.True(Runner().transform.position.z > position.z + 5);
    }
}

/*
 * Store tests seed the saved coin balance and upgrade levels, open the store screen, and check
 * tile texts, purchases, tabs and coin-pack billing through the same scripted Game driver.
 * Balances are checked in both the main and the shadow label, and saved levels are checked in the
 * prefs dump.
 */
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class StoreTests
{
    /// <summary>
    /// Seeds the balance and marks free coins as already added before the store opens; when an
    /// upgrade key is given, its level is saved and the store details are rebuilt so the tiles read
    /// the new level.
    /// </summary>
    private static Game Store(int coins, string upgrade = null, int level = 0)
    {
        Game game = new Game();
        PlayerPrefs.SetInt("GoldCoinsEarned", coins);
        PlayerPrefs.SetBool("FreeCoinsAdded", true);
        if (upgrade != null)
        {
            PlayerPrefs.SetInt(upgrade, level);
            Purchases.Instance.RefreshStoreDetails();
        }
        Assert.Contains("screen: Store", game.Do("wait 1", "tap StoreButton"));
        return game;
    }

    [Fact]
    public void UpgradesComeFirstWithTheirLinesAndTheBalance()
    {
        Game game = Store(200);
        string[] titles = { "Magnet Power", "Flying Power", "Score Multiplier", "Coins Multiplier", "Power Spawn" };
        string[] subtitles = { "Increase duration by 25%", "Increase duration by 25%", "Increase Score Multiplier to 2", "Increase Coin value to 2", "Decrease Spawn time by 20%" };
        string[] costs = { "250", "250", "500", "500", "500" };
        // Tiles are numbered from 1 and the arrays from 0, so tile i+1 is compared with entry i.
        for (int i = 0; i < 5; i++)
        {
            Assert.Equal((titles[i], subtitles[i], costs[i], "Level 0"),
                (game.Text("Tile" + (i + 1) + "Title"), game.Text("Tile" + (i + 1) + "SubTitle"), game.Text("Tile" + (i + 1) + "Coins"), game.Text("Tile" + (i + 1) + "Level")));
        }
        Assert.Equal(("200", "200"), (game.Text("CoinsLeft"), game.Text("CoinsLeftShadow")));
        // Coin pack tiles are absent while the upgrades tab is shown.
        Assert.Null(game.Text("CoinPack1"));
    }

    [Fact]
    public void BuyingDebitsRaisesAndSavesTheLevelOrShowsNotEnoughCoins()
    {
        Game game = Store(600);
        game.Do("tap Tile4");
        // Tile 4 costs 500, so 600 - 500 leaves 100, and the next level asks 1000 and promises a
        // value of 3.
        Assert.Equal(("100", "100"), (game.Text("CoinsLeft"), game.Text("CoinsLeftShadow")));
        Assert.Equal(("Increase Coin value to 3", "1000", "Level 1"), (game.Text("Tile4SubTitle"), game.Text("Tile4Coins"), game.Text("Tile4Level")));
        Assert.Contains("CoinsMultiplierLevel\t1\n", game.Prefs());

        game.Do("tap Tile4");
        // The second tap needs 1000 against 100, so only the dialog appears and neither the
        // balance nor the level changes.
        Assert.Equal("Not enough coins", game.Text("NotEnoughCoinsScreen(Clone)"));
        Assert.Equal(("100", "Level 1"), (game.Text("CoinsLeft"), game.Text("Tile4Level")));
        game.Do("tap CloseButton", "wait 0.2");
        Assert.Null(game.Text("NotEnoughCoinsScreen(Clone)"));

        Assert.Contains("screen: GamePlay", game.Do("key escape"));
        Game.StraightRoads().m_bAlwaysEnableCoins = true;
        game.Play();
        game.Do("touch " + game.WaitFor("GoldCoin_"));
        // With the coin multiplier at level 1, one collected coin is counted as 2.
        Assert.Equal("2", game.Text("GoldCoinsText"));
    }

    [Fact]
    public void AFullUpgradeCostsNothingAndATapChangesNothing()
    {
        Game game = Store(300, "MagnetPowerLevel", 5);
        // At level 5 the tile reads as fully upgraded at cost 0, and the tap below must neither
        // debit nor open the not-enough-coins dialog.
        Assert.Equal(("Fully Upgraded", "0", "Level 5"), (game.Text("Tile1SubTitle"), game.Text("Tile1Coins"), game.Text("Tile1Level")));
        game.Do("tap Tile1");
        Assert.Equal(("300", "Level 5"), (game.Text("CoinsLeft"), game.Text("Tile1Level")));
        Assert.Null(game.Text("NotEnoughCoinsScreen(Clone)"));
    }

    [Fact]
    public void TabsSwitchBetweenCoinPacksAndUpgrades()
    {
        Game game = Store(200);
        game.Do("tap TabCoinsPurchase");
        Assert.Equal(Enumerable.Range(1, 5).Select(i => "Coin Pack " + i), Enumerable.Range(1, 5).Select(i => game.Text("CoinPack" + i)));
        Assert.Null(game.Text("Tile1Title"));
        // The tapped tab and the other tab must report different button states, 1 and 2.
        Assert.Equal((1, 2), (Game.Active("TabCoinsPurchase").GetComponent<ButtonState>().m_state, Game.Active("TabUpgrades").GetComponent<ButtonState>().m_state));
        game.Do("tap TabUpgrades");
        Assert.Null(game.Text("CoinPack1"));
        Assert.Equal("Magnet Power", game.Text("Tile1Title"));
    }

    [Fact]
    public void ACoinPackWaitsForTheUnpaidAnswerIgnoringTaps()
    {
        Game game = Store(200);
        Assert.Contains("log: Unibiller: purchase of coinpack2 started", game.Do("tap TabCoinsPurchase", "tap CoinPack2"));
        Assert.Equal("Please wait...", game.Text("WaitingDialog(Clone)"));
        // While the purchase waits, Back and Escape must not leave the store.
        Assert.Contains("screen: Store", game.Do("tap BackButton", "key escape"));
        game.Do("wait 1");
        Assert.Null(game.Text("WaitingDialog(Clone)"));
        // After the wait the unanswered purchase closes its dialog with no credit.
        Assert.Equal("200", game.Text("CoinsLeft"));
        Assert.Contains("screen: GamePlay", game.Do("tap BackButton"));
    }

    [Fact]
    public void ACompletedPurchaseShowsTheWallet()
    {
        Game game = Store(200);
        game.Do("tap TabCoinsPurchase", "tap CoinPack5");
        SSCurrency.Instance.Credit(5000);
        Unibiller.CompletePendingPurchase();
        game.Do("wait 0.1");
        // The test credits 5000 itself, so 200 + 5000 gives 5200 once the pending purchase
        // completes.
        Assert.Equal(("5200", "5200"), (game.Text("CoinsLeft"), game.Text("CoinsLeftShadow")));
        Assert.Null(game.Text("WaitingDialog(Clone)"));
    }

    [Fact]
    public void CoinsEarnedInARunAreInTheStoreAfterARestart()
    {
        Game game = new Game();
        Game.StraightRoads().m_bAlwaysEnableCoins = true;
        game.Play();
        game.Do("touch " + game.WaitFor("GoldCoin_"), "touch " + game.WaitFor("Obstacle"), "wait 2.5");
        // A second session started on the same prefs directory reads the balance back, so 201
        // shows the run's coin survived the restart.
        Assert.Contains("CoinsLeft: 201", Game.Start(game.Dir, "wait 1", "tap StoreButton", "quit"));
    }
}

/*
 * Checks the wallet and upgrade purchase rules directly, without a running game, with each test on
 * its own empty prefs directory.
 */
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class WalletAndUpgradeRulesTests
{
    private static string FreshPrefs()
    {
        // Pointing PREFS_DIR at a new temporary directory gives each test empty prefs, so balances
        // and levels from other tests cannot leak in.
        string dir = Directory.CreateTempSubdirectory("runbiked").FullName;
        Environment.SetEnvironmentVariable("PREFS_DIR", dir);
        return dir;
    }

    [Fact]
    public void WalletCreditsDebitsNeverBelowZeroAndKeepsTheBalanceInTheFile()
    {
        string dir = FreshPrefs();
        SSCurrency.Instance.Credit(200);
        SSCurrency.Instance.Debit(50);
        Assert.Equal(150, SSCurrency.Instance.Balance());
        SSCurrency.Instance.Debit(1000);
        // Debiting 1000 from 150 floors the balance at 0 rather than going negative.
        Assert.Equal(0, SSCurrency.Instance.Balance());
        SSCurrency.Instance.Credit(30);

        string copy = Directory.CreateTempSubdirectory("runbiked").FullName;
        File.Copy(Path.Combine(dir, "PlayerPrefs.txt"), Path.Combine(copy, "PlayerPrefs.txt"));
        Environment.SetEnvironmentVariable("PREFS_DIR", copy);
        // Only the file is copied to a new directory, so reading 30 there shows that the balance
        // of 0 + 30 was written to disk.
        Assert.Equal(30, SSCurrency.Instance.Balance());
    }

    [Fact]
    public void UpgradeCostAndSubtitleFollowTheSavedLevel()
    {
        FreshPrefs();
        Purchase magnet = Purchases.Instance.GetFillMagnetPowerPurchase(0);
        Assert.Equal(("Magnet Power", "Increase duration by 25%", 250, 0), (magnet.m_title, magnet.m_subTitle, magnet.m_coinsRequired, magnet.m_currentLevel));

        PlayerPrefs.SetInt("ScoreMultiplierLevel", 3);
        Purchase score = Purchases.Instance.GetFillScoreMultiplierPurchase(2);
        // With the level saved as 3, the subtitle offers multiplier 5 at cost 100000, and the
        // index argument is kept.
        Assert.Equal(("Increase Score Multiplier to 5", 100000, 2), (score.m_subTitle, score.m_coinsRequired, score.m_index));

        PlayerPrefs.SetInt("PowerSpawnLevel", 5);
        Purchase spawn = Purchases.Instance.GetFillPowerSpawnPurchase(4);
        Assert.Equal(("Fully Upgraded", 0), (spawn.m_subTitle, spawn.m_coinsRequired));

        Purchases.Instance.RefreshStoreDetails();
        Assert.Equal(new[] { "Magnet Power", "Flying Power", "Score Multiplier", "Coins Multiplier", "Power Spawn" },
            Purchases.Instance.m_list.Cast<Purchase>().Select(p => p.m_title));
    }
}

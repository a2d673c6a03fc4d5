// The rules, branches and error paths that the jobs rest on, related cases grouped.
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Checks the game's rules, branches and error paths by driving it through Play: each test seeds
/// saved progress, walks from the map into a stage with timed commands, then checks the printed
/// screen, the engine log, sounds or the game's statics. Disposing each Play fails the test if any
/// logged line starts with "Exception" and deletes the temporary prefs file. Statics a test changes
/// outside the game, such as network reachability or the test store's paying flag, are restored in
/// finally blocks so the next test, run one at a time, starts from the defaults.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Four forward moves; Step waits half a second after each, and this route clears the stage a
    /// fresh save starts on.
    /// </summary>
    const string Route1 = "ForwardButton ForwardButton ForwardButton ForwardButton";

    [Fact]
    public void LockedBlocksCantBePicked()
    {
        // With MaxRoundIndex 3 the tap on Block_4 must change nothing: the speech still names
        // stage 1 and no index is saved.
        using var play = new Play(("MaxRoundIndex", 3));
        play.ToMap().Do("tap Block_4", "wait 2");
        Assert.Contains("Speech: STAGE 1", play.Show());
        Assert.Equal(0, MainSceneManager.Instance.savedIndex);
    }

    [Fact]
    public void HelpNeedsEnoughKeysAndSpendsNothingWithout()
    {
        // Four keys are enough for ChanceButton to be enabled once the purchase panel opens.
        using var play = new Play(("GoldKey", 4));
        play.ToMap().ToStage().Do("press InappButton");
        Assert.True(play.Get<Button>("ChanceButton").enabled);
        // Host answers with this text when no pressable button of that name is on screen.
        Assert.Equal("nothing to press called SkipButton", play.Do("press SkipButton"));
        play.Do("wait 1");
        Assert.Contains("keys: 4", play.Show());
        // Zeroing the static directly, then waiting a tenth of a second, lets the panel refresh so
        // ChanceButton is no longer pressable and no help is recorded for stage 0.
        GameManager.GoldKey = 0;
        play.Do("wait 0.1");
        Assert.Equal("nothing to press called ChanceButton", play.Do("press ChanceButton"));
        Assert.False(GameManager.Instance.ChanceStage[0]);
    }

    [Fact]
    public void EveryEighthClearShowsAnInterstitialAndTheTwelfthAsksForARating()
    {
        using var play = new Play();
        play.ToMap().ToStage();
        for (int clear = 1; clear <= 12; clear++)
        {
            play.Step(Route1).Do("wait 1");
            // The count is cumulative over the whole run: zero through the seventh clear, exactly
            // one from the eighth on, so the twelfth clear shows no second interstitial.
            Assert.Equal(clear >= 8 ? 1 : 0, Engine.Lines.Count(l => l.StartsWith("ads: interstitial shown")));
            Assert.Equal(clear == 12, Engine.Find("RateButton").activeSelf);
            // Replay repeats the stage; only on the twelfth clear is RateButton pressed, which
            // must store Rated and open the store page.
            play.Do(clear == 12 ? "press RateButton" : "press ReplayButton", "wait 1");
        }
        Assert.True(ObscuredPrefs.GetBool("Rated"));
        Assert.True(play.Logged("open URL: https://play.google.com/store/apps/details?id=com.example.stagegame"));
    }

    [Fact]
    public void TheLastStageShowsTheAllClearPanelAndTheStageCountStaysAtAHundred()
    {
        // The saved maximum of 100 with current index 99 puts the map and the next stage at the
        // end of the game.
        using var play = new Play(("MaxRoundIndex", 100), ("currentRoundIndex", 99));
        play.ToMap().Do("wait 1");
        // After the extra second on the map the image is fully opaque.
        Assert.Equal(1, MainSceneManager.Instance.seeyousoonImage.color.a);
        Assert.Contains("bridges: 5", play.Show());
        // The one-second waits give the turn right and back time to finish before the final two
        // forward moves.
        play.ToStage().Step("ForwardButton ForwardButton RightButton LeftButton", 1).Step("ForwardButton ForwardButton").Do("wait 1");
        // Both clear panels show together, with no texts and only MainButton offered.
        Assert.Contains("panels: ClearPanel, AllClearPanel\ntexts: \nbuttons: MainButton\n", play.Show());
        Assert.Equal(100, (int)GameManager.MaxRoundIndex);
        Assert.Equal(99, (int)GameManager.currentRoundIndex);
    }

    [Fact]
    public void FallsAndBulletsKillAndTenDeathsBringTheHelpHint()
    {
        using (var play = new Play(("MaxRoundIndex", 3), ("currentRoundIndex", 2)))
        {
            // Polls in 0.02 s steps, at most 300 of them, until the player dies, so a bullet hit
            // is given up to six seconds.
            play.ToMap().ToStage().Step("ForwardButton ForwardButton", 0.3f);
            for (int i = 0; i < 300 && GameManager.isAlive; i++) play.Do("wait 0.02");
            Assert.NotNull(Engine.Find("BulletShotParticle"));
            Assert.Contains(SoundManager.Instance.audioSource.played, p => p.clip.name.StartsWith("Player_Hit_Dead"));
        }
        // A fresh game: each BackButton press falls off the stage and adds one death, and NeedHelp
        // is checked before each press so it may appear only after the tenth.
        using (var play = new Play())
        {
            play.ToMap().ToStage();
            for (int death = 1; death <= 10; death++)
            {
                Assert.DoesNotContain("NeedHelp", play.Show());
                play.Step("BackButton", 1.5f);
                Assert.Equal(death, PlayerController.Instance.deadCount);
            }
            Assert.Contains(SoundManager.Instance.audioSource.played, p => p.clip.name.StartsWith("Player_Fall_Dead"));
            Assert.Contains("panels: InGamePanel, NeedHelp\n", play.Show());
        }
    }

    [Fact]
    public void DoorsWallsIceAndAChainedPressMoveThePlayerAsTheRulesSay()
    {
        using (var play = new Play())
        {
            // The second press comes 0.05 s into the first move; the position check fixes where
            // the chained press leaves the player.
            play.ToMap().ToStage().Do("press ForwardButton", "wait 0.05", "press ForwardButton", "wait 1");
            Assert.Equal(new Vector3(1, 0, 2), PlayerController.Instance.transform.position);
        }
        using (var play = new Play(("MaxRoundIndex", 5), ("currentRoundIndex", 4)))
        {
            // On this stage three forward presses still end at z 2; after turning right and back,
            // one more forward reaches z 3.
            var player = play.ToMap().ToStage().Step("ForwardButton ForwardButton ForwardButton").Do("wait 0.5");
            Assert.Equal(new Vector3(1, 0, 2), PlayerController.Instance.transform.position);
            play.Step("RightButton LeftButton", 1).Step("ForwardButton");
            Assert.Equal(new Vector3(1, 0, 3), PlayerController.Instance.transform.position);
        }
        using (var play = new Play(("MaxRoundIndex", 5), ("currentRoundIndex", 1)))
        {
            // Two presses carry the player to z 4 on this stage.
            play.ToMap().ToStage().Step("ForwardButton ForwardButton", 1);
            Assert.Equal(new Vector3(1, 0, 4), PlayerController.Instance.transform.position);
        }
    }

    [Fact]
    public void DispensersShootAndObstaclesMove()
    {
        using (var play = new Play(("MaxRoundIndex", 5), ("currentRoundIndex", 2)))
        {
            play.ToMap().ToStage();
            Bullet bullet = null;
            // The loop's increment does the waiting: up to 30 polls a tenth of a second apart for
            // an active Bullet.
            for (int i = 0; i < 30 && bullet == null; i++, play.Do("wait 0.1")) bullet = Engine.All<Bullet>().FirstOrDefault(b => b.gameObject.activeInHierarchy && b.name == "Bullet");
            float x = bullet.transform.position.x;
            play.Do("wait 0.2");
            // The bullet must travel along positive x.
            Assert.True(bullet.transform.position.x > x);
            play.Do("wait 1.5");
            Assert.False(bullet.gameObject.activeSelf); // the wall put it back in the pool
            // Back in the pool it hangs under the pool manager's object.
            Assert.Equal("EZ_PoolManager", bullet.transform.parent.name);
        }
        using (var play = new Play(("MaxRoundIndex", 5), ("currentRoundIndex", 3)))
        {
            play.ToMap().ToStage();
            var wings = Engine.Find("Wings").transform;
            var ping = Engine.Find("PingPong").transform;
            var turn = wings.rotation;
            var place = ping.localPosition;
            // 1.2 s is enough for both the rotation and the local position to change.
            play.Do("wait 1.2");
            Assert.NotEqual(turn, wings.rotation);
            Assert.NotEqual(place, ping.localPosition);
        }
    }

    [Fact]
    public void CrossPromotionWaitsForItsLaunchesAndTheNetwork()
    {
        using (var play = new Play(("ShowAfterRetension", 2)))
        {
            play.ToMap();
            // Each launch lowers the saved counter by one, from 2 to 1, and the promo panel stays
            // hidden while it is above zero.
            Assert.Equal(1, ObscuredPrefs.GetInt("ShowAfterRetension"));
            Assert.False(Engine.Find("PromoPanel").activeSelf);
        }
        // Reachability is a shared static, so the finally block puts it back for later tests.
        Application.internetReachability = NetworkReachability.NotReachable;
        try
        {
            using var play = new Play(("ShowAfterRetension", 0));
            play.ToMap();
            Assert.Equal(0, ObscuredPrefs.GetInt("ShowAfterRetension"));
            // With no network no download is tried, so no WWW error is logged and the counter
            // stays 0.
            Assert.False(play.Logged("WWW Error"));
        }
        finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
    }

    [Fact]
    public void PurchasesInTheGameSceneAnswerTheGamePanels()
    {
        using var play = new Play();
        play.ToMap().ToStage().Do("press InappButton", "press NextPageButton", "press Buy25Button");
        // The test store declines by default, and the loading panel must close again after the
        // refusal.
        Assert.True(play.Logged("iap: purchase of key.25 declined"));
        Assert.False(Engine.Find("LoadingPurchasePanel").activeSelf);
        UnityPurchasing.TestStorePays = true;
        try
        {
            play.Do("press Buy5Button", "press RemoveADSButton", "wait 0.1");
        }
        finally { UnityPurchasing.TestStorePays = false; }
        // The five-key purchase succeeded and ad removal moved the pause button and disabled its
        // own button.
        Assert.Contains("keys: 8", play.Show());
        Assert.Equal(new Vector3(55, -60, 0), ((RectTransform)UIManager.Instance.Button_Pause).anchoredPosition3D);
        Assert.False(UIManager.Instance.RemoveADSButton.enabled);
    }

    [Fact]
    public void AchievementsFollowTheirBands()
    {
        using var play = new Play();
        play.ToMap();
        var social = SocialPlatformManager.Instance;
        foreach (var (max, id) in new[] { (9, null), (10, "CLEAR_STAGE_10"), (30, "CLEAR_STAGE_30"), (50, "CLEAR_STAGE_50"), (80, "CLEAR_STAGE_80"), (100, "CLEAR_STAGE_ALL") })
        {
            // Cleared each round so only the reports of this one call are compared.
            PlayGamesPlatform.Achievements.Clear();
            GameManager.MaxRoundIndex = max;
            social.CheckClearStageAchivement();
            // Within each band the call reports exactly one achievement, and at 9 it reports none.
            Assert.Equal(id == null ? new string[0] : new[] { "YOUR_ACHIEVEMENT_ID_" + id }, PlayGamesPlatform.Achievements.Keys);
        }
        foreach (var (owned, id) in new[] { (1, null), (2, "FIRST_CHARACTER"), (5, "5TH_CHARACTER"), (10, "10TH_CHARACTER"), (20, "20TH_CHARACTER"), (30, "ALL_CHARACTER") })
        {
            PlayGamesPlatform.Achievements.Clear();
            // Marks the first owned entries of the 30 characters as owned and the rest as not.
            for (int i = 0; i < 30; i++) GameManager.CharacterArray[i] = i < owned;
            social.CheckCharacterAchivement();
            Assert.Equal(id == null ? new string[0] : new[] { "YOUR_ACHIEVEMENT_ID_" + id }, PlayGamesPlatform.Achievements.Keys);
        }
    }
}

// One short test a job (../shared/JOBS.md), driven as a player drives the example: press, tap, drag, escape, wait.
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class JobTests
{
    [Fact]
    public void StartUpTypesLoadingLoadsProgressShowsTheBannerAndOpensTheMap()
    {
        // Seven saved keys, so the map later shows "keys: 7".
        using var play = new Play(("GoldKey", 7));
        // A wait that isn't a number is answered with its usage line.
        Assert.Equal("wait needs a number: wait SECONDS", play.Do("wait soon"));
        play.Do("wait 2");
        // Two seconds in, the loading text starts with NOW.
        Assert.StartsWith("NOW", play.Get<Text>("LoadingText").text);
        // At 3.1 s the banner is up and the fade image sits between clear and opaque, so the fade
        // is still running.
        play.Do("wait 1.1");
        Assert.True(play.Logged("ads: banner shown"));
        Assert.InRange(play.Get<Image>("FadeImage").color.a, 0.01f, 0.99f);
        // At 6.1 s the map holds the saved keys; the other values are the defaults of a fresh
        // save.
        play.Do("wait 3");
        Assert.Contains("scene: Main   keys: 7   stage: 1   max: 1   character: 1", play.Show());
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        using var play = new Play();
        // Four forwards clear stage 1, and NextButton opens stage 2.
        play.ToMap().ToStage().Step("ForwardButton ForwardButton ForwardButton ForwardButton").Do("wait 1", "press NextButton", "wait 4");
        // A chance bought in stage 2 costs one key (3 to 2) and sets ChanceStage[1].
        play.Do("press InappButton", "press ChanceButton", "wait 1");
        // These are set in memory only, so they hold after Restart only if the game saves them
        // before quitting.
        GameManager.CharacterArray[4] = true;
        GameManager.removeADS = true;
        play.Do("escape", "press QuitYesButton");
        Assert.True(Engine.QuitRequested);
        play.Restart().ToMap();
        Assert.Contains("keys: 2   stage: 2   max: 2   character: 1", play.Show());
        Assert.True(GameManager.Instance.ChanceStage[1] && GameManager.CharacterArray[4] && GameManager.removeADS);
        Assert.False(play.Logged("ads: banner shown"));
    }

    [Fact]
    public void TheMapShowsProgress()
    {
        // currentRoundIndex is 0-based, so 21 is stage 22; max 25 unlocks stages 1 to 25.
        using var play = new Play(("MaxRoundIndex", 25), ("currentRoundIndex", 21), ("CharacterIndex", 2), ("CharacterArray_1", 1), ("CharacterArray_2", 1));
        play.ToMap().Do("wait 4");
        var main = MainSceneManager.Instance;
        // The map has 100 blocks, and block i holds stage i + 1.
        Assert.Equal(100, main.blocksArray.Length);
        Assert.Equal("22", main.blocksArray[21].transform.FindChild("StageMesh").GetComponent<TextMesh>().text);
        // Takes a 1-based stage number.
        bool Shown(int stage, string child) => main.blocksArray[stage - 1].transform.FindChild(child).gameObject.activeSelf;
        Assert.False(Shown(25, "LockImage"));
        Assert.True(Shown(26, "LockImage"));
        // Stage 6 gives character 1, which is owned here, so its crown is hidden.
        Assert.False(Shown(6, "CrownObj"));
        Assert.True(Shown(12, "CrownObj"));
        string show = play.Show();
        Assert.Contains("Speech: STAGE 22", show);
        Assert.Contains("bridges: 1", show);
        // CharacterIndex 2 puts Body_2 on the map player.
        Assert.NotNull(main.playerObject.FindChild("Body_2"));
        Assert.Equal(main.BACKGROUND_topColor[1].g, main.currentSkyBoxMaterial.GetColor("_TopColor").g, 2);
        // The see-you-soon image stays hidden below the last stage; at max 100 its alpha is 1.
        Assert.Equal(0, main.seeyousoonImage.color.a);
    }

    [Fact]
    public void TappingAClearedBlockMovesThePlayerThere()
    {
        using var play = new Play(("MaxRoundIndex", 3));
        // Block_2 is stage 2, open because max is 3.
        play.ToMap().Do("tap Block_2", "wait 2");
        var main = MainSceneManager.Instance;
        Assert.Contains("Speech: STAGE 2", play.Show());
        Assert.Equal(2.5f, main.playerObject.position.z);
        // The camera trails the player by 12 on z: 2.5 - 12 = -9.5.
        Assert.Equal(2.5f - 12, main.mainCam.transform.position.z, 2);
    }

    [Fact]
    public void DraggingScrollsTheMapWithinReach()
    {
        using var play = new Play(("MaxRoundIndex", 30));
        play.ToMap();
        var cam = MainSceneManager.Instance.mainCam.transform;
        float start = cam.position.z;
        play.Do("drag -400");
        Assert.True(cam.position.z > start + 10);
        // A huge drag is held to a band set by max 30.
        play.Do("drag -9000", "wait 3");
        Assert.InRange(cam.position.z, 60, 67.5f);
        Assert.Equal("drag needs a number: drag DY", play.Do("drag"));
    }

    [Fact]
    public void StartButtonOpensThePickedStage()
    {
        using var play = new Play(("MaxRoundIndex", 3));
        play.ToMap().Do("tap Block_2", "wait 2");
        play.ToStage();
        Assert.Contains("scene: Game", play.Show());
        // StageBlocks is 0-based, so stage 2 is [1].
        Assert.Same(StageManager.Instance.StageBlocks[1], StageManager.Instance.CurrentSpawnedStage);
        Assert.Contains("StageText: STAGE 2", play.Show());
    }

    [Fact]
    public void TheShopChangesToAnOwnedCharacterOnly()
    {
        // Only character 3 is owned beyond the default.
        using var play = new Play(("CharacterArray_3", 1));
        play.ToMap().Do("press ShopButton", "wait 3");
        var shop = MainShopMaster.Instance;
        Assert.Contains("CharacterPanel", play.Show());
        Assert.Equal(shop.ReturnY(0), shop.panelGrid.anchoredPosition3D.y);
        Material Look(int i) => shop.ShopChrList[i].transform.FindChild("character_" + i).FindChild("Mesh").GetComponent<SkinnedMeshRenderer>().material;
        // Unowned characters are drawn with blackMat; the owned one is not.
        Assert.Same(shop.blackMat, Look(5));
        Assert.NotSame(shop.blackMat, Look(3));
        // ShopCharacter_6 is character 5, not owned, so the selection stays 0.
        play.Do("tap ShopCharacter_6", "wait 1");
        Assert.Equal(0, shop.currentSavedChrIndex);
        // ShopCharacter_4 is CharacterIndex 3, the owned one.
        play.Do("tap ShopCharacter_4", "wait 1", "press PlayGameButton", "wait 2");
        Assert.Equal(3, (int)GameManager.CharacterIndex);
        Assert.NotNull(MainSceneManager.Instance.playerObject.FindChild("Body_3"));
        play.Do("escape", "press QuitYesButton");
        play.Restart().ToMap();
        // Show prints CharacterIndex + 1, so index 3 reads "character: 4".
        Assert.Contains("character: 4", play.Show());
    }

    [Fact]
    public void PurchasesGrantNothingUnpaidAndKeysOrNoAdsWhenPaid()
    {
        using var play = new Play();
        // Without a paying store the purchase is declined, the loading panel closes and the three
        // starting keys stay.
        play.ToMap().Do("press KeyButton", "press Buy5Button", "wait 1");
        Assert.True(play.Logged("iap: purchase of key.5 declined"));
        Assert.False(Engine.Find("LoadingPurchasePanel").activeSelf);
        Assert.Contains("keys: 3", play.Show());
        // A static flag, reset in finally so later tests are declined again.
        UnityPurchasing.TestStorePays = true;
        try
        {
            play.Do("press Buy11Button", "press RemoveADSButton", "wait 1");
        }
        finally { UnityPurchasing.TestStorePays = false; }
        // 3 + 11 = 14 keys.
        Assert.Contains("keys: 14", play.Show());
        Assert.True(GameManager.removeADS && play.Logged("ads: banner hidden"));
        Assert.Equal(new Vector3(-55, -55, -500), ((RectTransform)MainSceneUIManager.Instance.Button_Key).anchoredPosition3D);
        IapManager.Instance.RestorePurchases();
        // Restore is logged as not supported on Android.
        Assert.True(play.Logged("Not supported on this platform. Current = Android"));
    }

    [Fact]
    public void AVideoGivesAKeyThenTwoMinutesOfCooldown()
    {
        using var play = new Play();
        play.ToMap().Do("press KeyButton", "press FreeKeyButton", "wait 1");
        Assert.Contains("keys: 4", play.Show());
        // The key is written to ObscuredPrefs at once, not only on quit.
        Assert.Equal(4, ObscuredPrefs.GetInt("GoldKey"));
        var ui = MainSceneUIManager.Instance;
        // The cooldown is 120 s; one second in it reads 01:59.
        Assert.Equal("01:59", ui.CallBackText.text);
        Assert.False(ui.CallBackButton.enabled);
        play.Do("wait 120");
        Assert.Equal("FREE", ui.CallBackText.text);
        Assert.True(ui.CallBackButton.enabled);
    }

    [Fact]
    public void ClearsReportTheLeaderboardAndAchievements()
    {
        // Stage 10 with character 1 owned: a clear makes max 11 and reaches the stage-10 and
        // first-character bands.
        using var play = new Play(("MaxRoundIndex", 10), ("currentRoundIndex", 9), ("CharacterArray_1", 1));
        play.ToMap();
        // Sign-in happens on the way to the map.
        Assert.True(play.Logged("signed in"));
        play.Do("press LeaderboardButton", "press AchievementButton");
        Assert.True(play.Logged("leaderboard") && play.Logged("achievements"));
        // The side steps need a full second each.
        play.ToStage().Step("ForwardButton ForwardButton RightButton LeftButton", 1).Step("ForwardButton ForwardButton").Do("wait 1");
        Assert.True(play.Logged("play games: score 11 on YOUR_LEADERBOARD_ID"));
        Assert.True(play.Logged("play games: achievement YOUR_ACHIEVEMENT_ID_CLEAR_STAGE_10 100%"));
        Assert.True(play.Logged("play games: achievement YOUR_ACHIEVEMENT_ID_FIRST_CHARACTER 100%"));
    }

    [Fact]
    public void TheMainScreenOffersFacebookOrRating()
    {
        using var play = new Play();
        play.ToMap().Do("wait 1");
        // Only one of the two buttons is shown, and which one is not fixed, so the test follows
        // it.
        bool fb = Engine.Find("FBButton").activeSelf;
        Assert.NotEqual(fb, Engine.Find("RateButton").activeSelf);
        play.Do(fb ? "press FBButton" : "press RateButton");
        Assert.True(play.Logged(fb ? "open URL: https://www.facebook.com/" : "open URL: https://play.google.com/store/apps/details?id=com.example.game"));
    }

    [Fact]
    public void TheBackKeyOpensTheQuitPanel()
    {
        using var play = new Play();
        play.ToMap().Do("escape");
        Assert.Contains("QuitPanel", play.Show());
        play.Do("press QuitNoButton");
        Assert.DoesNotContain("QuitPanel", play.Show());
        play.ToStage().Do("press PauseButton", "wait 1", "escape");
        // During pause, escape shows the quit panel over the in-game panel.
        Assert.Contains("panels: InGamePanel, QuitPanel", play.Show());
        play.Do("press QuitNoButton");
        Assert.Contains("ForwardButton", play.Show());
        // Saying no brings time back to normal speed.
        Assert.Equal(1, Time.timeScale);
        play.Do("escape", "press QuitYesButton");
        Assert.True(Engine.QuitRequested && play.Logged("QuitThisGame"));
    }

    [Fact]
    public void CrossPromotionShowsTheServersGame()
    {
        using var server = CrossPromoServer.Server.Start();
        // Points the game at the local server; the default is put back in finally.
        Scenes.PromoUrl = server.GetUrl;
        try
        {
            // A counter of 0 makes the promo due on this launch.
            using var play = new Play(("ShowAfterRetension", 0));
            play.ToMap();
            // The download runs on real time, so each round sleeps 10 ms as well as advancing game
            // time, for up to 300 rounds.
            for (int i = 0; i < 300 && !Engine.Find("PromoPanel").activeSelf; i++) { System.Threading.Thread.Sleep(10); play.Do("wait 0.1"); }
            // The width comes from the texture the server sends.
            Assert.Equal(4, ((Texture2D)play.Get<RawImage>("PromoImage").texture).width);
            play.Do("press PromoButton", "press PromoCloseButton");
            Assert.True(play.Logged("open URL: https://play.google.com/store/apps/details?id=com.example.othergame"));
            Assert.False(Engine.Find("PromoPanel").activeSelf);
        }
        finally { Scenes.PromoUrl = "http://127.0.0.1:8642/get_url"; }
    }

    [Fact]
    public void PlayAStage()
    {
        using var play = new Play();
        play.ToMap().Do("press StartButton", "wait 2");
        var stages = StageManager.Instance;
        // Two seconds in, the stage is still sliding in; by four it rests at x 0.
        Assert.InRange(stages.CurrentSpawnedStage.transform.position.x, 0.01f, 9.9f);
        play.Do("wait 2");
        Assert.Equal(0, stages.CurrentSpawnedStage.transform.position.x);
        Assert.Equal(6, stages.mainCam.orthographicSize);
        Assert.Equal(stages.CurrentSpawnedStage.CameraPos, stages.mainCam.transform.position);
        Assert.True(stages.TutoObject.GetComponent<SpriteRenderer>().color.a > 0);
        int pumped = 0;
        // 120 samples, 0.02 s apart, span 2.4 s; the collider pumps on and off, so it is neither
        // always on nor always off.
        for (int i = 0; i < 120; i++, play.Do("wait 0.02")) pumped += stages.CurrentSpawnedStage.CurrentSpawnedBlockArray[0].CheckPlayerCollider.enabled ? 1 : 0;
        Assert.InRange(pumped, 10, 110);
        Assert.Contains("  .@.", play.Show());
        play.Step("ForwardButton ForwardButton ForwardButton ForwardButton").Do("wait 1");
        Assert.Contains("panels: ClearPanel", play.Show());
    }

    [Fact]
    public void ABombKillsThePlayerWhoComesBackAtTheStart()
    {
        using var play = new Play();
        // A wait of 0 chains the two presses.
        play.ToMap().ToStage().Step("ForwardButton RightButton", 0);
        // Waits up to 300 × 0.02 = 6 s for the death.
        for (int i = 0; i < 300 && GameManager.isAlive; i++) play.Do("wait 0.02");
        var player = PlayerController.Instance;
        // The dead body is detached and handed to physics.
        var body = Engine.All<BodyObject>().First(b => b.transform.parent == null);
        Assert.False(body.GetComponent<Rigidbody>().isKinematic);
        Assert.Contains(SoundManager.Instance.audioSource.played, p => p.clip.name.StartsWith("Player_Fire_Dead"));
        Assert.Contains("HitParticle", play.Show() + string.Join(",", Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.name)));
        Assert.DoesNotContain("ForwardButton", play.Show());
        // 0.6 s later the player is back at the start, (1, 0, 0).
        play.Do("wait 0.6");
        Assert.Equal(new Vector3(1, 0, 0), player.transform.position);
        Assert.Equal(1, player.deadCount);
        Assert.Contains("ForwardButton", play.Show());
    }

    [Fact]
    public void ASavePointIsWhereThePlayerComesBack()
    {
        using var play = new Play();
        // The fourth step, left, lands on the save point.
        play.ToMap().ToStage().Step("ForwardButton ForwardButton ForwardButton LeftButton");
        var player = PlayerController.Instance;
        Assert.True(player.touchedSavedPoint);
        play.Do("wait 1");
        Assert.Equal(new Vector3(0, 0, 3), player.currentFlag.position);
        // The next left with a 1.5 s wait kills the player, who comes back at the flag facing yaw
        // 0.
        play.Step("LeftButton", 1.5f);
        Assert.Equal(1, player.deadCount);
        Assert.Equal(new Vector3(0, 0, 3), player.transform.position);
        Assert.Equal(0, player.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void ClearingAStageUnlocksTheNextAndItsButtonsWork()
    {
        using var play = new Play();
        play.ToMap().ToStage().Step("ForwardButton ForwardButton ForwardButton ForwardButton").Do("wait 1");
        Assert.Contains("ResultStageText: STAGE 1", play.Show());
        // Clearing stage 1 saves max 2.
        Assert.Equal(2, ObscuredPrefs.GetInt("MaxRoundIndex"));
        play.Do("press ReplayButton", "wait 2");
        Assert.Contains("StageText: STAGE 1", play.Show());
        play.Step("ForwardButton ForwardButton ForwardButton ForwardButton").Do("wait 1");
        // Taken before leaving, so the pooled body can be checked afterwards.
        var body = PlayerController.Instance.currentSpawnedBody;
        play.Do("press MainButton", "wait 4");
        Assert.Contains("scene: Main   keys: 3   stage: 2   max: 2", play.Show());
        Assert.True(body != null && !body.gameObject.activeSelf); // back in the pool
        // The fps label appears only in the Game scene.
        Assert.DoesNotContain("fps:", play.Show());
    }

    [Fact]
    public void ACharacterStageGivesItsCharacter()
    {
        using var play = new Play(("MaxRoundIndex", 6), ("currentRoundIndex", 5));
        play.ToMap().ToStage();
        Assert.Contains("C", play.Show().Split('\n')[^3]);
        play.Step("ForwardButton LeftButton RightButton ForwardButton ForwardButton ForwardButton").Do("wait 1");
        Assert.Contains("NewCharacterPanel", play.Show());
        // The panel's character plays its Idle animation.
        Assert.Equal("Idle", Engine.Find("Character_1").GetComponent<Animator>().state);
        Assert.True(GameManager.CharacterArray[1]);
        play.Do("press NewChrMainButton", "wait 6");
        Assert.True(Engine.Find("ChangeMeButton").activeSelf);
        Assert.False(MainSceneManager.Instance.blocksArray[5].transform.FindChild("CrownObj").gameObject.activeSelf);
        // Leaving through the pause menu does not bring the ChangeMeButton.
        play.ToStage().Do("press PauseButton", "wait 1", "press PauseMainButton", "wait 6");
        Assert.False(Engine.Find("ChangeMeButton").activeSelf);
    }

    [Fact]
    public void PauseStopsTheGameAndResumeCountsDown()
    {
        using var play = new Play();
        play.ToMap().ToStage().Do("press PauseButton", "wait 1");
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("PausePanel", play.Show());
        play.Do("press CreditButton");
        Assert.Contains("CreditPanel", play.Show());
        play.Do("press CreditCloseButton", "press ResumeButton", "wait 0.5");
        // Resume counts down with the game still stopped.
        Assert.Contains("StageText: 3", play.Show());
        Assert.Equal(0, Time.timeScale);
        // By five seconds the countdown is over and time runs again.
        play.Do("wait 4.5");
        Assert.Contains("StageText: STAGE 1", play.Show());
        Assert.Equal(1, Time.timeScale);
        play.Step("ForwardButton");
        // One forward from (1, 0, 0).
        Assert.Equal(new Vector3(1, 0, 1), PlayerController.Instance.transform.position);
    }

    [Fact]
    public void SoundButtonsMuteAndTheChoiceIsKept()
    {
        using var play = new Play();
        play.ToMap().ToStage().Do("press PauseButton", "wait 1", "press BGMButton", "press SFXButton");
        var sound = SoundManager.Instance;
        Assert.Equal("SoundOffSprite", play.Get<Image>("BGMButton").sprite.name);
        Assert.False(sound.BGMaudioSource.isPlaying);
        play.Do("press BGMButton");
        Assert.True(sound.BGMaudioSource.isPlaying);
        // The third press mutes the music again, so both stay off.
        play.Do("press BGMButton");
        play.Do("press ResumeButton", "wait 5");
        play.Step("ForwardButton");
        // With effects muted, sounds play at volume 0.
        Assert.Equal(0, sound.audioSource.played.Last().volume);
        play.Restart().ToMap();
        Assert.True(SoundManager.Instance.MuteSFX && SoundManager.Instance.MuteBGM);
    }

    [Fact]
    public void TheHelpPanelSellsAChanceAndASkip()
    {
        // Six keys pay for a chance (1) and a skip (5), leaving 0.
        using var play = new Play(("GoldKey", 6));
        play.ToMap().ToStage().Do("press InappButton");
        Assert.Equal(0, Time.timeScale);
        play.Do("press ChanceButton", "wait 1");
        var stage = StageManager.Instance.CurrentSpawnedStage;
        // The chance adds a save point at (2, -1, 2) in stage 1.
        Assert.Contains(stage.CurrentSpawnedBlockArray, b => b.myType == myBlockType.savePoint && b.transform.localPosition == new Vector3(2, -1, 2));
        Assert.True(ObscuredPrefs.GetBool("ChanceStage_0"));
        play.Do("press InappButton");
        // A stage's chance can't be bought twice.
        Assert.False(play.Get<Button>("ChanceButton").enabled);
        play.Do("press SkipButton", "wait 3");
        Assert.Contains("panels: ClearPanel", play.Show());
        Assert.Contains("keys: 0", play.Show());
        // The bought chance is saved, so the save point is placed again after a restart.
        play.Restart().ToMap().Do("tap Block_1", "wait 2");
        play.ToStage();
        Assert.Contains(StageManager.Instance.CurrentSpawnedStage.CurrentSpawnedBlockArray, b => b.myType == myBlockType.savePoint && b.transform.localPosition == new Vector3(2, -1, 2));
    }

    [Fact]
    public void TheFpsLabelShowsFrameTime()
    {
        using var play = new Play();
        play.ToMap().ToStage();
        // 1000 ms / 60 = 16.7 ms.
        Assert.Contains("fps: 16.7 ms (60 fps)", play.Show());
    }

    [Fact]
    public void MainScreenDecorationsMove()
    {
        using var play = new Play(("MaxRoundIndex", 3));
        play.ToMap();
        var funny = Engine.All<MainFunnyObj>().ToList();
        var before = funny.Select(f => (f.transform.localPosition, f.transform.localRotation)).ToList();
        var moved = new bool[funny.Count];
        // 50 samples of 0.1 s cover 5 s.
        for (int t = 0; t < 50; t++, play.Do("wait 0.1"))
            for (int i = 0; i < funny.Count; i++) moved[i] |= before[i].localPosition != funny[i].transform.localPosition || before[i].localRotation != funny[i].transform.localRotation;
        // Every decoration but the whale and the flower moves.
        Assert.Equal(funny.Select(f => f.myType != FunnyObj.whale && f.myType != FunnyObj.Flower), moved);
        var flower = funny.Single(f => f.myType == FunnyObj.Flower).transform;
        play.Do("tap Block_2", "wait 2");
        Assert.True(flower.localScale.x < 0.9f);
    }

    [Fact]
    public void SpawnedParticlesGoBackToThePool()
    {
        using var play = new Play();
        play.ToMap().Do("press StartButton", "wait 3.5");
        var particle = Engine.Objects.First(g => g.name == "SpawnParticle_0" && g.activeInHierarchy);
        play.Do("wait 1.5");
        Assert.False(particle.activeSelf);
        // Pooled objects are parented to EZ_PoolManager.
        Assert.Equal("EZ_PoolManager", particle.transform.parent.name);
        play.Do("press BackButton", "wait 3"); // the respawn spawns it again
        Assert.False(particle.activeSelf);
    }

    [Fact]
    public void MathHelpers()
    {
        Assert.Equal(3, TanMath.Abs(-3f));
        Assert.Equal(3, TanMath.Abs(3));
        Assert.Equal(0, TanMath.Abs(0));
        // Gives whichever of the first two points is nearer the third.
        Assert.Equal(new Vector2(1, 1), TanMath.whichOneIsNearer(new Vector2(1, 1), new Vector2(5, 5), Vector2.zero));
        // The upper bound 5 is never returned.
        Assert.All(TanMath.randomValues(2, 5, 50), v => Assert.InRange(v, 2, 4));
    }
}

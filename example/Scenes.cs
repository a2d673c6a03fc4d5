// The example host's scenes, built by code as Unity would load them: the first (loading) scene, "Main" and "Game",
// every inspector field that the scripts read filled and every button wired to the method it calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Holds the builders for the three scenes; Register hands each one to Engine under its scene name,
/// and each builder creates its objects and fills their fields when called.
/// </summary>
public static class Scenes
{
    public const string First = "Loading";
    /// <summary>
    /// Read only when the Main scene is built, where it becomes the cross-marketing manager's
    /// GetDataURL, so a new value must be set before that scene loads.
    /// </summary>
    public static string PromoUrl = "http://127.0.0.1:8642/get_url";

    public static void Register()
    {
        Engine.Register(First, Loading);
        Engine.Register("Main", MainScene);
        Engine.Register("Game", Game);
    }

    static void Loading()
    {
        // The game, sound, ads, purchase and social managers come only from this first scene; the
        // later builders create none of them.
        var canvas = Ui("LoadingCanvas", null).transform;
        var loading = Obj("LoadingScene").Add<LoadingScene>();
        loading.LogoImage = Img("Logo", canvas);
        loading.loadingText = Txt("LoadingText", canvas);
        loading.fadeImage = Img("FadeImage", canvas);
        // Starts transparent, so the fade image covers nothing until a script changes its colour.
        loading.fadeImage.color = Color.clear;
        loading.CurrentBackGroundMaterial = new Material("Background");
        loading.default_TopColor = Rgb(0.4f, 0.8f, 1);
        loading.default_BottomColor = Rgb(1, 1, 0.8f);
        // An empty array, not null: this scene has no such buttons.
        loading.btns = new GameObject[0];
        Obj("GameManager").Add<GameManager>();
        var sound = Obj("SoundManager");
        sound.Add<AudioSource>();
        var bgm = Obj("BGM", sound.transform).Add<AudioSource>();
        bgm.clip = new AudioClip { name = "bgm" };
        var manager = sound.Add<SoundManager>();
        manager.bgmTransform = bgm.transform;
        // Runs after bgmTransform is set and touches only sound and sprite fields, so the BGM
        // source keeps its own clip named bgm.
        Placeholders(manager);
        var ads = Obj("ADSManager");
        // Both components sit on one object; analytics gets the GoogleAnalyticsV3 just added.
        ads.Add<ADSManager>().analytics = ads.Add<GoogleAnalyticsV3>();
        Obj("IapManager").Add<IapManager>();
        Obj("SocialPlatformManager").Add<SocialPlatformManager>();
    }

    /// <summary>
    /// Sideways offset of map block i, a zigzag repeating every 8 blocks: i = 9 gives 9 % 8 = 1, so
    /// x = 4.
    /// </summary>
    static float MapX(int i) => new[] { 3, 4, 5, 4, 3, 2, 1, 2 }[i % 8];

    static void MainScene()
    {
        var cam = Obj("Main Camera").Add<Camera>();
        cam.orthographicSize = 8;
        cam.transform.rotation = Quaternion.Euler(53.13f, 0, 0);
        var main = Obj("MainSceneManager").Add<MainSceneManager>();
        main.mainCam = cam;
        // Exactly 100 slots, filled by the loop below, one per Block_N.
        main.blocksArray = new MainStageBlock[100];
        var map = Obj("Map").transform;
        for (int i = 0; i < 100; i++)
        {
            // Block i sits at z = 2i + 0.5, so Block_1 is at 0.5 and Block_100 at 198.5, with x
            // from MapX.
            var block = Obj("Block_" + (i + 1), map, MapX(i), 0, 2 * i + 0.5f);
            block.Box(1, 1, 1);
            // Child markers stacked above the block's centre: the stage label at 0.51, the lock at
            // 0.6 and the crown, inactive, at 1.5.
            Obj("StageMesh", block.transform, 0, 0.51f).Add<TextMesh>();
            Obj("LockImage", block.transform, 0, 0.6f);
            Obj("CrownObj", block.transform, 0, 1.5f, active: false);
            main.blocksArray[i] = block.Add<MainStageBlock>();
        }
        // Five inactive bridges at x 3, lower than the blocks, at z 39.5, 79.5, 119.5, 159.5 and
        // 199.5, that is every 40 units, one unit past every twentieth block.
        main.RainbowBridgeArray = Enumerable.Range(0, 5).Select(k => Obj("RainbowBridge_" + (k + 1), map, 3, -0.8f, 40 * k + 39.5f, false).transform).ToArray();
        main.playerObject = Obj("Player", null, 3, 1, 0.5f).transform;
        main.speachText = Obj("Speech", main.playerObject, 0, 2).Add<TextMesh>();
        // Thirty character bodies, one per material index 0 to 29, on the MainElephant layer.
        main.bodyObjects = Enumerable.Range(0, 30).Select(i => Body(i, "MainElephant")).ToArray();
        main.bodySpawnParticle = Particle("BodySpawnParticle", false);
        main.currentSkyBoxMaterial = new Material("Sky");
        main.BACKGROUND_topColor = Band(0.3f);
        main.BACKGROUND_bottomColor = Band(0.9f);
        // MinToMax and HoldZPos both step by 40, like the bridges; HoldZPos has one more entry,
        // 187.5.
        main.MinToMax = new[] { 28f, 68, 108, 148 };
        main.HoldZPos = new[] { 27.5f, 67.5f, 107.5f, 147.5f, 187.5f };
        // Placed at z 200, past the last block at 198.5, and made transparent.
        main.seeyousoonImage = Obj("SeeYouSoon", map, 3, 1, 200).Add<SpriteRenderer>();
        main.seeyousoonImage.color = Color.clear;

        var canvas = Ui("MainCanvas", null).transform;
        var ui = canvas.gameObject.Add<MainSceneUIManager>();
        // Set at x 100, matching the x offset given to the shop characters below.
        var shopCam = Obj("ShopCamera", null, 100, 0, -10).Add<Camera>();
        shopCam.orthographicSize = 9;
        var shop = Obj("MainShopMaster").Add<MainShopMaster>();
        shop.mainCam = shopCam;
        shop.blackMat = new Material("Black");
        ui.chrSelectionPanel = Img("CharacterPanel", canvas, false).gameObject;
        var panel = ui.chrSelectionPanel.transform;
        shop.panelGrid = (RectTransform)Ui("Grid", panel).transform;
        shop.ShopChrList = new ShopCharacter[30];
        for (int i = 0; i < 30; i++)
        {
            // Three per row, 30 characters in 10 rows: x = 100 + (i % 3 - 1) * 2.5 gives 97.5, 100
            // or 102.5, and y = 7 - (i / 3) * 1.6 with integer division, so i = 29 lands in row 9
            // at y = -7.4.
            var c = Obj("ShopCharacter_" + (i + 1), shop.panelGrid, 100 + (i % 3 - 1) * 2.5f, 7 - i / 3 * 1.6f);
            c.Box(1, 1, 1);
            c.Add<Button>().enabled = false;
            // The renderer sits two levels down, under character_i and then Mesh, with the
            // material named for i.
            Obj("Mesh", Obj("character_" + i, c.transform).transform).Add<SkinnedMeshRenderer>().sharedMaterial = new Material("Character_" + i);
            shop.ShopChrList[i] = c.Add<ShopCharacter>();
            shop.ShopChrList[i].index = i;
        }
        // One back button is shared: the UI manager gets its transform and the shop its game
        // object.
        ui.ChrPanelBackButton = Btn("ChrPanelBackButton", panel, () => ui.SetCharacterPanel(false)).transform;
        shop.ChrPanelBackButton = ui.ChrPanelBackButton.gameObject;
        shop.PlayGameButton = Btn("PlayGameButton", panel, main.SelectCharacter).gameObject;

        ui.StartButton = Btn("StartButton", canvas, main.StartGame).transform;
        ui.SetChrPanelButton = Btn("ShopButton", canvas, () => ui.SetCharacterPanel(true)).transform;
        ui.Button_Key = Btn("KeyButton", canvas, () => ui.SetInappPanel(true)).transform;
        ui.Button_leaderBoard = Btn("LeaderboardButton", canvas, ui.ShowLeaderBoard).transform;
        ui.Button_Achive = Btn("AchievementButton", canvas, ui.ShowACHIVEMENT).transform;
        ui.Button_ReStore = Btn("RestoreButton", canvas, ui.RestorePurchase).transform;
        ui.FBLikeButton = Btn("FBButton", canvas, ui.GoFB, false).transform;
        ui.RatingUsButton = Btn("RateButton", canvas, ui.GoMarket, false).transform;
        ui.ChangeMeButton = Btn("ChangeMeButton", canvas, () => ui.SetCharacterPanel(true), false).transform;
        // Only these five; the restore, Facebook, rating and change-me buttons are not in
        // mainBtns.
        ui.mainBtns = new[] { ui.StartButton, ui.SetChrPanelButton, ui.Button_Key, ui.Button_leaderBoard, ui.Button_Achive };
        ui.keyText = Txt("KeyText", canvas);
        ui.InappPanel = Ui("InappPanel", canvas, false);
        var inapp = ui.InappPanel.transform;
        Btn("InappCloseButton", inapp, () => ui.SetInappPanel(false));
        ui.CallBackButton = Btn("FreeKeyButton", inapp, ui.ShowRewardVideo);
        // Fetches the Image that Btn added to the free-key button.
        ui.CallBackImage = ui.CallBackButton.GetComponent<Image>();
        ui.CallBackText = Txt("FreeKeyText", inapp);
        // Purchases wires all four buttons but returns only the remove-ads one, whose Image is
        // read next.
        ui.RemoveADSButton = Purchases(inapp, ui.Purchase5Keys, ui.Purchase11Keys, ui.Purchase25Keys, ui.PurchaseRemoveADS);
        ui.RemoveADSImage = ui.RemoveADSButton.GetComponent<Image>();
        ui.noadsText = Txt("NoADSText", inapp);
        ui.LoadingPanel = Ui("LoadingPanel", canvas, false).transform;
        ui.LoadingPurchasePanel = Ui("LoadingPurchasePanel", canvas, false).transform;
        ui.Quitpanel = QuitPanel(canvas, ui.Quit);
        ui.defaultTextColor = Rgb(0.2f, 0.2f, 0.2f);
        ui.whenWaitingTime = Color.gray;
        ui.whenNotWatingTime = Color.white;
        ui.purchasedColor = Color.gray;
        main.FadeOutImage = Img("FadeOut", canvas);
        main.TitleImage = Img("Title", canvas);

        // Points the scroll panel at the main camera, not at the map.
        var scroll = Ui("ScrollPanel", canvas).Add<ScrollTouch>();
        scroll.targetObject = cam.gameObject;
        scroll.moveX = scroll.moveY = false;
        scroll.spaceWorld = scroll.isSmooth = scroll.isReverse = true;
        scroll.speed = 30;

        var cross = Obj("CrossMarketingManager").Add<CrossMarketingManager>();
        cross.GetDataURL = PromoUrl;
        cross.crossCanvas = Img("PromoPanel", canvas, false).gameObject;
        cross.img = Ui("PromoImage", cross.crossCanvas.transform).Add<RawImage>();
        Btn("PromoButton", cross.crossCanvas.transform, cross.GoMarket);
        Btn("PromoCloseButton", cross.crossCanvas.transform, cross.UIOut);

        // One object per FunnyObj value, casting 0 to 9: all but Flower line up at x -3 with z =
        // 10k (Clouds at 0, CastleBird at 80); Flower sits at x 4.5, z 2.5, beside Block_2, and is
        // the only one given a collider.
        for (int k = 0; k < 10; k++)
        {
            var type = (FunnyObj)k;
            var funny = type == FunnyObj.Flower ? Obj("Funny_Flower", map, MapX(1) + 0.5f, 1, 2.5f) : Obj("Funny_" + type, map, -3, 1, 10 * k);
            if (type == FunnyObj.whale) Obj("WaterParticle", funny.transform).Add<ParticleSystem>();
            if (type == FunnyObj.Flower) funny.Box(0.4f, 0.4f, 0.4f);
            funny.Add<MainFunnyObj>().myType = type;
        }
    }

    // the stage layouts, rows from the far side (largest z) to the start: S start, E end, I ice, P save point,
    // . block, 1/2 block that pumps in the first/second frame, B bonus save point, C character item, W wall,
    // D door, K key button, > dispenser, R rotating obstacle, G ping-pong obstacle (to the right and back)
    public static readonly string[][] Layouts =
    {
        new[] { "1E2", "P.2", "1.B", "C.2", ".S." },
        new[] { ".E.", "1.2", ".I.", ".I.", "C.B", ".S." },
        new[] { "1E2", "...W", ">..W", "C.B", ".S." },
        new[] { ".E.", "G..", "...", "..1R", "C.B", ".S." },
        new[] { ".E.", "WDW", "..K", "C.B", ".S." },
    };

    /// <summary>
    /// Builds the play scene: shared prefabs first, then 100 stages from the five layouts, then the
    /// player, particles and UI, which GameUI wires to this player.
    /// </summary>
    static void Game()
    {
        var cam = Obj("Main Camera", null, 2, 12, -10).Add<Camera>();
        cam.orthographicSize = 8;
        cam.transform.rotation = Quaternion.Euler(45, 0, 0);
        var stages = Obj("StageManager").Add<StageManager>();
        stages.mainCam = cam;
        stages.CurrentBackGroundMaterial = new Material("Background");
        stages.BACKGROUND_TopColor = Band(0.3f);
        stages.BACKGROUND_BottomColor = Band(0.9f);
        stages.WarningColor = Band(0.1f);
        stages.DefaultBlockColor = stages.GroundColors = Band(0.7f);
        stages.DispenserAngryColor = Rgb(1, 0.2f, 0.2f);
        stages.TutoObject = Obj("Tutorial", null, 1, 0.1f, 1).transform;
        stages.TutoObject.gameObject.Add<SpriteRenderer>().color = Color.clear;
        // Five bullet prefabs, each a kinematic body with a small box on the Bullet layer.
        stages.DispenserBullet = Enumerable.Range(0, 5).Select(k =>
        {
            var b = Prefab(Obj("Bullet", layer: "Bullet"));
            b.Box(0.3f, 0.3f, 0.3f);
            b.Add<Rigidbody>().isKinematic = true;
            return b.Add<Bullet>();
        }).ToArray();
        // Built with no parent through Block, so it is a full savePoint block with its
        // SaveZoneCollider enabled, then handed to Prefab.
        stages.BonusSaveZone = Block(null, "BonusSaveZone", 0, 0, myBlockType.savePoint).transform;
        Prefab(stages.BonusSaveZone.gameObject);
        var item = Prefab(Obj("CharacterItem", layer: "Item"));
        item.Box(0.6f, 0.6f, 0.6f);
        stages.CharacterBoxObject = item.Add<Item>().transform;
        stages.flagObject = Prefab(Obj("Flag"));

        int count = 100;
        stages.stage = new StageManager.Stages[count];
        stages.StageBlocks = new BlockHead[count];
        // Stage s uses layout s % 5, so stages 1, 6, 11 and so on share the first layout; the out
        // argument fills stages.stage[s] in the same call.
        for (int s = 0; s < count; s++) stages.StageBlocks[s] = Stage(s, Layouts[s % Layouts.Length], out stages.stage[s]);

        var player = Obj("Player");
        player.Add<AudioSource>();
        player.Add<Rigidbody>().isKinematic = true;
        player.Box(0.6f, 0.6f, 0.6f);
        Obj("Shadow", player.transform, 0, -0.45f);
        var controller = player.Add<PlayerController>();
        // A null layer leaves these bodies on the default layer, unlike the menu's MainElephant
        // ones.
        controller.bodyObjects = Enumerable.Range(0, 30).Select(i => Body(i, null)).ToArray();
        controller.FlagObj = stages.flagObject.transform;
        controller.FIRE_DeadColor = Rgb(0.2f, 0.1f, 0.1f);
        controller.defaultTOP = Color.white;
        controller.defaultLeft = controller.defaultFront = Color.gray;

        var particles = Obj("ParticleManager").Add<ParticleManager>();
        // Only the spawn, hit and skip particles get ParticleSuicide; the other four are built
        // without it.
        particles.spawnParticles = Enumerable.Range(0, 30).Select(i => Particle("SpawnParticle_" + i, true)).ToArray();
        particles.OnHittedParticle = Particle("HitParticle", true);
        particles.OnSkipThisLevel = Particle("SkipParticle", true);
        particles.FireOnPlayerParticle = Particle("FireParticle", false);
        particles.ItemParticle = Particle("ItemParticle", false);
        particles.OnGetItemParticle = Particle("GetItemParticle", false);
        particles.BulletShotParticle = Particle("BulletShotParticle", false);
        Obj("FPSDisplay").Add<FPSDisplay>();
        GameUI(controller);
    }

    /// <summary>
    /// Each ground block is a 1-unit box centred at y -1, with a check collider one unit above that
    /// centre, at y 0 within the stage.
    /// </summary>
    static GroundBlock Block(Transform stage, string name, float x, float z, myBlockType type)
    {
        var go = Obj(name, stage, x, -1, z, layer: "Ground");
        go.Box(1, 1, 1);
        Obj("GroundBody", go.transform).Mesh("Ground");
        // Picks the check collider's name by type; any type past the first three, here only
        // IceBlock, gets IceCollider.
        string check = type == myBlockType.Normal ? "Collider" : type == myBlockType.endPos ? "EndBlockCollider" : type == myBlockType.savePoint ? "SaveZoneCollider" : "IceCollider";
        // Normal blocks keep the check collider but disabled, and get a BombParticle instead;
        // every other type has it enabled.
        Obj(check, go.transform, 0, 1, 0, layer: "CheckPlayerCollider").Box(0.3f, 0.3f, 0.3f).enabled = type != myBlockType.Normal;
        if (type == myBlockType.Normal) Obj("BombParticle", go.transform).Add<ParticleSystem>();
        var block = go.Add<GroundBlock>();
        block.myType = type;
        block.respawnRot = Quaternion.identity;
        return block;
    }

    static BlockHead Stage(int index, string[] rows, out StageManager.Stages data)
    {
        // Each stage root starts inactive at x 10, and all its blocks are placed local to it.
        var head = Obj("Stage_" + (index + 1), null, 10, 0, 0, false).Add<BlockHead>();
        var t = head.transform;
        var pumps = new List<char>();
        var bonus = new List<Vector3>();
        var dispensers = new List<Dispensers>();
        var rotors = new List<RotateObstable>();
        var pingpongs = new List<PingPongObstable>();
        for (int r = 0; r < rows.Length; r++)
            for (int x = 0; x < rows[r].Length; x++)
            {
                char c = rows[r][x];
                // Rows are flipped into z, so the first string is farthest: in the first layout's
                // 5 rows, "1E2" gets z 4 and ".S." z 0, so StartPosition is (1, -1, 0).
                int z = rows.Length - 1 - r;
                // A space leaves a gap with no block and no pump entry.
                if (c == ' ') continue;
                // A wall takes the cell instead of a block and adds nothing to pumps, which keeps
                // pumps at one entry per block, in the order of CurrentSpawnedBlockArray.
                if (c == 'W') { head.CurrentSpawnedObstableArray.Add(Obj("Wall", t, x, 0, z, layer: "Obstable").transform); head.CurrentSpawnedObstableArray[^1].gameObject.Box(1, 1, 1); continue; }
                var type = c == 'S' || c == '.' || c == '1' || c == '2' || c == 'B' || c == 'C' || c == 'D' || c == 'K' || c == '>' || c == 'R' || c == 'G' ? myBlockType.Normal
                    : c == 'E' ? myBlockType.endPos : c == 'I' ? myBlockType.IceBlock : myBlockType.savePoint;
                var block = Block(t, $"Block_{x}_{z}", x, z, type);
                head.CurrentSpawnedBlockArray.Add(block);
                head.CurrentSpawnedTransformList.Add(block.transform);
                pumps.Add(c);
                // Block cells use y -1, like the block itself; the character item goes one unit
                // up, at y 0.
                var cell = new Vector3(x, -1, z);
                if (c == 'S') head.StartPosition = cell;
                if (c == 'E') head.EndPosition = cell;
                if (c == 'B') bonus.Add(cell);
                if (c == 'C') head.CharacterPosition = new Vector3(x, 0, z);
                if (c == 'D') { head.currentDoor = Obj("Door", t, x, 0, z, layer: "Obstable").transform; head.currentDoor.gameObject.Box(1, 1, 1); }
                if (c == 'K')
                {
                    var key = Obj("KeyButton", t, x, 0, z, layer: "Key");
                    key.Box(0.6f, 0.6f, 0.6f);
                    Obj("Button", Obj("Body", key.transform).transform, 0, 0.5f);
                    head.currentKeyButton = key.transform;
                }
                if (c == '>')
                {
                    var d = Obj("Dispenser", t, x, 0, z);
                    d.transform.localRotation = Quaternion.Euler(0, 90, 0);
                    Obj("Dispenser", d.transform).Mesh("Dispenser");
                    // Dispenser components and their settings are added in the same order, so
                    // Dispensers[i] goes with dispenserInfo[i]; rotors and ping-pongs pair up the
                    // same way.
                    head.Dispensers.Add(d.Add<Dispenser>());
                    dispensers.Add(new Dispensers { FirstDelay = 1, BulletSpawnTime = 2, BulletSpeed = 3 });
                }
                if (c == 'R')
                {
                    var rotor = Obj("Rotor", t, x, 0, z);
                    // The collider is on the Wings child, two levels down on the Bullet layer,
                    // while the Bullet component sits on the rotor root.
                    Obj("Wings", Obj("Body", rotor.transform).transform, layer: "Bullet").Box(0.2f, 0.5f, 1);
                    head.RotateObjects.Add(rotor.Add<Bullet>());
                    rotors.Add(new RotateObstable { RotRight = true, spd = 2, wingScale = 3 });
                }
                if (c == 'G')
                {
                    var ping = Obj("PingPong", t, x, 0, z, layer: "Bullet");
                    ping.Box(0.4f, 0.4f, 0.4f);
                    head.PingPongObjects.Add(ping.Add<Bullet>());
                    // Moves between its own cell and the cell two to the right.
                    pingpongs.Add(new PingPongObstable { startPos = new Vector3(x, 0, z), endPos = new Vector3(x + 2, 0, z), duration = 1.5f, startDelay = 0.5f, easeType = DG.Tweening.Ease.InOutSine });
                }
            }
        head.BonusSavePoint = bonus.ToArray();
        // One identity rotation per bonus point, so both arrays have the same length.
        head.BonusSaveRot = bonus.Select(b => Quaternion.identity).ToArray();
        head.dispenserInfo = dispensers.ToArray();
        head.rotateObstacleInfo = rotors.ToArray();
        head.pingpongObstacleInfo = pingpongs.ToArray();
        // Centred on the layout's depth: 5 rows give z = 2.5 - 11 = -8.5, and 6 rows give -8.
        head.CameraPos = new Vector3(1, 12, rows.Length / 2f - 11);
        head.CamZoomSetting = 6;
        // Two frames, for '1' and '2'; each marks with 1 the blocks whose character matches and
        // with 0 the rest. In the first layout, with block order 1 E 2 P . 2 1 . B C . 2 . S .,
        // frame '1' has 1 at indexes 0 and 6, and frame '2' at 2, 5 and 11.
        data = new StageManager.Stages
        {
            Name = "Stage " + (index + 1),
            MainStagedelay = 0.8f,
            frames = new[] { '1', '2' }.Select(f => new StageManager.FramePerBomb { pattenrPumpArray = pumps.Select(c => c == f ? 1 : 0).ToArray(), thisFrameDelay = 0.3f, pumpRoutineTime = 1.2f }).ToArray()
        };
        return head;
    }

    /// <summary>
    /// Builds the game canvas around the given player; Panels is read by position below (1 in-game,
    /// 2 clear, 4 new character), so the order of its names matters.
    /// </summary>
    static void GameUI(PlayerController player)
    {
        var canvas = Ui("GameCanvas", null).transform;
        var ui = canvas.gameObject.Add<UIManager>();
        // Fills the UI manager's sound and sprite fields with placeholders before the rest are
        // wired.
        Placeholders(ui);
        ui.Panels = new[] { "MainPlayPanel", "InGamePanel", "ClearPanel", "LoadingPanel", "NewCharacterPanel" }.Select(n => Ui(n, canvas, false)).ToArray();
        var game = ui.Panels[1].transform;
        // Each move button passes its own number: Right 0, Left 1, Forward 2, Back 3.
        ui.buttons = new[] { Btn("RightButton", game, () => player.Move(0)), Btn("LeftButton", game, () => player.Move(1)),
            Btn("ForwardButton", game, () => player.Move(2)), Btn("BackButton", game, () => player.Move(3)) }.Select(b => b.transform).ToArray();
        // Pause uses an EventTrigger press rather than a Button click, and its transform doubles
        // as Button_Pause.
        ui.pauseButton = Trigger("PauseButton", game, () => ui.SetPausePanel(true));
        ui.Button_Pause = ui.pauseButton.transform;
        ui.INGAME_INAPPButton = Btn("InappButton", game, () => ui.SetInappPanel(true));
        ui.INGAME_StageText = Txt("StageText", game);
        ui.Button_StageText = ui.INGAME_StageText.transform;
        ui.INGAME_KeyCountText = Txt("KeyCountText", game);
        ui.Button_Key = ui.INGAME_KeyCountText.transform;
        ui.NeedHelpImage = Img("NeedHelp", game, false).transform;
        ui.panel1Objects = new[] { ui.Button_StageText, ui.Button_Key, ui.Button_Pause, ui.INGAME_INAPPButton.transform };

        ui.INGAME_PausePanel = Ui("PausePanel", canvas, false);
        var pause = ui.INGAME_PausePanel.transform;
        ui.INGAME_PausePanelMoves = new[] { Ui("PauseBox1", pause), Ui("PauseBox2", pause) };
        // The BGM and SFX buttons must stay at indexes 1 and 2, since their Images are read by
        // index next.
        ui.INGAME_PausePanelBtns = new[] { Btn("ResumeButton", pause, () => ui.SetPausePanel(false)), Btn("BGMButton", pause, ui.SetBGM),
            Btn("SFXButton", pause, ui.SetSFX), Btn("CreditButton", pause, () => ui.ShowCredit(true)), Btn("PauseMainButton", pause, () => ui.NonStaticGoMain("Main")) };
        ui.bgmSoundButton = ui.INGAME_PausePanelBtns[1].GetComponent<Image>();
        ui.sfxSoundButton = ui.INGAME_PausePanelBtns[2].GetComponent<Image>();
        ui.INGAME_CreditPanel = Ui("CreditPanel", canvas, false);
        Btn("CreditCloseButton", ui.INGAME_CreditPanel.transform, () => ui.ShowCredit(false));
        ui.Quitpanel = QuitPanel(canvas, ui.Quit);

        ui.INGAME_InAppPanelMain = Ui("InappPanel", canvas, false);
        var inapp = ui.INGAME_InAppPanelMain.transform;
        Btn("InappCloseButton", inapp, () => ui.SetInappPanel(false));
        // Page 1 starts active and page 2 inactive; the next and previous buttons pass 1 and 0 to
        // switch between them.
        ui.INGAME_InAppPanel_Page1 = Ui("InappPage1", inapp);
        var page1 = ui.INGAME_InAppPanel_Page1.transform;
        ui.ChanceButton = Btn("ChanceButton", page1, ui.UseChance);
        ui.ChanceText = Txt("ChanceText", page1);
        ui.ChanceText.text = "CHANCE";
        ui.SkipButton = Btn("SkipButton", page1, ui.SkipThislevel);
        ui.SkipText = Txt("SkipText", page1);
        ui.SkipText.text = "SKIP";
        Btn("NextPageButton", page1, () => ui.SetNextInappPage(1));
        ui.INGAME_InAppPanel_Page2 = Ui("InappPage2", inapp, false);
        var page2 = ui.INGAME_InAppPanel_Page2.transform;
        ui.RemoveADSButton = Purchases(page2, ui.Purchase5Keys, ui.Purchase11Keys, ui.Purchase25Keys, ui.PurchaseRemoveADS);
        ui.RemoveADSButtonImage = ui.RemoveADSButton.GetComponent<Image>();
        ui.RemoveADSText = Txt("RemoveADSText", page2);
        ui.ADSCallBackImage = Btn("FreeKeyButton", page2, ui.ShowRewardVideo);
        ui.ADSCallBackText = Txt("FreeKeyText", page2);
        ui.CallBackText = Txt("KeyCallBackText", page2);
        Btn("PrevPageButton", page2, () => ui.SetNextInappPage(0));
        ui.LoadingPurchasePanel = Ui("LoadingPurchasePanel", canvas, false).transform;

        var clear = ui.Panels[2].transform;
        // The clear panel holds the per-stage result under ClearPanel1 and an inactive all-clear
        // panel beside it.
        ui.panel2Objects = new[] { Ui("ResultBox", clear).transform };
        ui.ClearPanel1 = Ui("ClearPanel1", clear).transform;
        ui.RESULT_StageText = Txt("ResultStageText", ui.ClearPanel1);
        ui.ClearParent = Ui("ClearParent", ui.ClearPanel1).transform;
        ui.ClearPanel2 = Ui("AllClearPanel", clear, false).transform;
        ui.AllClearParent = Ui("AllClearParent", ui.ClearPanel2).transform;
        Btn("NextButton", ui.ClearPanel1, ui.GoNextLevel);
        Btn("ReplayButton", ui.ClearPanel1, ui.GoPlayAgainThisMap);
        Btn("MainButton", clear, () => ui.NonStaticGoMain("Main"));
        ui.RatingUsButton = Btn("RateButton", clear, ui.RateUs, false).transform;
        var newChr = ui.Panels[4].transform;
        ui.GetNewChrPanel = Ui("NewCharacterBox", newChr).transform;
        ui.NewChrParent = Ui("NewChrParent", ui.GetNewChrPanel).transform;
        Btn("NewChrNextButton", newChr, ui.GoNextLevel);
        Btn("NewChrMainButton", newChr, () => ui.NonStaticGoMain("Main"));
        // Thirty prefab animators, one per character index, named Character_0 to Character_29.
        ui.FinishAnimationObjects = Enumerable.Range(0, 30).Select(i => Prefab(Obj("Character_" + i)).Add<Animator>()).ToArray();
        ui.fadeImage = Img("FadeImage", canvas);
        ui.titleImage = Img("TitleImage", canvas);
        ui.PositiveColor = ui.defaultTextColor = Color.white;
        ui.NegativeColor = ui.NegativeTextColor = Color.gray;
    }
}

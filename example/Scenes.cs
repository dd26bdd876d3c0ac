// The scenes Menu, MainGame and Result, built in code as their Unity scene files would hold them
// (objects, names, tags, components, inspector values, button wiring). Art and sound are blank
// placeholders named as the scene lists them.
using System.Reflection;
using UnityEngine;
using Item = GlobalConstants.ItemType;
using Mode = GlobalConstants.GameMode;

/// <summary>
/// Builds each scene's object graph on demand. Register gives the host one builder per scene name,
/// and each builder uses the helpers below to create objects, wire button handlers to controller
/// methods by name and fill the controllers' fields.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// resultText is captured by the Result builder, so every load of Result shows the same
    /// command-line text.
    /// </summary>
    public static void Register(string resultText)
    {
        Host.RegisterScene("Menu", BuildMenu);
        Host.RegisterScene("MainGame", BuildMainGame);
        // Result is a single object holding one ResultScene with its text set.
        Host.RegisterScene("Result", () => Make("Result").AddComponent<ResultScene>().text = resultText);
    }

    // ---- shared parts ----

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        // The parent is set before SetActive, so an inactive child is hidden from GameObject.Find
        // from the start. A null parent leaves the object at the root.
        if (parent != null) go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The position is local to the parent with z at 0. The object is returned so calls can wrap
    /// Make or Button.
    /// </summary>
    static GameObject At(GameObject go, float x, float y)
    {
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static GameObject Button(string name, GameObject parent, bool active, MonoBehaviour target, params string[] methods)
    {
        GameObject go = Make(name, parent, active);
        UIButton button = go.AddComponent<UIButton>();
        // Each method name becomes one EventDelegate on target, added in argument order. With no
        // names the button gets no handler.
        foreach (string method in methods) button.onClick.Add(new EventDelegate(target, method));
        return go;
    }

    static UISprite Sprite(GameObject go, string spriteName)
    {
        UISprite sprite = go.AddComponent<UISprite>();
        sprite.spriteName = spriteName;
        return sprite;
    }

    static AudioSource Sound(GameObject go, string clip)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        // The clip is a blank placeholder; only its name identifies the sound.
        source.clip = new AudioClip { name = clip };
        return source;
    }

    static Texture[] Textures(string format, int count)
    {
        Texture[] textures = new Texture[count];
        // Names count from 1, so format "star{0}" with count 8 gives star1 through star8.
        for (int i = 0; i < count; i++) textures[i] = new Texture { name = string.Format(format, i + 1) };
        return textures;
    }

    // Private [SerializeField] fields, as the inspector sets them.
    static void SetField(object target, string field, object value)
    {
        // Only instance fields declared non-public on the runtime type of target are found this
        // way.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static GlobalCtrl Global()
    {
        GameObject go = Make("GlobalCtrl");
        // The tag lets UICtrl and the menu's reset button find this object with FindWithTag.
        go.tag = "GlobalCtrl";
        GlobalCtrl glCtrl = go.AddComponent<GlobalCtrl>();
        // Each entry takes a number, mode, initial lines, cube types, cubes to clear,
        // cubeComingInterval and sideways speed, followed by item/chance pairs. Stage 1 has
        // initLines 3, initCubeTypes 3, clearCubeNum 20 and interval 12, no sideways motion, and
        // only the gauge item with chance 1.
        glCtrl.stages = new[] {
            Stage(1, Mode.GameMode_3Match, 3, 3, 20, 12, 0, Item.ItemType_Gauge, 1),
            Stage(2, Mode.GameMode_3MatchWithSpecial, 3, 4, 30, 11, 0, Item.ItemType_Gauge, 2, Item.ItemType_Same, 1),
            Stage(3, Mode.GameMode_3MatchWithSpecial, 4, 4, 40, 10, 0, Item.ItemType_Gauge, 3, Item.ItemType_Same, 2, Item.ItemType_Time, 2),
            Stage(4, Mode.GameMode_3Match, 4, 4, 50, 10, 0.5f, Item.ItemType_Gauge, 1, Item.ItemType_Same, 1, Item.ItemType_Time, 1),
            Stage(5, Mode.GameMode_3MatchWithSpecial, 5, 5, 60, 9, 0.6f, Item.ItemType_Gauge, 1, Item.ItemType_Same, 1, Item.ItemType_Time, 1),
            Stage(6, Mode.GameMode_3Match, 5, 5, 70, 9, 0.7f, Item.ItemType_Gauge, 2, Item.ItemType_Same, 1, Item.ItemType_Time, 1),
            Stage(7, Mode.GameMode_3MatchWithSpecial, 6, 5, 80, 8, 0.8f, Item.ItemType_Gauge, 2, Item.ItemType_Same, 1, Item.ItemType_Time, 2),
            Stage(8, Mode.GameMode_3MatchWithSpecial, 6, 5, 100, 8, 1.0f, Item.ItemType_Gauge, 1, Item.ItemType_Same, 1, Item.ItemType_Time, 1),
        };
        // Play begins from the first entry, stage 1.
        glCtrl.currentStage = glCtrl.stages[0];
        return glCtrl;
    }

    // A moveSpeed of 0 means the grid does not move left and right (speed 1).
    static GlobalConstants.Stage Stage(int n, Mode mode, int lines, int types, int clear, float interval, float moveSpeed, params object[] chances)
    {
        // A moveSpeed of 0 gives cubeMoveLeftRight false with speed 1. A moveSpeed of 0.5 gives
        // true with speed 0.5.
        GlobalConstants.Stage stage = new GlobalConstants.Stage {
            stageNum = n, stageName = "Stage " + n, gameMode = mode, initLines = lines, initCubeTypes = types,
            clearCubeNum = clear, cubeComing = true, cubeComingInterval = interval,
            cubeMoveLeftRight = moveSpeed > 0, cubeMoveLeftRightSpeed = moveSpeed > 0 ? moveSpeed : 1,
            itemsChance = new GlobalConstants.ItemChance[chances.Length / 2],
        };
        // chances holds pairs, so stage 3's six values give three ItemChance entries. Each pair
        // must be an ItemType followed by a boxed int, since the casts are exact. An odd count
        // drops the last value.
        for (int i = 0; i < stage.itemsChance.Length; i++) {
            stage.itemsChance[i] = new GlobalConstants.ItemChance { type = (Item)chances[2 * i], chance = (int)chances[2 * i + 1] };
        }
        return stage;
    }

    // ---- Menu: the stage map ----

    static void BuildMenu()
    {
        // Every scene builds its own GlobalCtrl holding the full stage table.
        Global();
        Make("GreeDistSDK").AddComponent<GreeDistSDKCtrl>();
        GameObject sound = Make("SoundCtrl");
        // The menu's only sound is the button effect, on the SoundCtrl object.
        sound.AddComponent<MenuSoundCtrl>().sourceSEButton = Sound(sound, "se_button");

        GameObject background = Make("Background");
        Material backgroundMaterial = new Material("background");
        // One material is shared by the renderer and UVScroll. UVScroll's private fields are
        // filled through SetField with a single speed of 0.02 along x.
        background.AddComponent<Renderer>().material = backgroundMaterial;
        UVScroll scroll = background.AddComponent<UVScroll>();
        SetField(scroll, "speeds", new[] { new Vector2(0.02f, 0) });
        SetField(scroll, "materials", new[] { backgroundMaterial });

        GameObject menu = Make("MenuCtrl");
        MenuCtrl menuCtrl = menu.AddComponent<MenuCtrl>();

        GameObject stars = Make("Stars");
        for (int i = 1; i <= 8; i++) {
            // Star i sits at x = -490 + 140(i-1), so Star1 is at -490 and Star8 at 490. Its
            // stageNum i matches stage numbers 1 to 8 in Global.
            GameObject star = At(Make("Star" + i, stars), -490 + 140 * (i - 1), 0);
            star.AddComponent<StarCtrl>().stageNum = i;
            Sprite(star, "star");
            // This UIButton gets no handlers here.
            star.AddComponent<UIButton>();
            TweenRotation turn = star.AddComponent<TweenRotation>();
            // The rotation tween starts disabled and targets 360 degrees about z once enabled.
            turn.enabled = false;
            turn.to = new Vector3(0, 0, 360);
            // Each star gets an inactive HomeSign child.
            Make("HomeSign", star, false);
        }

        // One tap runs StartToShow, then StartToShowTutorial.
        Button("FirstTouch", null, true, menuCtrl, "StartToShow", "StartToShowTutorial");
        GameObject btnMenu = At(Button("BtnMenu", null, true, menuCtrl, "ShowMenu"), 520, 280);

        // The sidebar starts off screen at x 800, the tween's from value. Enabling the tween
        // slides it to 440 in 0.3 seconds.
        GameObject sideBar = At(Make("SideBar"), 800, 0);
        TweenPosition slide = sideBar.AddComponent<TweenPosition>();
        slide.enabled = false;
        slide.duration = 0.3f;
        slide.from = new Vector3(800, 0, 0);
        slide.to = new Vector3(440, 0, 0);
        Button("BtnBack", sideBar, true, menuCtrl, "SidebarBack");
        Button("BtnHelp", sideBar, true, menuCtrl, "ShowHelp");
        Button("BtnReview", sideBar, true, menuCtrl, "StartReview");
        Button("BtnShare", sideBar, true, menuCtrl, "StartShare");
        // The GlobalCtrl live when tapped: after a stage, this scene's copy has removed itself.
        Button("BtnReset", sideBar, true, null).GetComponent<UIButton>().onClick.Add(
            new EventDelegate(() => GameObject.FindWithTag("GlobalCtrl").GetComponent<GlobalCtrl>().ResetUser()));

        GameObject loading = Make("Loading", null, false);
        Sprite(loading, "loading01");
        // Loading starts inactive; its LoadingSpriteCtrl gets an interval of 0.1.
        loading.AddComponent<LoadingSpriteCtrl>().interval = 0.1f;

        GameObject tutorial = Make("Tutorial", null, false);
        // The tutorial starts inactive, and its disabled tween fades alpha to 1 in 0.3 seconds.
        TweenAlpha fade = tutorial.AddComponent<TweenAlpha>();
        fade.enabled = false;
        fade.to = 1;
        fade.duration = 0.3f;
        GameObject[] pages = new GameObject[13];
        for (int i = 0; i < pages.Length; i++) {
            pages[i] = Make("Page" + (i + 1), tutorial);
            // Only Page1 starts with fillAmount 1; Page2 to Page13 start at 0.
            Sprite(pages[i], "tutorial" + (i + 1)).fillAmount = i == 0 ? 1 : 0;
        }

        GameObject pageCircle = Make("PageCircle");
        Sprite(pageCircle, "pagecircle_off");
        // PageCircle is passed to Host.MarkPrefab and stored below as pageCirclePrefab.
        Host.MarkPrefab(pageCircle);

        menuCtrl.stars = stars;
        menuCtrl.sideBar = sideBar;
        menuCtrl.loadingScene = loading;
        menuCtrl.menuBtn = btnMenu;
        menuCtrl.tutorial = tutorial;
        menuCtrl.pageChangeSteps = 10;
        // pageCount, the pages array and the circles array all use 13, one per tutorial page.
        menuCtrl.pageCount = 13;
        menuCtrl.tutorialPages = pages;
        // The circle array starts with 13 null slots.
        menuCtrl.tutorialPagesCircles = new GameObject[13];
        menuCtrl.tutorialUI = Make("TutorialUI", tutorial);
        menuCtrl.btnClose = Button("BtnClose", tutorial, true, menuCtrl, "EndShowingTutorial");
        menuCtrl.btnNextPage = Button("BtnNextPage", tutorial, true, menuCtrl, "BtnShowNextPage");
        menuCtrl.btnPrePage = Button("BtnPrePage", tutorial, true, menuCtrl, "BtnShowPrePage");
        menuCtrl.pageCirclePrefab = pageCircle;
    }

    // ---- MainGame: the match-3 shooter ----

    static GameObject CubePrefab(string name, GameObject[] effects)
    {
        // The material is named after the lowercased prefab name: "Cube" gives "cube" and
        // "CubeLarge" gives "cubelarge".
        GameObject cube = Make(name);
        cube.AddComponent<Renderer>().material = new Material(name.ToLower());
        cube.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
        // Kinematic: it only makes the obstacle collider's triggers reach CubeCtrl.
        cube.AddComponent<Rigidbody>();
        CubeCtrl cubeCtrl = cube.AddComponent<CubeCtrl>();
        cubeCtrl.cubeTextures = new Texture[7];
        // Texture i is named after CubeType i in lower case, so SetType's (int) cast picks the
        // texture for its type.
        for (int i = 0; i < 7; i++) cubeCtrl.cubeTextures[i] = new Texture { name = ((GlobalConstants.CubeType)i).ToString().ToLower() };
        // The obstacle collider sits on a child with the same 0.4 box and starts disabled.
        // CubeCtrl ignores triggers while it is off.
        cubeCtrl.obsticleCollider = Make("ObsticleCollider", cube).AddComponent<BoxCollider>();
        cubeCtrl.obsticleCollider.size = new Vector3(0.4f, 0.4f, 0.4f);
        cubeCtrl.obsticleCollider.enabled = false;
        cubeCtrl.gaugeEffect = Make("GaugeEffect", cube, false);
        // Both cube prefabs share the three destroy effects; DestroyCube's size 0, 1 or 2 selects
        // one.
        cubeCtrl.destroyEffects = effects;
        cubeCtrl.effectLifeTime = 0.5f;
        Host.MarkPrefab(cube);
        return cube;
    }

    static GameObject ItemPrefab(string name)
    {
        GameObject item = Make(name);
        // Items are tagged "Item", and the sprite has the same name as the object.
        item.tag = "Item";
        Sprite(item, name);
        item.AddComponent<Rigidbody>();
        // The 60 by 60 box is in UI units, like the walls under UI Root.
        item.AddComponent<BoxCollider>().size = new Vector3(60, 60, 1);
        item.AddComponent<ItemCtrl>().basicSpeed = 100;
        Host.MarkPrefab(item);
        return item;
    }

    static GameObject Wall(string name, GameObject parent, float x, float y, float width, float height)
    {
        GameObject wall = At(Make(name, parent), x, y);
        // Every wall is 100 deep on z.
        wall.AddComponent<BoxCollider>().size = new Vector3(width, height, 100);
        return wall;
    }

    static void BuildMainGame()
    {
        // MainGame builds its own GlobalCtrl again, starting at stage 1.
        Global();

        GameObject camera = Make("Main Camera");
        // The MainCamera tag is what Camera.main, used by ShooterCtrl, finds.
        camera.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>().orthographicSize = 5;
        camera.AddComponent<Animator>();

        GameObject sound = Make("SoundCtrl");
        SoundCtrl soundCtrl = sound.AddComponent<SoundCtrl>();
        soundCtrl.sourceBGM = sound.AddComponent<AudioSource>();
        soundCtrl.bgm = new[] { new AudioClip { name = "bgm1" }, new AudioClip { name = "bgm2" }, new AudioClip { name = "bgm3" } };
        soundCtrl.bgm2 = new[] { new AudioClip { name = "bgm1_2" }, new AudioClip { name = "bgm2_2" }, new AudioClip { name = "bgm3_2" } };
        soundCtrl.sourceSEClear = Sound(sound, "se_clear");
        soundCtrl.sourceSECrash = Sound(sound, "se_crash");
        soundCtrl.sourceSEEngine = Sound(sound, "se_engine");
        soundCtrl.sourceSEWarp = Sound(sound, "se_warp");
        soundCtrl.sourceSEItem = Sound(sound, "se_item");
        soundCtrl.sourceSEGuage = Sound(sound, "se_gauge");
        soundCtrl.sourceSEClearDebris = new[] { Sound(sound, "se_debris0"), Sound(sound, "se_debris1"), Sound(sound, "se_debris2") };
        soundCtrl.sourceSEAttack = new[] { Sound(sound, "se_attack0"), Sound(sound, "se_attack1") };

        // Earth starts inactive at y -9 and is switched on through uiCtrl.playObjects. SlowDown
        // switches it to slowSpeed 2.
        GameObject earth = At(Make("Earth", null, false), 0, -9);
        earth.AddComponent<Renderer>().material = new Material("earth");
        EarthCtrl earthCtrl = earth.AddComponent<EarthCtrl>();
        earthCtrl.normalSpeed = 10;
        earthCtrl.slowSpeed = 2;

        GameObject gamePlane = Make("GamePlane");
        // With cubeOffsetLocal 0.6, column y sits at local x 0.6y. The 7 columns, 0 to 6, span
        // local 0 to 3.6, so a root at x -1.8 centres them on x 0, and row 0 sits at y 4.
        GameObject cubesRoot = At(Make("CubesRoot", gamePlane), -1.8f, 4);
        cubesRoot.AddComponent<CubeRootCtrl>().cubeOffsetLocal = 0.6f;
        cubesRoot.AddComponent<Animator>();
        GameObject indicator = Make("Indicator", cubesRoot);
        // The shooter starts inactive at y -4 and is one of the playObjects that UICtrl activates.
        GameObject shooter = At(Make("Shooter", gamePlane, false), 0, -4);
        indicator.AddComponent<IndicatorCtrl>().shooter = shooter;
        Make("IndicatorBall", indicator).AddComponent<IndicatorBallCtrl>();
        ShooterCtrl shooterCtrl = shooter.AddComponent<ShooterCtrl>();
        shooterCtrl.cubesRoot = cubesRoot;
        At(Make("StartPoint", shooter), 0, -0.5f);
        At(Make("EndPoint", shooter), 0, 12);
        shooterCtrl.bornPoint = At(Make("BornPoint", shooter), 0, 0.5f);
        // BornPoint sits 0.5 above the ship at half scale.
        shooterCtrl.bornPoint.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        shooterCtrl.body = Make("Body", shooter);
        shooterCtrl.rocketFire = Make("RocketFire", shooter, false);
        shooterCtrl.sparks = Make("Sparks", shooter, false);
        shooterCtrl.explosion = Make("Explosion", shooter, false);
        // BaseLine is at 4.3 and DeadLine at -2. NewBaseLine, at 4.25, starts inactive.
        GameObject baseLine = At(Make("BaseLine", gamePlane), 0, 4.3f);
        GameObject newBaseLine = At(Make("NewBaseLine", gamePlane, false), 0, 4.25f);
        GameObject deadLine = At(Make("DeadLine", gamePlane), 0, -2);
        GameObject warpHole = At(Make("WarpHole", gamePlane, false), 0, 6);
        Make("Obsticles", gamePlane);

        GameObject gameCtrlObject = Make("GameCtrl");
        gameCtrlObject.tag = "GameCtrl";
        // GameCtrl, UICtrl and ItemsCtrl share one object. It is tagged "GameCtrl" for FindWithTag
        // and named "GameCtrl" for Program.Grid.
        GameCtrl gameCtrl = gameCtrlObject.AddComponent<GameCtrl>();
        UICtrl uiCtrl = gameCtrlObject.AddComponent<UICtrl>();
        ItemsCtrl itemsCtrl = gameCtrlObject.AddComponent<ItemsCtrl>();

        GameObject ui = Make("UI Root");
        ui.AddComponent<UIRoot>().activeHeight = 640;
        Make("Items", ui);
        // Side walls at x ±568 and WallEnd at y -340 bound the UI area; ItemsCtrl gets the two
        // side walls.
        itemsCtrl.itemWallLeft = Wall("WallLeft", ui, -568, 0, 20, 2000);
        itemsCtrl.itemWallRight = Wall("WallRight", ui, 568, 0, 20, 2000);
        Wall("WallEnd", ui, 0, -340, 2000, 20);
        Wall("UISpaceship", ui, 0, -250, 200, 80);
        // BtnShoot starts inactive and is one of the playObjects.
        GameObject btnShoot = Button("BtnShoot", ui, false, gameCtrl, "ShootCube");
        uiCtrl.btnGauge = Button("BtnGauge", ui, true, gameCtrl, "TriggerGuage");
        GameObject pausePanel = Make("PausePanel", ui, false);
        uiCtrl.btnPause = Button("BtnPause", ui, true, gameCtrl, "GamePause");
        // After GamePause, a second handler opens the pause panel.
        uiCtrl.btnPause.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => pausePanel.SetActive(true)));
        uiCtrl.gauge = Sprite(Make("Gauge", ui), "gauge");
        // Three queue sprites, matching CubeQueueSize 3, start with empty names until
        // UpdateCubeQueue sets them.
        uiCtrl.queueSprites = new[] { Sprite(Make("Queue0", ui), ""), Sprite(Make("Queue1", ui), ""), Sprite(Make("Queue2", ui), "") };
        uiCtrl.timeBar = Sprite(Make("TimeBar", ui), "timebar");
        uiCtrl.gaugeBreath = Make("GaugeBreath", ui, false);
        uiCtrl.gaugeBreathLv2 = Make("GaugeBreathLv2", ui, false);
        uiCtrl.gaugeBreathLv3 = Make("GaugeBreathLv3", ui, false);
        uiCtrl.rez = Make("Rez", ui).AddComponent<UILabel>();
        uiCtrl.combo = Make("Combo", ui, false).AddComponent<UILabel>();
        uiCtrl.comboShowTime = 0.4f;
        uiCtrl.itemBarGauge = Make("ItemBarGauge", ui, false);
        uiCtrl.itemBarSame = Make("ItemBarSame", ui, false);
        uiCtrl.itemBarTime = Make("ItemBarTime", ui, false);
        uiCtrl.itemBarShowTime = 1;
        uiCtrl.pausePanel = pausePanel;
        // Resume runs GameResume, then GameBackNormalSpeed.
        Button("BtnResume", pausePanel, true, gameCtrl, "GameResume", "GameBackNormalSpeed");
        Button("BtnRestart", pausePanel, true, gameCtrl, "RestartGame");
        Button("BtnToMenu", pausePanel, true, gameCtrl, "BackMenu");
        Button("BtnHelp", pausePanel, true, gameCtrl, "StartHelp");
        uiCtrl.gameClear = Make("GameClear", ui, false);
        Button("BtnNext", uiCtrl.gameClear, true, gameCtrl, "GotoNextStage");
        uiCtrl.gameOver = Make("GameOver", ui, false);
        Button("BtnRetry", uiCtrl.gameOver, true, gameCtrl, "RestartGame");
        Button("BtnBackMenu", uiCtrl.gameOver, true, gameCtrl, "BackMenu");
        // Each of the four tutorial panels starts inactive with its own close button calling
        // EndTutorial. UICtrl picks one by stageNum - 1.
        uiCtrl.tutorials = new GameObject[4];
        for (int i = 0; i < 4; i++) {
            uiCtrl.tutorials[i] = Make("Tutorial" + (i + 1), ui, false);
            Button("BtnCloseTutorial", uiCtrl.tutorials[i], true, gameCtrl, "EndTutorial");
        }
        uiCtrl.help = Make("Help", ui, false);
        // Closing help runs GameResume, then EndTutorial.
        Button("BtnCloseHelp", uiCtrl.help, true, gameCtrl, "GameResume", "EndTutorial");
        // UICtrl.ShowGameObject activates these three objects together.
        uiCtrl.playObjects = new[] { earth, shooter, btnShoot };

        GameObject[] effects = new GameObject[3];
        for (int i = 0; i < 3; i++) {
            // CubeDestroy0 to CubeDestroy2 are marked as prefabs and handed to both cube prefabs.
            effects[i] = Make("CubeDestroy" + i);
            Host.MarkPrefab(effects[i]);
        }
        // Item generation intervals are bounded by 5 and 10.
        itemsCtrl.minGenerationInterval = 5;
        itemsCtrl.maxGenerationInterval = 10;
        itemsCtrl.prefab_itemGuage = ItemPrefab("ItemGauge");
        itemsCtrl.prefab_itemSame = ItemPrefab("ItemSame");
        itemsCtrl.prefab_itemTime = ItemPrefab("ItemTime");

        gameCtrl.hp = 3;
        gameCtrl.GridMaxX = 10;
        // GridMaxY bounds the column, since ShooterCtrl clamps its column to 0 through GridMaxY -
        // 1.
        gameCtrl.GridMaxY = 7;
        gameCtrl.CubeQueueSize = 3;
        gameCtrl.cubeBackLines = 2;
        gameCtrl.shootCubeSteps = 5;
        gameCtrl.cubeMoveTime = 0.2f;
        gameCtrl.addCubeLineTime = 0.3f;
        gameCtrl.cubeDestroyTime = 0.3f;
        gameCtrl.gameClearPrepareTime = 1;
        gameCtrl.gameClearShootTime = 0.5f;
        gameCtrl.itemGenerationDelay = 3;
        gameCtrl.itemTimeDuration = 5;
        gameCtrl.gaugeLevelNum = new[] { 5, 10, 20, 30 };
        // comboCoeff holds ten factors rising from 1 to 5.
        gameCtrl.comboCoeff = new[] { 1, 1.2f, 1.5f, 2, 2.5f, 3, 3.5f, 4, 4.5f, 5 };
        gameCtrl.bgmChangeLine = 6;
        gameCtrl.newGridMaxX = 12;
        gameCtrl.newGridMaxY = 9;
        gameCtrl.cubePrefab = CubePrefab("Cube", effects);
        gameCtrl.newCubePrefab = CubePrefab("CubeLarge", effects);
        gameCtrl.newCubeRootOffset = 0.5f;
        gameCtrl.newBgmChangeLine = 8;
        gameCtrl.baseLine = baseLine;
        gameCtrl.newBaseLine = newBaseLine;
        gameCtrl.deadLine = deadLine;
        // Eight star textures, star1 to star8, and eight normal maps, star1_n to star8_n.
        gameCtrl.starTexture = Textures("star{0}", 8);
        gameCtrl.starNormalMap = Textures("star{0}_n", 8);
        gameCtrl.earth = earth;
        gameCtrl.gamePlane = gamePlane;
        gameCtrl.cubesRoot = cubesRoot;
        gameCtrl.shooter = shooter;
        gameCtrl.warpHole = warpHole;
    }
}

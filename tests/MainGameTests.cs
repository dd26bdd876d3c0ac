/*
 * Plays whole stages of MainGame through pointer, key and button input, then checks the grid, the
 * shot queue, clears and combos, the gauge blast, line drops, pause, help, losing and winning.
 * Begin loads the scene and sets the stage before the first frame runs, so the grid, music and
 * tutorial the tests check follow that stage. _glCtrl and _gameCtrl are read from the loaded
 * scene, and _gameCtrl must be read again after a restart reloads it. Paint overwrites cube types
 * in the grid, Aim and Shoot drive the shooter the way a player would, and Rows counts filled rows
 * along column 0.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Type = GlobalConstants.CubeType;

public class MainGameTests : Play
{
    GlobalCtrl _glCtrl;
    GameCtrl _gameCtrl;

    // Starts MainGame at that stage; stages 1-4 have their tutorial closed unless asked.
    void Begin(int stage, bool closeTutorial = true, int clearCubeNum = 0)
    {
        Host.LoadFirstScene("MainGame");
        _glCtrl = Get<GlobalCtrl>("GlobalCtrl");
        _gameCtrl = Get<GameCtrl>("GameCtrl");
        _glCtrl.currentStage = _glCtrl.stages[stage - 1];
        // Lowering the clear target lets a single clear win the stage.
        if (clearCubeNum > 0) _glCtrl.currentStage.clearCubeNum = clearCubeNum;
        Host.RunFrames(1);
        // Stages past 4 start with no tutorial click.
        if (closeTutorial && stage <= 4) Click("BtnCloseTutorial");
    }

    // Paints the grid from row 0 (the base line) on; '.' leaves a cell as it is.
    void Paint(params string[] rows)
    {
        // rows[x] is grid row x and its characters are columns y; a letter's place in RYBGPS is
        // the CubeType value, so 'G' sets type 3, and "" leaves a row untouched.
        for (int x = 0; x < rows.Length; x++)
            for (int y = 0; y < rows[x].Length; y++)
                if (rows[x][y] != '.') Cube(x, y).SetType((Type)"RYBGPS".IndexOf(rows[x][y]));
    }

    CubeCtrl Cube(int x, int y) { return _gameCtrl.cubeGrid[x, y] == null ? null : _gameCtrl.cubeGrid[x, y].GetComponent<CubeCtrl>(); }

    CubeCtrl Ship() { return _gameCtrl.GetCurrentCube().GetComponent<CubeCtrl>(); }

    string Sprite(string name) { return Get<UISprite>(name).spriteName; }

    // Holds the pointer over that column (64 px a world unit, centred) for two frames.
    static Vector3 Aim(int column)
    {
        // Screen x is the column's world x times 64, plus 568. If the root stood at 0 with an
        // offset of 0.5, column 5 would give 568 + 64 × 2.5 = 728. y stays 100 for every column.
        Vector3 at = new Vector3(568 + 64 * (Find("CubesRoot").transform.position.x + column * Get<CubeRootCtrl>("CubesRoot").cubeOffsetLocal), 100, 0);
        Host.SetPointer(at, true);
        Host.RunFrames(2);
        return at;
    }

    // Aims, lets go, then shoots and waits for the grid to settle.
    void Shoot(int column, Type type, float settle = 1.5f)
    {
        // Releases the pointer where Aim held it. The ship's type is set after aiming, so the
        // queue's random type never decides the shot.
        Host.SetPointer(Aim(column), false);
        Host.RunFrames(1);
        Ship().SetType(type);
        Click("BtnShoot");
        Wait(settle);
    }

    // Adds that many lines at the base through the Space key, a frame each.
    static void AddLines(int count)
    {
        for (int i = 0; i < count; i++) {
            // Each release adds one line, so each press needs its own frame.
            Host.ReleaseKey(KeyCode.Space);
            Host.RunFrames(1);
        }
    }

    /// <summary>
    /// A row counts as filled when its column 0 holds a cube; only x below GridMaxX is checked.
    /// </summary>
    int Rows() { return Enumerable.Range(0, _gameCtrl.GridMaxX).Count(x => Cube(x, 0) != null); }

    [Fact]
    public void StageStartsWithItsGridQueueUiMusicAndTutorialOnce()
    {
        Begin(1, closeTutorial: false);
        Assert.Equal(3, Rows());
        // A new stage's third row holds only the first three CubeType values, R, Y and B.
        for (int y = 0; y < 7; y++) Assert.True((int)Cube(2, y).type < 3);
        Assert.Null(Cube(3, 0));
        Assert.Equal(Ship().type.ToString(), Sprite("Queue0"));
        Assert.NotEqual("", Sprite("Queue2"));
        Assert.Equal(0, Get<UISprite>("Gauge").fillAmount);
        Assert.Equal("0%", Get<UILabel>("Rez").text);
        Assert.Equal("star1", Find("Earth").renderer.material.GetTexture("_MainTex").name);
        Assert.True(Printed("audio play: bgm1"));

        Assert.True(Find("Tutorial1").activeSelf);
        AssertPlayObjectsShown(false);
        // With play running, a line drops by 12.5 s, so still having 3 rows after 13 s shows the
        // grid holds while the tutorial is up.
        Wait(13);
        Assert.Equal(3, Rows());
        Click("BtnCloseTutorial");
        Assert.False(Find("Tutorial1").activeSelf);
        AssertPlayObjectsShown(true);
        Assert.Equal(1, PlayerPrefs.GetInt("user_tutorial1"));

        Click("BtnPause");
        Click("BtnRestart");
        Wait(0.6f);
        // The restart reloads the scene, so the old GameCtrl reference is stale.
        _gameCtrl = Get<GameCtrl>("GameCtrl");
        // The flag saved on close keeps the tutorial from showing again.
        Assert.False(Find("Tutorial1").activeSelf);
        AssertPlayObjectsShown(true);
        Assert.Equal(3, Rows());
    }

    static void AssertPlayObjectsShown(bool shown)
    {
        // Hidden play objects are expected not to be found by name at all.
        foreach (string name in new[] { "Earth", "Shooter", "BtnShoot" }) Assert.Equal(shown, GameObject.Find(name) != null);
    }

    [Fact]
    public void LaterStagesUseTheLargeGridMovingLeftAndRightAndTheirMusic()
    {
        Begin(7);
        Assert.Equal(12, _gameCtrl.GridMaxX);
        Assert.Equal(9, _gameCtrl.GridMaxY);
        Assert.Equal(6, Rows());
        Assert.StartsWith("CubeLarge", Cube(0, 8).name);
        Assert.True(Find("NewBaseLine").activeSelf);
        Assert.False(Find("BaseLine").activeSelf);
        Animator grid = Get<Animator>("CubesRoot");
        Assert.Contains("MoveLeftRight", grid.triggers);
        // On this stage the grid's side-to-side motion runs at animator speed 0.8.
        Assert.Equal(0.8f, grid.speed);
        Assert.True(Printed("audio play: bgm3"));
        Assert.False(Find("Tutorial4").activeSelf);
    }

    [Fact]
    public void ShotFliesIntoTheAimedColumnAndTheQueueMovesOn()
    {
        Begin(1);
        Paint("GPGPGPG", "PGPGPGP", "GPGPGPG");
        Aim(5);
        // Aiming picks column 5, and the indicator marks the first empty cell in it: row 3, above
        // the three painted rows.
        Assert.Equal(5, Get<ShooterCtrl>("Shooter").shootCoord.y);
        Assert.Equal(Get<CubeRootCtrl>("CubesRoot").GetLocalPos(new GlobalConstants.Coord { x = 3, y = 5 }).ToString(), Find("Indicator").transform.localPosition.ToString());

        string next = Sprite("Queue1"), last = Sprite("Queue2");
        Assert.NotEqual(Sprite("Queue0"), next);
        CubeCtrl shot = Ship();
        Click("BtnShoot");
        // A second tap while the shot is in flight is ignored, so there is only one attack sound.
        Click("BtnShoot");
        Assert.Single(Host.Lines, l => l.StartsWith("audio play: se_attack"));
        // Four frames are enough for the cube to land. The ship then takes Queue1's type and the
        // queue shifts by one.
        Host.RunFrames(4);
        Assert.Same(shot, Cube(3, 5));
        Assert.Equal(next, Ship().type.ToString());
        Assert.Equal(next, Sprite("Queue0"));
        Assert.Equal(last, Sprite("Queue1"));
    }

    [Fact]
    public void ThreeConnectedClearTwoDoNot()
    {
        Begin(1);
        Paint("GPGPGPG", "PGPGPGP", "GRPGPGP");
        // The red lands at (3, 1) beside the red at (2, 1). Only two are connected, so nothing
        // clears.
        Shoot(1, Type.Cube_Red);
        Assert.Equal(Type.Cube_Red, Cube(3, 1).type);
        Assert.Equal("0%", Get<UILabel>("Rez").text);

        // The second red lands at (4, 1), making three, and all three go; the green at (1, 1) is
        // left alone.
        Shoot(1, Type.Cube_Red);
        Assert.Null(Cube(2, 1));
        Assert.Equal(Type.Cube_Green, Cube(1, 1).type);
        Assert.Equal("15%", Get<UILabel>("Rez").text);
        Assert.True(Printed("audio play: se_debris0"));
    }

    [Fact]
    public void AChainOfClearsDropsCubesAndCountsAsACombo()
    {
        Begin(1);
        Paint("YGPGPGP", "YPGPGPG", "RRPGPGP");
        // The yellow lands at (3, 0) next to a red, so it does not clear yet.
        Shoot(0, Type.Cube_Yellow);
        // This red completes (2, 0), (2, 1) and (3, 1). Once they go, the yellow is expected to
        // drop to (2, 0) onto the yellows at (1, 0) and (0, 0) and clear as the second link. The
        // short settle catches the combo label before it hides.
        Shoot(1, Type.Cube_Red, 0.1f);
        Wait(0.6f);
        Assert.Equal("2 Combo", Get<UILabel>("Combo").text);
        Wait(2);
        Assert.Null(Cube(0, 0));
        Assert.Equal(Type.Cube_Purple, Cube(1, 1).type);
        Assert.Equal("35%", Get<UILabel>("Rez").text);
        Assert.False(Find("Combo").activeSelf);
    }

    [Fact]
    public void SpecialStageTurnsTheLandedCubeSpecial()
    {
        Begin(2);
        Paint("GPGPGPG", "PYGPGPG", "GYPGPGP");
        // The yellow shot makes three yellows in column 1. The test expects a special cube left at
        // (1, 1), the cell above it empty and the purple at (1, 0) untouched.
        Shoot(1, Type.Cube_Yellow);
        Assert.Equal(Type.Cube_Special_A, Cube(1, 1).type);
        Assert.Null(Cube(2, 1));
        Assert.Equal(Type.Cube_Purple, Cube(1, 0).type);
    }

    [Fact]
    public void ClearsFillTheGaugeAndTheArmedShotBlastsItsShape()
    {
        Begin(1);
        Paint("GPGPGPG", "PGPGPGP", "RRRRRRG");
        // Joining the six reds of row 2 clears seven cubes and fills one of the gauge's four
        // levels.
        Shoot(0, Type.Cube_Red);
        Assert.Equal(0.25f, Get<UISprite>("Gauge").fillAmount);

        Click("BtnGauge");
        Assert.True(Printed("audio play: se_gauge"));
        Assert.True(Ship().gaugeEffect.activeSelf);
        Assert.False(Get<UIButton>("BtnGauge").enabled);

        // The armed blue shot clears its blast shape: row 2 goes, including the green at (2, 6),
        // and two rows remain. The gauge is spent and the button is enabled again.
        Shoot(0, Type.Cube_Blue);
        Assert.Equal(2, Rows());
        Assert.Null(Cube(2, 6));
        Assert.Equal(0, Get<UISprite>("Gauge").fillAmount);
        Assert.True(Get<UIButton>("BtnGauge").enabled);
    }

    [Fact]
    public void LinesDropOnTimeSwitchTheMusicAndLoseAtTheBottom()
    {
        Begin(1);
        // On stage 1 the first line drops within 12.5 s.
        Wait(12.5f);
        Assert.Equal(4, Rows());
        Host.ReleaseKey(KeyCode.Space);
        Host.RunFrames(1);
        Host.ReleaseKey(KeyCode.Space);
        // Two added lines plus one timed drop bring the grid close enough to the bottom for the
        // pressure music.
        Wait(12.5f);
        Assert.True(Printed("audio play: bgm1_2"));

        // Key A is expected to shrink the ship's cube to scale 0.45.
        Host.ReleaseKey(KeyCode.A);
        Host.RunFrames(1);
        Assert.Equal(0.45f, _gameCtrl.GetCurrentCube().transform.localScale.x, 3);

        AddLines(1);
        // One more added line and one more timed drop reach the losing row.
        Wait(12.5f);
        Assert.True(Printed("audio play: se_crash"));
        Assert.True(Find("GameOver").activeSelf);
        Assert.True(Find("Explosion").activeSelf);
        Assert.False(Get<UIButton>("BtnPause").enabled);
        Click("BtnBackMenu");
        // The scene change comes about half a second after the tap.
        Wait(0.6f);
        Assert.True(Printed("scene loaded: Menu"));
    }

    [Fact]
    public void AShotThatFillsTheLosingRowLosesEvenWhenItsClearsReachTheTarget()
    {
        Begin(1, clearCubeNum: 3);
        Paint("", "", "BB");
        Shoot(0, Type.Cube_Yellow);
        Shoot(1, Type.Cube_Yellow);
        AddLines(4);
        // After the yellows and the four added lines, this puts three reds in column 1 at rows 5,
        // 6 and 7.
        Paint("", "", "", "", ".G", "GRG", "GRG", "BR");
        // This shot fills the losing row. The reds clear, which meets the target of 3, but the
        // loss takes precedence: there is no GameClear and no unlock.
        Shoot(0, Type.Cube_Yellow);
        Assert.Null(Cube(7, 1));
        Assert.True(Find("GameOver").activeSelf);
        Assert.False(Find("GameClear").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("user_stage"));
    }

    [Fact]
    public void AFullGaugeBlastEmptiesThePressureRowAndTheStageMusicComesBack()
    {
        Begin(1);
        AddLines(3);
        Shoot(3, Type.Cube_Purple);
        Assert.True(Printed("audio play: bgm1_2"));
        // Four gauge messages fill all four levels, so the blast covers the whole pressure area.
        for (int i = 0; i < 4; i++) Find("GameCtrl").SendMessage("UserItemGauge");
        Click("BtnGauge");
        Shoot(3, Type.Cube_Purple, 2);
        Assert.Equal(0, Rows());
        // With the rows gone, the last music started is the stage's normal track again.
        Assert.Equal("audio play: bgm1", Host.Lines.Last(l => l.StartsWith("audio play: bgm")));
    }

    [Fact]
    public void WinningShowsGameClearUnlocksAndFliesToTheNextStage()
    {
        Begin(1, clearCubeNum: 3);
        // An item is made before the win so the test can check that the clear removes it.
        Item();
        Paint("GPGPGPG", "PGPGPGP", "RRPGPGP");
        Shoot(0, Type.Cube_Red);
        Assert.True(Find("GameClear").activeSelf);
        Assert.True(Printed("audio play: se_clear"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Item"));
        Assert.Equal(2, PlayerPrefs.GetInt("user_stage"));

        Click("BtnNext");
        Assert.True(Printed("audio play: se_engine"));
        Assert.True(Find("RocketFire").activeSelf);
        // The order is rocket fire, the warp hole after 1.1 s, the warp sound 0.5 s later, and
        // stage 2's scene 0.5 s after that.
        Wait(1.1f);
        Assert.True(Find("WarpHole").activeSelf);
        Wait(0.5f);
        Assert.True(Printed("audio play: se_warp"));
        Wait(0.5f);
        Assert.Equal(2, Get<GlobalCtrl>("GlobalCtrl").currentStage.stageNum);
        Assert.Equal(2, Host.Lines.Count(l => l == "scene loaded: MainGame"));
    }

    [Fact]
    public void ReplayingAnEarlierStageDoesNotUnlockAndTheLastStageLeadsToMenu()
    {
        // Stage 8 is the last. user_stage stays 1, so replaying it unlocks nothing.
        Begin(8, clearCubeNum: 2);
        Paint("GPGPGPGPG", "PGPGPGPGP", "GPGPGPGPG", "PGPGPGPGP", "GPGPGPGPG", "RRPGPGPGP");
        Shoot(0, Type.Cube_Red);
        Assert.True(Find("GameClear").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("user_stage"));
        Click("BtnNext");
        // From the last stage, Next leads to Menu instead of to another stage.
        Wait(2.2f);
        Assert.True(Printed("scene loaded: Menu"));
    }

    void Item()
    {
        Get<ItemsCtrl>("GameCtrl").GenerateItem(GlobalConstants.ItemType.ItemType_Same);
    }

    [Fact]
    public void PauseStopsPlayAndItsTimeDoesNotCountTowardTheDrop()
    {
        Begin(4);
        Wait(8);
        Item();
        Click("BtnPause");
        Assert.True(Find("PausePanel").activeSelf);
        // Pause halts the grid animator and falling items, and freezes the time bar.
        Assert.Equal(0, Get<Animator>("CubesRoot").speed);
        Assert.Equal(Vector3.zero, GameObject.FindWithTag("Item").GetComponent<Rigidbody>().velocity);
        float bar = Get<UISprite>("TimeBar").fillAmount;
        Wait(10);
        Assert.Equal(bar, Get<UISprite>("TimeBar").fillAmount);

        Click("BtnResume");
        Assert.False(Find("PausePanel").activeSelf);
        // Resuming restores stage 4's grid speed of 0.5.
        Assert.Equal(0.5f, Get<Animator>("CubesRoot").speed);
        Assert.NotEqual(Vector3.zero, GameObject.FindWithTag("Item").GetComponent<Rigidbody>().velocity);
        Wait(1);
        // Only the 8 s before the pause and the time after it count. The drop comes between 9 and
        // 10.5 s of play, not during the 10 s paused.
        Assert.Equal(4, Rows());
        Wait(1.5f);
        Assert.Equal(5, Rows());

        Click("BtnPause");
        Click("BtnToMenu");
        Wait(0.6f);
        Assert.True(Printed("scene loaded: Menu"));
    }

    [Fact]
    public void HelpOpensFromThePauseMenuAndClosingItResumesPlay()
    {
        Begin(5);
        Click("BtnPause");
        Click("BtnHelp");
        Assert.True(Find("Help").activeSelf);
        Click("BtnCloseHelp");
        Assert.False(Find("Help").activeSelf);
        Assert.False(Find("PausePanel").activeSelf);
        // Closing help resumes play without going back through the pause panel, and a line drops
        // within the next 9.5 s.
        Assert.False(_gameCtrl.GetGamePause());
        Wait(9.5f);
        Assert.Equal(6, Rows());
    }

    [Fact]
    public void ObstacleHitsCostHpAndTheLastOneLoses()
    {
        Begin(1);
        GameObject ctrl = GameObject.Find("GameCtrl");
        // Meteor hit, common-ship hit, meteor hit: the first two leave the game running and the
        // third loses, so three hits of either kind end the game.
        ctrl.SendMessage("ObsticleHitByMeteor");
        Assert.Contains("Shake", Get<Animator>("Main Camera").triggers);
        Assert.True(Find("Sparks").activeSelf);
        ctrl.SendMessage("ObsticleHitCommonShip");
        Assert.False(Find("GameOver").activeSelf);
        ctrl.SendMessage("ObsticleHitByMeteor");
        Assert.True(Find("GameOver").activeSelf);
    }

    [Fact]
    public void AMeteorInTheFlightPathStopsTheShot()
    {
        Begin(1);
        GameObject meteor = new GameObject("Meteor") { tag = "Meteor" };
        // Set under CubesRoot, the cube keeps its local place at the ship and flies from there.
        meteor.transform.position = new Vector3(-0.9f, 3.35f, 0);
        // The collider is small, so only a shot flying right through this point meets it.
        meteor.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
        meteor.AddComponent<Rigidbody>();
        meteor.AddComponent<MeteorCtrl>();
        string next = Sprite("Queue1");
        CubeCtrl shot = Ship();
        Click("BtnShoot");
        // Within six frames the shot is destroyed and nothing lands at (3, 3), yet the queue still
        // moves on.
        Host.RunFrames(6);
        Assert.True(shot == null);
        Assert.Null(Cube(3, 3));
        Assert.Equal(next, Ship().type.ToString());
        Assert.Equal(next, Sprite("Queue0"));
    }

    [Fact]
    public void ThePlanetAndTheIndicatorBallTurnEveryFrame()
    {
        Begin(1);
        Quaternion earth = Find("Earth").transform.localRotation, ball = Find("IndicatorBall").transform.localRotation;
        // One frame is enough for both rotations to change.
        Host.RunFrames(1);
        Assert.NotEqual(earth, Find("Earth").transform.localRotation);
        Assert.NotEqual(ball, Find("IndicatorBall").transform.localRotation);
    }
}

/*
 * Drives the MainGame scene frame by frame to check when items appear, which kinds the stage
 * weights give, how an item moves, and what each of the three kinds does once the ship takes it.
 * Begin loads stage 1 and closes its tutorial. Spawns records each newly seen Item-tagged object
 * with the time it appeared. Make adds an item directly through ItemsCtrl.GenerateItem so a test
 * can place it. Spawns and Make share _seen, so an item placed by hand is never counted as a
 * spawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using T = GlobalConstants.ItemType;

public class ItemTests : Play
{
    /// <summary>
    /// Every Item object already counted. HashSet.Add returning false is what keeps Spawns from
    /// recording the same item again on later frames.
    /// </summary>
    readonly HashSet<GameObject> _seen = new HashSet<GameObject>();
    /// <summary>
    /// The kind of each spawned item, in the order Spawns saw them.
    /// </summary>
    readonly List<T> _kinds = new List<T>();

    static GameCtrl Game { get { return Get<GameCtrl>("GameCtrl"); } }

    static GlobalConstants.ItemChance Chance(T type, int chance) { return new GlobalConstants.ItemChance { type = type, chance = chance }; }

    // Stage 1 as the program starts it (item weights replaced if given), tutorial closed.
    static GlobalCtrl Begin(GlobalConstants.ItemChance[] chances = null)
    {
        Host.LoadFirstScene("MainGame");
        GlobalCtrl g = Get<GlobalCtrl>("GlobalCtrl");
        // The weights are swapped before any frame runs.
        if (chances != null) g.currentStage.itemsChance = chances;
        Host.RunFrames(1);
        Click("BtnCloseTutorial");
        return g;
    }

    // Runs frame by frame; the times at which new items appear.
    List<float> Spawns(float seconds)
    {
        List<float> times = new List<float>();
        // Assumes 60 frames a second: 40 s gives 2400 frames, 4.95 s rounds to 297 and 0.1 s to 6,
        // so each reported time is within a frame of the real one.
        for (int i = (int)Math.Round(seconds * 60); i > 0; i--) {
            Host.RunFrames(1);
            foreach (GameObject go in GameObject.FindGameObjectsWithTag("Item"))
                if (_seen.Add(go)) { times.Add(Time.time); _kinds.Add(go.GetComponent<ItemCtrl>().type); }
        }
        return times;
    }

    // An item made as Update makes it, moved to x,y in the UI.
    GameObject Make(T type, float x, float y)
    {
        Get<ItemsCtrl>("GameCtrl").GenerateItem(type);
        // Takes the last Item in the tag search as the one just made, which relies on that search
        // listing objects in creation order.
        GameObject item = GameObject.FindGameObjectsWithTag("Item").Last();
        item.transform.localPosition = new Vector3(x, y, 0);
        // Marked as seen so a later Spawns call does not report it.
        _seen.Add(item);
        return item;
    }

    // An item put onto the ship: it is taken in the next frame.
    void Pick(T type) { Make(type, 0, -250); Host.RunFrames(1); }

    static int SeItem() { return Host.Lines.Count(l => l == "audio play: se_item"); }

    // Degrees a second the planet turns about its up axis over the next half second.
    static float Spin()
    {
        Transform earth = Find("Earth").transform;
        Quaternion q = earth.rotation;
        Wait(0.5f);
        // The relative rotation over 0.5 s has a y component of sin(θ/2) for a turn about the up
        // axis, so asin gives θ/2 in radians. Converted to degrees and multiplied by 4, this is θ
        // per second. For example, 5° in the half second gives y = sin 2.5°, and 2.5 × 4 = 10.
        return 4 * (float)(Math.Asin(Math.Abs((Quaternion.Inverse(q) * earth.rotation).y)) * 180 / Math.PI);
    }

    static GameObject Meteor(float y)
    {
        GameObject m = new GameObject("Meteor") { tag = "Meteor" };
        m.transform.parent = Find("Obsticles").transform;
        m.transform.localPosition = new Vector3(0, y, 0);
        // Drifts sideways at 0.5 units a second; the time-item test checks that this speed comes
        // back after the hold.
        m.AddComponent<Rigidbody>().velocity = new Vector3(0.5f, 0, 0);
        m.AddComponent<MeteorCtrl>();
        return m;
    }

    [Fact]
    public void ItemsStartTheDelayAfterEachStageStartsThenComeEveryFiveToNineSeconds()
    {
        Begin();
        List<float> t = Spawns(40);
        // The window is 8 to 12 s plus 0.1 s of frame slack.
        Assert.InRange(t[0], 8, 12.1f);
        // Each gap is 5 to 9 s, with the same slack.
        for (int i = 1; i < t.Count; i++) Assert.InRange(t[i] - t[i - 1], 5, 9.1f);
        // If the first item came at the latest, 12.1 s, and three gaps of 9.1 s followed, the
        // fourth would come by 39.4 s, so 40 s must show at least four.
        Assert.True(t.Count >= 4);
        // The default stage-1 weights are expected to give only gauge items.
        Assert.All(_kinds, k => Assert.Equal(T.ItemType_Gauge, k));

        // A retried stage starts 0.5 s after the tap, at a late Time.time.
        Click("BtnPause");
        Click("BtnRestart");
        // Time.time keeps counting across the restart, so the stage starts at the tap time plus
        // the 0.5 s delay.
        float start = Time.time + 0.5f;
        Assert.InRange(Spawns(13)[0] - start, 8, 12.1f);
    }

    [Fact]
    public void Stage3sFirstWaitCanBeThreeSecondsLonger()
    {
        GlobalCtrl g = Begin();
        g.currentStage = g.stages[2];
        g.user.tutorial3 = 1;
        Click("BtnPause");
        Click("BtnRestart");
        UnityEngine.Random.seed = 6; // the new ItemsCtrl.Awake draws 11 of 5..11 (never > 9 off stage 3)
        float start = Time.time + 0.5f;
        // That is 11 + 3 = 14 s after the start, give or take a frame.
        Assert.InRange(Spawns(16)[0] - start, 12.5f, 14.1f);
    }

    [Fact]
    public void AStageWhoseOnlyWeightIsSameGivesSameItems()
    {
        // Total 1, roll 1: only Same's band (0, 1] holds it.
        Begin(new[] { Chance(T.ItemType_Gauge, 0), Chance(T.ItemType_Same, 1), Chance(T.ItemType_Time, 0) });
        Assert.True(Spawns(40).Count >= 4);
        Assert.All(_kinds, k => Assert.Equal(T.ItemType_Same, k));
    }

    [Fact]
    public void AStageWithNoItemChancesMakesNoItems()
    {
        Begin(new GlobalConstants.ItemChance[0]);
        Assert.Empty(Spawns(30)); // and no exception (Play checks)
    }

    [Fact]
    public void NoItemsComeWhilePausedWhileTheTimeItemHoldsOrAfterTheEnd()
    {
        Begin();
        Click("BtnPause");
        Assert.Empty(Spawns(20));
        // Resumed with an item overdue, and a time item taken in the same frame.
        Host.Click(GameObject.Find("BtnResume"));
        Make(T.ItemType_Time, 0, -250);
        // The time item's five-second hold keeps the overdue item back; it then appears within the
        // next 0.1 s.
        Assert.Empty(Spawns(4.95f));
        Assert.Single(Spawns(0.1f));

        // Three meteor hits end the game.
        for (int i = 0; i < 3; i++) Game.ObsticleHitByMeteor();
        Assert.True(Find("GameOver").activeSelf);
        Assert.Empty(Spawns(20));
    }

    [Fact]
    public void AnItemFallsBouncesOffTheSidesAndGoesAtTheEndOrOnTheShipAfterOneEffect()
    {
        Begin();
        GameObject item = Make(T.ItemType_Gauge, 0, 200);
        Rigidbody body = item.GetComponent<Rigidbody>();
        Vector3 v = body.velocity;
        // Items fall at 100 local units a second, so one second brings this item from y 200 to
        // about 100.
        Assert.Equal(-100, v.y);
        Assert.InRange(Math.Abs(v.x), 60, 200);
        Wait(1);
        Assert.InRange(item.transform.localPosition.y, 99, 101);

        // Put just past the side the item is moving toward. The following frames must flip its x
        // velocity and bring it back inside.
        item.transform.localPosition = new Vector3(Math.Sign(v.x) * 530, 100, 0);
        Wait(0.2f);
        Assert.Equal(-v.x, body.velocity.x);
        Assert.InRange(Math.Abs(item.transform.localPosition.x), 490, 520);

        // This is below the bottom and away from the ship, so the item is removed with no effect
        // and no sound.
        item.transform.localPosition = new Vector3(400, -260, 0);
        Wait(0.5f);
        Assert.True(item == null);
        Assert.Equal(0, Get<UISprite>("Gauge").fillAmount);
        Assert.Equal(0, SeItem());

        // From y -150, half a second of falling brings the item to the ship. It is taken, giving
        // one gauge level and one pickup sound.
        item = Make(T.ItemType_Gauge, 0, -150);
        Wait(0.5f);
        Assert.True(item == null);
        Assert.Equal(0.25f, Get<UISprite>("Gauge").fillAmount);
        Assert.Equal(1, SeItem());
    }

    [Fact]
    public void GaugeItemsRaiseTheGaugeOneLevelUpToFourWithItsBreath()
    {
        Begin();
        string[] breath = { "GaugeBreathLv2", "GaugeBreathLv3", "GaugeBreath" };
        for (int n = 1; n <= 5; n++) {
            Pick(T.ItemType_Gauge);
            // The fifth pick stays at level 4. breath[b] shows only at level b + 2, so level 1
            // shows none and level 4 shows GaugeBreath.
            int level = Math.Min(n, 4);
            Assert.Equal(level / 4f, Get<UISprite>("Gauge").fillAmount);
            for (int b = 0; b < 3; b++) Assert.Equal(b + 2 == level, Find(breath[b]).activeSelf);
            Assert.Equal(n, SeItem());
            Assert.True(Find("ItemBarGauge").activeSelf);
        }
        // The item bar hides about a second after the last pick.
        Wait(1.1f);
        Assert.False(Find("ItemBarGauge").activeSelf);
    }

    [Fact]
    public void ASameItemTurnsTheQueueIntoTheColourOfTheShipsCube()
    {
        Begin();
        GlobalConstants.CubeType type = Find("currentCube").GetComponent<CubeCtrl>().type;
        // Queue1 differs before the pick, so the matching sprites afterwards show the item changed
        // them.
        Assert.NotEqual(type.ToString(), Get<UISprite>("Queue1").spriteName);
        Pick(T.ItemType_Same);
        for (int i = 0; i < 3; i++) Assert.Equal(type.ToString(), Get<UISprite>("Queue" + i).spriteName);
        Assert.True(Find("ItemBarSame").activeSelf);
        for (int i = 0; i < 2; i++) {
            Click("BtnShoot");
            Wait(1);
            Assert.Equal(type, Game.GetCurrentCube().GetComponent<CubeCtrl>().type);
        }
    }

    [Fact]
    public void ATimeItemHoldsLinesItemsMeteorsAndTheGridFiveSecondsAndSlowsThePlanet()
    {
        Begin();
        // The object in grid cell (0, 0), kept to tell later whether a new line has pushed in.
        GameObject row0 = Game.cubeGrid[0, 0];
        Rigidbody item = Make(T.ItemType_Gauge, 300, 100).GetComponent<Rigidbody>();
        GameObject above = Meteor(0), below = Meteor(-3);
        Assert.InRange(Spin(), 9, 11);
        Vector3 v = item.velocity;
        Pick(T.ItemType_Time);
        // The meteor at local y -3 is removed by the time item, while the one at y 0 is only
        // stopped.
        Assert.True(below == null);
        Assert.Equal(Vector3.zero, item.velocity);
        Assert.Equal(Vector3.zero, above.GetComponent<Rigidbody>().velocity);
        Assert.Equal(0, Get<Animator>("CubesRoot").speed);
        // The normal turn is about 10° a second; while held it is about 2.
        Assert.InRange(Spin(), 1.5f, 2.5f);
        // With Spin's 0.5 s plus 4.3 s, the bar still shows 4.8 s after the pick and is gone by
        // 5.1 s.
        Wait(4.3f);
        Assert.True(Find("ItemBarTime").activeSelf);
        Wait(0.3f);
        Assert.False(Find("ItemBarTime").activeSelf);
        Assert.Equal(v, item.velocity);
        Assert.Equal(0.5f, above.GetComponent<Rigidbody>().velocity.x);
        Assert.Equal(1, Get<Animator>("CubesRoot").speed);
        Assert.InRange(Spin(), 9, 11);

        // Runs to Time.time 16.9. The line drop, pushed back by the hold, has not come yet, and it
        // comes by 17.2.
        Wait(16.9f - Time.time);
        Assert.Same(row0, Game.cubeGrid[0, 0]);
        Wait(0.3f);
        Assert.NotSame(row0, Game.cubeGrid[0, 0]);
    }
}

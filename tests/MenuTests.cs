/*
 * Drives the Menu scene through the Play harness and checks what it saves, shows and loads.
 * OpenMenu seeds the prefs before the scene starts. Turn and Swipe run enough frames for a page
 * turn to finish. Circles and Saved reduce the tutorial pager and the prefs file to short strings
 * that the assertions compare. Each test starts from a fresh host and prefs file, and the tests
 * run one after another.
 */
using System;
using System.IO;
using AnimationOrTween;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    const string Store = "https://play.google.com/store/apps/details?id=APP_ID_PLACEHOLDER";

    /// <summary>
    /// With stage 0 nothing is written, so the menu meets an empty prefs file and takes its
    /// first-start path; a positive stage marks the user as inited with that stage and tutorial0
    /// flag.
    /// </summary>
    static void OpenMenu(int stage, int tutorial0)
    {
        if (stage > 0) {
            PlayerPrefs.SetInt("user_inited", 1);
            PlayerPrefs.SetInt("user_stage", stage);
            PlayerPrefs.SetInt("user_tutorial0", tutorial0);
        }
        Host.LoadFirstScene("Menu");
        // One frame lets the scene's start-up code run before the test inspects it.
        Host.RunFrames(1);
    }

    static StarCtrl Star(int i) { return Get<StarCtrl>("Star" + i); }

    static string Circles()
    {
        string s = "";
        // Each child sprite adds one character, 1 for pagecircle_on and 0 otherwise, so with
        // thirteen circles the second page reads 0100000000000.
        foreach (UISprite c in Find("TutorialUI").GetComponentsInChildren<UISprite>()) s += c.spriteName == "pagecircle_on" ? "1" : "0";
        return s;
    }

    static void Turn(string button)
    {
        Click(button);
        // Eleven frames after the click let the page turn end before Circles is read or the next
        // turn starts.
        Host.RunFrames(11);
    }

    static void Swipe(float dx)
    {
        // Presses at x 600 and releases one frame later at 600 + dx; a negative dx such as -100
        // moves forward a page and a positive one moves back.
        Host.SetPointer(new Vector3(600, 300, 0), true);
        Host.RunFrames(1);
        Host.SetPointer(new Vector3(600 + dx, 300, 0), false);
        Host.RunFrames(12);
    }

    static string Saved()
    {
        // Joins the prefs file lines with spaces and strips the user_ prefix, so the defaults read
        // as inited=1 stage=1 tutorial0=0 and so on.
        return string.Join(" ", File.ReadAllLines(Environment.GetEnvironmentVariable("PLAYER_PREFS"))).Replace("user_", "");
    }

    static int SdkCount()
    {
        return Array.FindAll(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "GreeDistSDK").Length;
    }

    [Fact]
    public void FirstStartSavesDefaultsRestartReadsThemResetClearsTutorials()
    {
        OpenMenu(0, 0);
        // A first start writes inited, stage 1 and all five tutorial flags cleared.
        Assert.Equal("inited=1 stage=1 tutorial0=0 tutorial1=0 tutorial2=0 tutorial3=0 tutorial4=0", Saved());

        PlayerPrefs.SetInt("user_stage", 3);
        for (int i = 0; i <= 4; i++) PlayerPrefs.SetInt("user_tutorial" + i, 1);
        // The prefs file survives the host reset, so the second OpenMenu(0, 0) reads stage 3 and
        // the flags set above instead of writing defaults.
        Host.Reset();
        Scenes.Register("x");
        OpenMenu(0, 0);
        GlobalConstants.User u = Get<GlobalCtrl>("GlobalCtrl").user;
        // Reads as inited, stage, then tutorial0 to tutorial4, so 1311111 means inited 1, stage 3
        // and every tutorial flag set.
        Assert.Equal("1311111", "" + u.inited + u.stage + u.tutorial0 + u.tutorial1 + u.tutorial2 + u.tutorial3 + u.tutorial4);

        Click("BtnReset");
        // Reset keeps inited, stage and tutorial0 and clears tutorials 1 to 4.
        Assert.Equal("inited=1 stage=3 tutorial0=1 tutorial1=0 tutorial2=0 tutorial3=0 tutorial4=0", Saved());

        // After a stage, BtnReset resets the GlobalCtrl kept from it, so stage 1 shows its tutorial again.
        Click("Star1");
        Wait(1);
        Click("BtnCloseTutorial");
        Click("BtnPause");
        Click("BtnToMenu");
        Wait(1);
        Click("BtnMenu");
        Click("BtnReset");
        Click("BtnBack");
        Click("Star1");
        Wait(1);
        Assert.True(Find("Tutorial1").activeSelf);
    }

    [Fact]
    public void StarsPastTheReachedStageAreGreyAndIgnoreClicks()
    {
        OpenMenu(3, 1);
        // With stage 3 reached, stars 1 to 3 are enabled and white, stars 4 to 8 are disabled and
        // grey at 0.4, and only star 3 shows HomeSign.
        for (int i = 1; i <= 8; i++) {
            bool reached = i <= 3;
            Assert.Equal(reached, Star(i).enabled);
            Assert.Equal(reached, Star(i).GetComponent<UIButton>().enabled);
            Assert.Equal(reached ? Color.white : new Color(0.4f, 0.4f, 0.4f), Star(i).GetComponent<UISprite>().color);
            Assert.Equal(i == 3, Star(i).transform.Find("HomeSign").gameObject.activeSelf);
        }

        Click("Star5");
        Wait(1);
        // A click on an unreached star must play no sound, load no scene and show no loading
        // sprite.
        Assert.DoesNotContain(Host.Lines, l => l.StartsWith("audio play") || l == "scene loaded: MainGame");
        Assert.False(Find("Loading").activeSelf);
    }

    [Fact]
    public void FirstTouchTurnsTheStarsGoesAwayAndOpensTheTitleTutorial()
    {
        OpenMenu(0, 0);
        Click("FirstTouch");
        for (int i = 1; i <= 8; i++) Assert.True(Get<TweenRotation>("Star" + i).enabled);
        Assert.True(Find("FirstTouch") == null);
        Assert.True(Find("Tutorial").activeSelf);
    }

    [Fact]
    public void FirstTouchDoesNotOpenTheTutorialWhenTutorial0Is1()
    {
        // A tutorial0 of 1 marks the title tutorial as seen, so the stars turn but the tutorial
        // stays closed.
        OpenMenu(1, 1);
        Click("FirstTouch");
        Assert.True(Get<TweenRotation>("Star1").enabled);
        Assert.False(Find("Tutorial").activeSelf);
        Assert.True(Star(1).enabled);
    }

    [Fact]
    public void HelpPagerTurnsPagesLocksStarsAndCloseSavesTutorial0()
    {
        OpenMenu(0, 0);
        Click("BtnHelp");
        Assert.True(Find("Tutorial").activeSelf);
        // The pager opens fully filled on page 1 of 13, with no previous-page button, and the
        // stars are locked while it is open.
        Assert.Equal(1, Get<UISprite>("Page1").fillAmount);
        Assert.Equal("1000000000000", Circles());
        Assert.False(Find("BtnPrePage").activeSelf);
        Assert.False(Star(1).enabled);
        Click("BtnMenu");
        // While the pager is open, BtnMenu leaves the side bar tween in reverse.
        Assert.Equal(Direction.Reverse, Get<TweenPosition>("SideBar").direction);

        Turn("BtnNextPage");
        Assert.Equal("0100000000000", Circles());
        Assert.True(Find("BtnPrePage").activeSelf);
        // From page 2, Swipe(-100) goes to page 3 and Swipe(100) comes back.
        Swipe(-100);
        Assert.Equal("0010000000000", Circles());
        Swipe(100);
        Assert.Equal("0100000000000", Circles());
        Turn("BtnPrePage");
        Assert.Equal("1000000000000", Circles());
        Assert.False(Find("BtnPrePage").activeSelf);
        // Twelve turns from page 1 reach page 13, where BtnNextPage hides.
        for (int i = 0; i < 12; i++) Turn("BtnNextPage");
        Assert.Equal("0000000000001", Circles());
        Assert.False(Find("BtnNextPage").activeSelf);

        // Closing unlocks only the reached stars, which is just star 1 on a first start. It also
        // re-enables BtnMenu and saves tutorial0 as 1.
        Click("BtnClose");
        Assert.False(Find("Tutorial").activeSelf);
        Assert.True(Star(1).enabled);
        Assert.False(Star(2).enabled);
        Assert.True(Get<UIButton>("BtnMenu").enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("user_tutorial0"));
    }

    [Fact]
    public void ShortSwipesSwipesPastPage1AndTapsDuringATurnDoNotTurn()
    {
        OpenMenu(0, 0);
        Click("BtnHelp");
        // On page 1, a back swipe has no page to go to and a forward swipe of 80 is too short, so
        // neither turns.
        Swipe(100);
        Swipe(-80);
        Assert.Equal("1000000000000", Circles());
        // The second click lands one frame into the first turn and is ignored, so after 20 frames
        // only one page has turned.
        Click("BtnNextPage");
        Click("BtnNextPage");
        Host.RunFrames(20);
        Assert.Equal("0100000000000", Circles());
    }

    [Fact]
    public void BtnMenuSlidesTheSideBarOutAndBtnMenuOrBtnBackSlidesItBack()
    {
        OpenMenu(0, 0);
        TweenPosition slide = Get<TweenPosition>("SideBar");
        Click("BtnMenu");
        Assert.Equal(Direction.Forward, slide.direction);
        Assert.False(Star(1).enabled);
        Wait(0.3f);
        // After 0.3 seconds the slide has stopped at x 440.
        Assert.Equal(440, Find("SideBar").transform.localPosition.x, 3);

        Click("BtnMenu");
        Assert.Equal(Direction.Reverse, slide.direction);
        Assert.True(Star(1).enabled);

        Click("BtnMenu");
        Click("BtnBack");
        Assert.Equal(Direction.Reverse, slide.direction);
        Assert.True(Star(1).enabled);

        // The wait lets the reverse slide finish before BtnMenu sends it forward again.
        Wait(0.3f);
        Click("BtnMenu");
        Assert.Equal(Direction.Forward, slide.direction);
        Assert.False(Star(1).enabled);
    }

    [Fact]
    public void StarClickShowsLoadingAndLoadsItsStageKeepingOneGlobalCtrl()
    {
        OpenMenu(3, 1);
        GameObject global = Find("GlobalCtrl");
        Click("Star2");
        Assert.True(Printed("audio play: se_button"));
        for (int i = 1; i <= 3; i++) Assert.False(Star(i).enabled);
        Assert.False(Get<UIButton>("BtnMenu").enabled);
        Assert.True(Find("Loading").activeSelf);

        string seen = "";
        // Over 25 frames, each change of the Loading sprite is recorded once, and the first four
        // must be loading01 to loading04 in order.
        for (int i = 0; i < 25; i++) {
            string s = Get<UISprite>("Loading").spriteName;
            if (!seen.EndsWith(s)) seen += " " + s;
            Host.RunFrames(1);
        }
        Assert.StartsWith(" loading01 loading02 loading03 loading04", seen);

        Wait(0.2f);
        Assert.True(Printed("scene loaded: MainGame"));
        // The menu's GlobalCtrl survives the load as the only object with that tag and now holds
        // stage 2.
        Assert.Equal(new[] { global }, GameObject.FindGameObjectsWithTag("GlobalCtrl"));
        Assert.Equal(2, global.GetComponent<GlobalCtrl>().currentStage.stageNum);
    }

    [Fact]
    public void ReviewOpensTheStoreAndSharePrintsTextAndAddress()
    {
        OpenMenu(0, 0);
        Click("BtnReview");
        Assert.True(Printed("open url: " + Store));
        Click("BtnShare");
        Assert.Contains(Host.Lines, l => l.StartsWith("share: ") && l.EndsWith(" " + Store));
    }

    [Fact]
    public void TrackerSetsUserIdOnceAndTheSecondSdkRemovesItself()
    {
        OpenMenu(0, 0);
        GameObject sdk = Find("GreeDistSDK");
        Click("Star1");
        Wait(0.6f);
        Click("BtnPause");
        Click("BtnToMenu");
        // Back on the menu, a second SDK object appears within 60 frames; one frame later it has
        // removed itself, the first remains, and the user id was sent only once.
        for (int i = 0; i < 60 && SdkCount() < 2; i++) Host.RunFrames(1);
        Assert.Equal(2, SdkCount());
        Host.RunFrames(1);
        Assert.Equal(1, SdkCount());
        Assert.Same(sdk, GameObject.Find("GreeDistSDK"));
        Assert.Single(Host.Lines, l => l == "tracker user id: user00");
    }

    [Fact]
    public void BackgroundScrollsByTimeTimesSpeedWrapsAndQuitResetsIt()
    {
        OpenMenu(0, 0);
        Material material = Find("Background").GetComponent<Renderer>().material;
        Wait(1);
        // The offset is Time.time × 0.02; at about 60 seconds that is 1.2, which wraps to 0.2,
        // hence the minus 1.
        Assert.Equal(Time.time * 0.02f, material.GetTextureOffset("_MainTex").x, 4);
        Wait(59);
        Assert.Equal(Time.time * 0.02f - 1, material.GetTextureOffset("_MainTex").x, 4);
        Host.Quit();
        Assert.Equal(0, material.GetTextureOffset("_MainTex").x);
    }
}

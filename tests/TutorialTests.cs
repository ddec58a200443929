/*
 * Plays the whole tutorial in one test, stepping with clicks, pointer events and swipes. After
 * each input it checks which step type TutorialManager.currentTutorial holds, along with the gold
 * and ore that steps grant. OK buttons advance the explanation steps. Finishing loads the splash
 * scene, and after four seconds of frames the log-in menu is up.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The tutorial, started from the start menu and played step by step as its explanations ask
[Collection("Engine")]
public class TutorialTests
{
    public TutorialTests()
    {
        EngineLoop.Reset();
        Session.Start();
        Session.PlayOffline();
    }

    /// <summary>
    /// Steps are identified by the class name of the current tutorial object.
    /// </summary>
    static string Step => TutorialManager.currentTutorial.GetType().Name;

    static void Ok()
    {
        Session.Click("OkButton");
    }

    [Fact]
    public void TutorialPlayedToTheEndReturnsToTheFirstScene()
    {
        Session.Click("PlayButton");
        Session.Click("TutorialButton");
        // A tenth of a second of frames lets the tutorial scene load before its name is read.
        Session.Frames(0.1f);
        Assert.Equal(Scenes.Tutorial, SceneManager.GetActiveScene().name);
        Text explanation = GameObject.Find("Main UI").transform.Find("TutorialDialogue/ExplanationText").GetComponent<Text>();
        Assert.Equal("TutorialStart", Step);
        Assert.Equal("Choose your team", explanation.text);

        Session.Click("ChooseTeamButton");
        Assert.Equal("TeamTutorial", Step);
        Session.Click("HumanButton");
        Session.Click("StartGameButton");
        Assert.Equal("TutorialInfoText", Step);
        Ok();
        // a swipe begun on a build icon is a drag, which turns the swipe manager off until it ends: this step turns it on
        DragHandler icon = GameObject.FindWithTag("buildOverlay").transform.Find("Panel/Icons/0").GetChild(0).GetComponent<DragHandler>();
        // One empty PointerEventData serves both drag calls, which are delivered on their own with
        // a frame after each.
        var pointer = new PointerEventData();
        Session.Deliver(() => icon.OnBeginDrag(pointer));
        Session.Frame();
        Assert.NotNull(GameObject.Find("SwipeManager"));
        Session.Deliver(() => icon.OnEndDrag(pointer));
        Session.Frame();
        // A downward swipe is what moves the tutorial past the info text step.
        GameMenuTests.Swipe(0f, -300f);
        Assert.Equal("UnitInfoTutorial", Step);
        Ok();
        Session.PointerClick(GameObject.FindWithTag("buildOverlay").transform.Find("Panel/Icons/0").GetChild(0).gameObject);
        Assert.Equal("StatsInfoTutorial", Step);
        Ok();
        // A footman is placed and its armor slot clicked to reach the armor types step.
        Assert.NotNull(Session.PlaceLegionnaire(0));
        Session.Click("SlotE");
        Assert.Equal("TypesInfoTutorial", Step);
        Ok();
        Session.Click("CloseTooltipButton");
        Assert.Equal("NextWaveInfoTutorial", Step);
        Ok();
        Session.Click("NextWaveInfoButton");
        Assert.Equal("UpgradeTutorial", Step);
        Ok();

        // the worker steps: 80 gold for the swipe, the worker buttons held until OK, 25 ore for the second OK
        int gold = Session.Bank.Gold;
        GameMenuTests.Swipe(-300f, 0f);
        Assert.Equal("WorkerTutorial", Step);
        Assert.Equal(gold + 80, Session.Bank.Gold);
        // The worker purchase button stays disabled during the worker step and is enabled only
        // once its OK is pressed.
        Assert.False(GameObject.Find("BuyWorkerButton").GetComponent<Button>().interactable);
        Ok();
        Assert.Equal("WorkerInfoTutorial", Step);
        Assert.True(GameObject.Find("BuyWorkerButton").GetComponent<Button>().interactable);
        int ore = Session.Bank.Wood;
        Ok();
        Assert.Equal("SendTutorial", Step);
        Assert.Equal(ore + 25, Session.Bank.Wood);
        Ok();
        // Clicking the first send icon completes the send step.
        Session.PointerClick(GameObject.FindWithTag("sendOverlay").transform.Find("SendPanel/Icons/0").GetChild(0).gameObject);
        Assert.Equal("KingStartTutorial", Step);
        Ok();

        // the king steps: 50 ore for the swipe up, the king clicked, 150 ore for the OK
        ore = Session.Bank.Wood;
        GameMenuTests.Swipe(0f, 300f);
        Assert.Equal("KingSpellTutorial", Step);
        Assert.Equal(ore + 50, Session.Bank.Wood);
        Ok();
        Camera.main.transform.position = Scenes.KingCameraPosition; // where the swipe's clip leaves the camera
        Session.ClickAt(Scenes.KingPosition);
        Assert.Equal("SpellInfoTutorial", Step);
        ore = Session.Bank.Wood;
        Ok();
        Assert.Equal("MultiPScreenTutorial", Step);
        Assert.Equal(ore + 150, Session.Bank.Wood);
        Ok();
        GameMenuTests.Swipe(300f, 0f);
        Assert.Equal("NextWaveTutorial", Step);
        Ok();
        GameMenuTests.Swipe(0f, -300f);
        Assert.Equal("SwipeandEnd", Step);
        Ok();
        Session.Click("NextWaveBtn");
        Assert.Equal("ReturnToMainMenu", Step);
        Assert.Equal("Done: back to the menu", explanation.text);
        Assert.False(Session.Flow.waveActive, "the tutorial holds the build timer");

        // After the last OK, one frame passes before the splash scene is checked, and four more
        // seconds before the log-in menu is looked for.
        Ok();
        Session.Frame();
        Assert.Equal(Scenes.Splash, SceneManager.GetActiveScene().name);
        Session.Frames(4f);
        Assert.NotNull(GameObject.Find("LoginMenu"));
        Assert.Empty(EngineLoop.Exceptions);
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The game's own menus and screens, played offline: the in-game menu, restart, back to the start menu, game over,
// swipes between the screens and the debug start values
[Collection("Engine")]
public class GameMenuTests
{
    /// <summary>
    /// Each test starts on a reset engine in the start menu, past the log-in menu by playing
    /// offline.
    /// </summary>
    public GameMenuTests()
    {
        EngineLoop.Reset();
        Session.Start();
        Session.PlayOffline();
    }

    /// <summary>
    /// GameObject.Find only finds active objects, so null means hidden or absent.
    /// </summary>
    static GameObject Shown(string name) => GameObject.Find(name);
    /// <summary>
    /// Transform.Find from this root also reaches inactive children, which GameObject.Find cannot.
    /// </summary>
    static Transform MainUI => GameObject.Find("Main UI").transform;

    internal static void Press(KeyCode key)
    {
        Input.PressKey(key);
        // One frame lets the scripts' Update read the key.
        Session.Frame();
    }

    // A press, a drag by (dx, dy) and a release of the pointer, away from the units and the panels; one frame more
    // lets every script read the swipe
    internal static void Swipe(float dx, float dy)
    {
        Vector3 from = new Vector3(900f, 700f, 0f);
        Input.MoveMouse(from);
        Input.PressMouse(0);
        Session.Frame();
        Input.MoveMouse(new Vector3(from.x + dx, from.y + dy, 0f));
        Input.ReleaseMouse(0);
        Session.Frame();
        Session.Frame();
    }

    [Fact]
    public void InGameMenuPausesAndResumesTheSinglePlayerGame()
    {
        Session.StartSinglePlayerHuman();

        Session.Click("SettingsButton");
        Assert.NotNull(Shown("InGameMainMenu"));
        // Time.timeScale 0 stops the build timer, so a second of frames leaves it unchanged.
        Assert.Equal(0f, Time.timeScale);
        float buildTime = Session.Flow.BuildingTime;
        Session.Frames(1f);
        Assert.Equal(buildTime, Session.Flow.BuildingTime);

        Session.Click("ResumeButton");
        Assert.Null(Shown("InGameMenu"));
        Assert.Equal(1f, Time.timeScale);
        // The 0.9 bound leaves a frame's worth of slack on the one second run.
        Session.Frames(1f);
        Assert.True(Session.Flow.BuildingTime < buildTime - 0.9f, "the build timer runs again");

        // team select and back, Escape closes the menu, the settings button toggles it
        Session.Click("SettingsButton");
        Session.Click("TeamSelectButton");
        Assert.NotNull(Shown("TeamSelectMenu"));
        Assert.Null(Shown("InGameMainMenu"));
        Assert.False(Shown("OrcButton").GetComponent<Button>().interactable);
        Session.Click("BackButton");
        Assert.NotNull(Shown("InGameMainMenu"));
        Press(KeyCode.Escape);
        Assert.Null(Shown("InGameMenu"));
        Assert.Equal(1f, Time.timeScale);
        Session.Click("SettingsButton");
        Session.Click("SettingsButton");
        Assert.Null(Shown("InGameMenu"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void RestartLoadsTheGameAfresh()
    {
        Session.StartSinglePlayerHuman();
        // The placed unit lets the restart be checked for clearing it.
        Assert.Equal("Legionnaire", Session.PlaceLegionnaire(0).tag);

        Session.Click("SettingsButton");
        Session.Click("RestartButton");
        // A tenth of a second of frames lets the scene load finish.
        Session.Frames(0.1f);

        Assert.Equal(Scenes.Game, SceneManager.GetActiveScene().name);
        // The fresh game waits paused for the team choice, as the first one did.
        Assert.Equal(0f, Time.timeScale);
        Session.Click("ChooseTeamButton");
        Session.Click("HumanButton");
        Session.Click("StartGameButton");
        Assert.Equal(1f, Time.timeScale);
        // A fresh bank: 100 plus one income, e.g. 110 with an income of 10; no gold from before
        // the restart carries over.
        Assert.Equal(100 + Session.Bank.Income, Session.Bank.Gold);
        // Only the King may carry the Legionnaire tag, so the placed unit is gone.
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Legionnaire"), g => g.name != "King");
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Settings, Main menu, Yes destroys the NetworkManager on the way to the start menu,
    // which makes a new one; the next game finds it and starts as the first did
    [Fact]
    public void MainMenuThenANewGameStartsClean()
    {
        Session.StartSinglePlayerHuman();
        Session.Click("SettingsButton");
        Session.Click("MainMenuButton");
        Session.Click("YesButton");
        Session.Frames(0.1f);

        Assert.Equal(Scenes.Start, SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("NetworkManager"));
        Session.PlayOffline();
        Session.StartSinglePlayerHuman();

        Assert.Empty(EngineLoop.Exceptions);
        // MainUI reaches the team menu while it is hidden.
        Transform orc = MainUI.Find("InGameMenu/TeamSelectMenu/OrcButton");
        Assert.False(orc.GetComponent<Button>().interactable);
        Assert.True(orc.Find("Lock").gameObject.activeSelf);
        // Exactly one worker means the first game's workers did not carry over.
        Assert.Single(GameObject.Find("WorkerSpawner").GetComponentsInChildren<WorkerBehaviour>());
        // A build timer near its start shows the new game began its first build phase.
        Assert.InRange(Session.Flow.BuildingTime, 20f, 25f);
    }

    [Fact]
    public void GameOverScreenKeepsTheBestWaveShownOfflineInTheStartMenu()
    {
        Session.StartSinglePlayerHuman();
        GameFlowScript flow = Session.Flow;
        // The frame cap keeps a game that never ends from running forever; the assert below then
        // fails.
        for (int i = 0; i < 30000 && Shown("GameOverSinglePlayer") == null; i++)
            if (!flow.waveActive && flow.BuildingTime > 1f && flow.BuildingTime < 24f) Session.Click("NextWaveBtn"); else Session.Frame();

        Assert.NotNull(Shown("GameOverSinglePlayer"));
        int wave = flow.WaveNumber;
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(wave.ToString(), MainUI.Find("GameOverSinglePlayer/LevelText").GetComponent<Text>().text);
        Assert.Equal("Normal: 1", MainUI.Find("GameOverSinglePlayer/MultipText").GetComponent<Text>().text);
        Assert.Equal(wave, PlayerPrefs.GetInt("BestNormal"));
        // neither the settings button nor Escape opens the menu over the game over screen
        Session.Click("SettingsButton");
        Press(KeyCode.Escape);
        Assert.Null(Shown("InGameMenu"));

        Session.Click("MainMenuButton");
        // After the scene change the log-in menu shows again, so offline play is chosen anew.
        Session.Frames(0.1f);
        Session.PlayOffline();
        Session.Click("LeaderboardButton");
        Assert.Equal(wave.ToString(), Shown("BestNormalGame").transform.Find("Score").GetComponent<Text>().text);
        // No hard game was played, so its score stays empty.
        Assert.Equal("", Shown("BestHardGame").transform.Find("Score").GetComponent<Text>().text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void SwipesSetTheCameraTriggersAndEachScreenFollowsTheCamera()
    {
        Session.StartSinglePlayerHuman();
        Transform cam = Camera.main.transform;
        Animator camera = cam.GetComponent<Animator>();
        Animator sends = GameObject.FindWithTag("sendOverlay").transform.Find("SendPanel").GetComponent<Animator>();
        Animator build = GameObject.FindWithTag("buildOverlay").GetComponent<Animator>();
        Animator king = Shown("KingUpgradeBtns").GetComponent<Animator>();
        Animator nextWave = Shown("NextWaveBtn").GetComponent<Animator>();
        Assert.True(build.GetBool("Buildmode"));

        // each swipe sets its trigger; the camera is left where the screen's clip leaves it
        Swipe(-300f, 0f);
        Assert.True(camera.GetBool("SwipeLeft"));
        // Each screen is chosen from the camera position, so setting it by hand selects the
        // screen.
        cam.position = new Vector3(57f, 65f, 170f);
        Session.Frame();
        Assert.True(sends.GetBool("WorkerScreen"));
        Assert.False(build.GetBool("Buildmode"));

        Swipe(0f, 300f);
        Assert.True(camera.GetBool("SwipeUp"));
        cam.position = Scenes.KingCameraPosition;
        Session.Frame();
        Assert.True(king.GetBool("KingScreen"));
        Assert.False(sends.GetBool("WorkerScreen"));

        Swipe(300f, 0f);
        cam.position = new Vector3(264.2f, 105.9f, 265f);
        Session.Frame();
        // Swiping right from the king screen reaches the multiplayer screen, which offline shows
        // this window.
        Assert.NotNull(Shown("NoMultiplayerWindow"));
        Assert.False(king.GetBool("KingScreen"));

        // back on the build screen a downward swipe shows the next wave button
        Swipe(-300f, 0f);
        cam.position = Scenes.BuildCameraPosition;
        Session.Frame();
        Assert.True(build.GetBool("Buildmode"));
        Assert.Null(Shown("NoMultiplayerWindow"));
        // False before the swipe, so the true below comes from the downward swipe.
        Assert.False(nextWave.GetBool("Activate"));
        Swipe(0f, -300f);
        Assert.True(camera.GetBool("SwipeDown"));
        Assert.True(nextWave.GetBool("Activate"));

        // a second after the last swipe the screens no longer follow the camera
        Session.Frames(1.1f);
        cam.position = new Vector3(57f, 65f, 170f);
        Session.Frames(0.5f);
        Assert.False(sends.GetBool("WorkerScreen"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    // DebugScript is in the game scene with its inspector values (all 0 in the example's scene: nothing changes);
    // here they are set as a developer sets them in the inspector before the scene starts
    [Fact]
    public void DebugScriptSetsItsStartValuesAfterHalfASecond()
    {
        // sceneLoaded runs before the scene's Start methods, so the values are in place as if set
        // in the inspector.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == Scenes.Game)
                Scenes.Set(Shown("DebugScript").GetComponent<DebugScript>(), ("StartGold", 500), ("StartWave", 3), ("Difficulty", 1.5f));
        };
        Session.Click("PlayButton");
        Session.Click("SinglePlayerButton");
        // At 0.4 s nothing is applied yet: gold and difficulty keep 100 and 1.
        Session.Frames(0.4f);
        Assert.Equal(100, Session.Bank.Gold);
        Assert.Equal(1f, Session.Flow.Difficulty);

        // By 0.6 s the values are applied: gold 500, wave 3, difficulty 1.5.
        Session.Frames(0.2f);
        Assert.Equal(500, Session.Bank.Gold);
        Assert.Equal(80, Session.Bank.Wood);
        Assert.Equal(3, Session.Flow.WaveNumber);
        Assert.Equal(1.5f, Session.Flow.Difficulty);
        // The UI texts show the new values too, not only the fields.
        Assert.Equal("500", Shown("GoldNumberText").GetComponent<Text>().text);
        Assert.Equal("3", Shown("WaveNumber").GetComponent<Text>().text);
        Assert.Empty(EngineLoop.Exceptions);
    }
}

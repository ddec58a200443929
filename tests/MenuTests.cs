/*
 * Plays the splash screen and the start menu as a new player, offline. Every test resets the
 * engine loop. All but the splash test start a session, and most go offline before clicking
 * through windows. Windows are found by name on each check, so null stands for hidden. Sound
 * choices are read back from AudioSource states and PlayerPrefs, and offline limits from
 * disclaimer and failure texts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The splash screen and the start menu, played offline as a new player plays them
[Collection("Engine")]
public class MenuTests
{
    /// <summary>
    /// Only the loop is reset here, because the splash test loads scene 0 itself and the others
    /// call Session.Start.
    /// </summary>
    public MenuTests() { EngineLoop.Reset(); }

    /// <summary>
    /// GameObject.Find returns only active objects, so null means the window is not shown.
    /// </summary>
    static GameObject Shown(string name) => GameObject.Find(name);
    static bool Enabled(string audio) => GameObject.Find(audio).GetComponent<AudioSource>().enabled;
    static bool Interactable(string button) => GameObject.Find(button).GetComponent<Button>().interactable;

    [Fact]
    public void SplashScreenLoadsTheStartMenuAfterThreeAndAHalfSeconds()
    {
        // Scene 0 is the splash: it is still active at 3.4 seconds and replaced by 3.6, bracketing
        // the 3.5-second wait.
        Scenes.Install();
        SceneManager.LoadScene(0);
        Session.Frames(3.4f);
        Assert.Equal(Scenes.Splash, SceneManager.GetActiveScene().name);
        Session.Frames(0.2f);
        Assert.Equal(Scenes.Start, SceneManager.GetActiveScene().name);
        Assert.NotNull(Shown("LoginMenu"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void EachMenuWindowClosesByReturnAndByEscape()
    {
        Session.Start();
        // Escape on the login menu leaves it open.
        GameMenuTests.Press(KeyCode.Escape);
        Assert.NotNull(Shown("LoginMenu"));
        Session.PlayOffline();

        // The same checks run twice: first closing with the Return button, then with Escape.
        foreach (bool escape in new[] { false, true })
        {
            void Back()
            {
                if (escape) GameMenuTests.Press(KeyCode.Escape); else Session.Click("ReturnButton");
            }
            // Each window hides the main Buttons while open, and closing it brings them back with
            // no Return button left showing.
            foreach (var (button, window) in new[] { ("HelpButton", "HelpMenu"), ("SettingsButton", "SettingsMenu"),
                ("CreditsButton", "CreditsMenu"), ("PlayButton", "PlayGameMenu") })
            {
                Session.Click(button);
                Assert.NotNull(Shown(window));
                Assert.Null(Shown("Buttons"));
                Back();
                Assert.Null(Shown(window));
                Assert.NotNull(Shown("Buttons"));
                Assert.Null(Shown("ReturnButton"));
            }

            // help, its team menu and a team's inspector close one by one
            Session.Click("HelpButton");
            Session.Click("TeamsButton");
            Session.Click("OrcTeamButton");
            // UnitHolder is taken while the inspector is open, since Find sees only active
            // objects; its units must stay active after closing.
            Transform units = Shown("UnitHolder").transform;
            Back();
            Assert.Null(Shown("TeamInspector"));
            Assert.NotNull(Shown("TeamMenu"));
            foreach (Transform unit in units) Assert.True(unit.gameObject.activeSelf);
            Back();
            Assert.NotNull(Shown("HelpMenu"));
            Back();
            Assert.NotNull(Shown("Buttons"));
        }
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void SoundSettingsAreKeptAndHonouredInTheGame()
    {
        Session.Start();
        Session.PlayOffline();
        // A new player starts with menu music and click sound off.
        Assert.False(Enabled("MenuMusic"));
        Assert.False(Enabled("ClickSound"));

        Session.Click("SettingsButton");
        Session.Click("MusicOn");
        Session.Click("SFXOn");
        Assert.True(Enabled("MenuMusic") && Enabled("ClickSound"));
        // The chosen On button stops being interactable, so each toggle shows the current state.
        Assert.False(Interactable("MusicOn") || Interactable("SFXOn"));
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.Equal(1, PlayerPrefs.GetInt("SFX"));
        Session.Click("MusicOff");
        Assert.False(Enabled("MenuMusic"));
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Session.Click("ReturnButton");

        // the game starts with its music off, as kept; the in-game menu turns it on and keeps that
        Session.StartSinglePlayerHuman();
        // The game keeps the 0 saved from the menu, so its music starts off and MusicOff is
        // already not clickable.
        Assert.False(Enabled("GameMusic"));
        Session.Click("SettingsButton");
        Assert.False(Interactable("MusicOff"));
        Session.Click("MusicOn");
        Assert.True(Enabled("GameMusic"));
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Session.Click("MainMenuButton");
        Session.Click("YesButton");
        Session.Frames(0.1f);

        Session.PlayOffline();
        // Back in the menu, the music turned on in the game applies, and SFX is still on from
        // earlier.
        Assert.True(Enabled("MenuMusic") && Enabled("ClickSound"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void OfflineRefusesMultiplayerAndTheStoreAndLogsOut()
    {
        Session.Start();
        Session.PlayOffline();
        Assert.Equal("Offline Mode", Shown("AccountName").GetComponent<Text>().text);

        Session.Click("PlayButton");
        // Offline, Multiplayer is disabled with a disclaimer, and the store refuses to open and
        // shows the failure text.
        Assert.False(Interactable("MultiplayerButton"));
        Assert.Equal("Not available offline", Shown("Disclaimer").GetComponent<Text>().text);
        Session.Click("ReturnButton");
        Session.Click("StoreButton");
        Assert.Null(Shown("StoreMenu"));
        Assert.Equal("Not available offline", Shown("FailText").GetComponent<Text>().text);
        Session.Click("OkButton");

        // no game played yet: the offline board has no best waves
        Session.Click("LeaderboardButton");
        // Offline, the leaderboard opens the local highscores instead of LeaderboardMenu, with an
        // empty best Normal score.
        Assert.Null(Shown("LeaderboardMenu"));
        Assert.Equal("", Shown("BestNormalGame").transform.Find("Score").GetComponent<Text>().text);
        Session.Click("ReturnButton");
        Assert.Null(Shown("LocalHighscores"));

        Session.Click("LogOutButton");
        Assert.NotNull(Shown("LoginMenu"));
        Assert.Null(Shown("Buttons"));
        // Reached by path because its menu is hidden; logging out makes it clickable again and
        // hides the disclaimer.
        Transform multiplayer = Shown("UI").transform.Find("MenuWindows/PlayGameMenu/MultiplayerButton");
        Assert.True(multiplayer.GetComponent<Button>().interactable);
        Assert.False(multiplayer.Find("Disclaimer").gameObject.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // The game scene is loaded in the background while the menu is up and shown only when Single Player is clicked
    [Fact]
    public void SinglePlayerStartsTheGameLoadedBehindTheMenu()
    {
        Session.Start();
        Session.PlayOffline();
        Session.Click("PlayButton");
        Session.Frames(2f);
        Assert.Equal(Scenes.Start, SceneManager.GetActiveScene().name);

        Session.Click("SinglePlayerButton");
        // The click alone switches the active scene to a single player game at team choice, with
        // no welcome window.
        Assert.Equal(Scenes.Game, SceneManager.GetActiveScene().name);
        Assert.False(Shown("NetworkManager").GetComponent<NetworkScript>().multiplayer);
        Assert.NotNull(Shown("ChooseTeamButton"));
        Assert.Null(Shown("WelcomeWindow"));
        Assert.Empty(EngineLoop.Exceptions);
    }
}

/*
 * Runs the in-game menus and shop buttons. Start looks up the menu panels under the MainUI-tagged
 * object once. The public methods are wired to buttons, and to ReturnMenuScript's Escape key, to
 * buy workers and upgrades through ResourceHandler, open and close panels, switch music and leave
 * or restart a match. Single-player menus pause by setting Time.timeScale to 0, and
 * DisableAllMenus is the shared close path that sets it back to 1. Leaving a multiplayer match
 * stops DataGatherer coroutines, cancels GameSparks matchmaking for the code picked by difficulty,
 * destroys NetworkManager and loads StartScene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using System.Xml.Serialization;
using UnityEngine.EventSystems;
using GameSparks.Core;
using GameSparks.Api.Requests;
using netStep = NetworkScript.Step;
using victoryStep = GameFlowScript.StepVictory;
using gameStep = GameFlowScript.Step;
using GameSparks.Api.Responses;

public class MenuButtonActions : MonoBehaviour
{
    private GameObject MainUI;
    private GameObject InGameMenu;
    private GameObject multiplayerInGameMenu;
    private GameObject multiplayerInGameMainMenu;
    private GameObject TeamSelectMenu;
    private GameObject InGameMainMenu;
    private Button musicOn;
    private Button musicOff;
    private Button multiplayerMusicOn;
    private Button multiplayerMusicOff;
    /// <summary>
    /// Full-screen button named DisableAllMenusButton; it is switched on whenever a menu opens and
    /// off again by DisableAllMenus.
    /// </summary>
    private GameObject DisableButton;
    private GameObject Highscores;
    private GameObject noMultiplayerWindow;
    public GameObject messageWindow;
    private NetworkScript network;
    private TextAnimation mainTextAnimation;
    private ResourceHandler resourceHandler;
    private GameObject confirmWindowSingleP;
    private GameObject confirmWindowMultiP;
    private GameObject startGameMenu;
    private GameObject gameOverScreenSingleP;
    private GameObject gameOverScreenMultiP;

    /// <summary>
    /// Panels are found by child name under MainUI, so renaming a child in the scene breaks these
    /// lookups; StartGameMenu is the only optional one.
    /// </summary>
    public void Start()
    {
        MainUI = GameObject.FindWithTag("MainUI");
        DisableButton = MainUI.transform.Find("DisableAllMenusButton").gameObject;
        InGameMenu = MainUI.transform.Find("InGameMenu").gameObject;
        multiplayerInGameMenu = MainUI.transform.Find("MultiplayerInGameMenu").gameObject;
        noMultiplayerWindow = MainUI.transform.Find("NoMultiplayerWindow").gameObject;
        messageWindow = MainUI.transform.Find("MessageWindow").gameObject;
        multiplayerInGameMainMenu = multiplayerInGameMenu.transform.Find("InGameMultiplayerMainMenu").gameObject;
        InGameMainMenu = InGameMenu.transform.Find("InGameMainMenu").gameObject;
        TeamSelectMenu = InGameMenu.transform.Find("TeamSelectMenu").gameObject;
        multiplayerMusicOn = multiplayerInGameMainMenu.transform.Find("Music").transform.Find("MusicOn").GetComponent<Button>();
        multiplayerMusicOff = multiplayerInGameMainMenu.transform.Find("Music").transform.Find("MusicOff").GetComponent<Button>();
        musicOn = InGameMainMenu.transform.Find("Music").transform.Find("MusicOn").GetComponent<Button>();
        musicOff = InGameMainMenu.transform.Find("Music").transform.Find("MusicOff").GetComponent<Button>();
        mainTextAnimation = GameObject.FindWithTag("TextAnimation").transform.Find("MainText").GetComponent<TextAnimation>();
        resourceHandler = MainUI.transform.Find("ResourcePanel").GetComponent<ResourceHandler>();
        network = GameObject.Find("NetworkManager").GetComponent<NetworkScript>();
        confirmWindowMultiP = MainUI.transform.Find("ConfirmWindowMultiPlayer").gameObject;
        confirmWindowSingleP = MainUI.transform.Find("ConfirmWindowSinglePlayer").gameObject;
        gameOverScreenMultiP = MainUI.transform.Find("GameOverScreen").gameObject;
        gameOverScreenSingleP = MainUI.transform.Find("GameOverSinglePlayer").gameObject;
        if(MainUI.transform.Find("StartGameMenu") != null)
        {
            startGameMenu = MainUI.transform.Find("StartGameMenu").gameObject;
        }

        // Runs after the toggle buttons above are found, because DisableMusic and EnableMusic set
        // their interactable state.
        GetPlayerprefsMusic();
        
    }

    public void GetPlayerprefsMusic()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so music starts disabled until the
        // player has switched it on once.
        if (PlayerPrefs.GetInt("Music") == 0)
        {
            DisableMusic();
        }
        else
        {
            EnableMusic();
        }
    }

    /// <summary>
    /// Silences every AudioSource on objects tagged Music and greys out the Off buttons in both
    /// single- and multiplayer menus, so only On can be pressed; the choice is saved as 0.
    /// </summary>
    public void DisableMusic()
    {
        GameObject[] audios = GameObject.FindGameObjectsWithTag("Music");
        foreach(var audio in audios)
        {
            audio.GetComponent<AudioSource>().enabled = false;
        }
        musicOff.interactable = false;
        multiplayerMusicOff.interactable = false;
        musicOn.interactable = true;
        multiplayerMusicOn.interactable = true;
        PlayerPrefs.SetInt("Music", 0);
    }

    /// <summary>
    /// Mirror of DisableMusic: sources on, only the Off buttons clickable, and 1 saved.
    /// </summary>
    public void EnableMusic()
    {
        GameObject[] audios = GameObject.FindGameObjectsWithTag("Music");
        foreach (var audio in audios)
        {
            audio.GetComponent<AudioSource>().enabled = true;
        }
        musicOff.interactable = true;
        multiplayerMusicOff.interactable = true;
        musicOn.interactable = false;
        multiplayerMusicOn.interactable = false;
        PlayerPrefs.SetInt("Music", 1);
    }

    /// <summary>
    /// Expects to sit on the buy button itself, since it disables and restyles its own Button and
    /// child objects once the worker cap is hit.
    /// </summary>
    public void BuyWorker()
    {
        if (resourceHandler.workerCost <= resourceHandler.Gold && resourceHandler.Workers < resourceHandler.maxWorkers)
        {
            mainTextAnimation.pushText("Bought a worker for " + resourceHandler.workerCost);
            resourceHandler.AddWorker();
            resourceHandler.PayGold(resourceHandler.workerCost);
        }
        else if (resourceHandler.workerCost > resourceHandler.Gold)
        {
            // Reached only when gold is short; with enough gold but no free worker slot nothing is
            // said here, and the cap block below reports it.
            mainTextAnimation.pushText("Not enough gold");
        }
        // Checked after any purchase, so the purchase that fills the last slot also locks the
        // button, e.g. with maxWorkers 5 and 4 workers, buying the fifth greys it out at once.
        if (resourceHandler.Workers >= resourceHandler.maxWorkers)
        {
            GetComponent<Button>().interactable = false;
            Image backgroundBuyImage = transform.GetChild(1).GetComponent<Image>();
            Image buyImage = transform.GetChild(1).GetChild(0).GetComponent<Image>();
            // Both images take the background's current colour at half alpha, so the icon is also
            // tinted to the background's colour.
            Color imageColor = backgroundBuyImage.color;
            imageColor.a = 0.5f;
            backgroundBuyImage.color = imageColor;
            buyImage.color = imageColor;
            transform.GetChild(0).GetComponent<Text>().text = "MAXED";
            mainTextAnimation.pushText("Max workers reached");
        }
    }

    /// <summary>
    /// The upgrade costs the same UpgradeCost in both gold and wood, and AddUpgradeCost runs only
    /// after paying, so the amount charged is the one the message showed.
    /// </summary>
    public void BuyWorkerUpgrade()
    {
        if (resourceHandler.UpgradeCost <= resourceHandler.Gold && resourceHandler.UpgradeCost <= resourceHandler.Wood)
        {
            mainTextAnimation.pushText("Upgraded workers for " + resourceHandler.UpgradeCost + " gold and ore");
            resourceHandler.AddWoodIncome();
            resourceHandler.PayGold(resourceHandler.UpgradeCost);
            resourceHandler.PayWood(resourceHandler.UpgradeCost);
            resourceHandler.AddUpgradeCost();
        }
        else if (resourceHandler.UpgradeCost > resourceHandler.Gold && resourceHandler.UpgradeCost > resourceHandler.Wood)
        {
            // Both shortfalls are tested before the single ones, so the player gets one combined
            // message instead of only the gold one.
            mainTextAnimation.pushText("Not enough gold and ore");
        }
        else if (resourceHandler.UpgradeCost > resourceHandler.Gold)
        {
            mainTextAnimation.pushText("Not enough gold");
        }
        else if (resourceHandler.UpgradeCost > resourceHandler.Wood)
        {
            mainTextAnimation.pushText("Not enough ore");
        }
    }

    public void TeamSelect()
    {
        // DisableAllMenus sets timeScale to 1, so the single-player pause below has to come after
        // it.
        DisableAllMenus();
        if (!network.multiplayer)
        {
            Time.timeScale = 0;
        }
        DisableButton.SetActive(true);
        InGameMenu.SetActive(true);
        TeamSelectMenu.SetActive(true);
    }
    public void MainMenu()
    {
        // Looks up NetworkScript again if Start has not filled it.
        if(network == null)
        {
            network = GameObject.Find("NetworkManager").GetComponent<NetworkScript>();
        }
        if(network.multiplayer)
        {
            network.GetComponent<DataGatherer>().StopAllCoroutines();
            // Difficulty picks the matchmaking code: 1.2 cancels hardmatch, 1 cancels normalmatch,
            // and any other value impossiblematch. The callbacks only log, and the scene change
            // below does not wait for them.
            if (network.Difficulty == 1.2f)
            {
                new MatchmakingRequest().SetAction("cancel").SetMatchShortCode("hardmatch").Send((response) =>
                {
                    if (response.HasErrors)
                    {
                        print(response.Errors.JSON.ToString());
                    }
                    else
                    {
                        print("We just canceled");
                    }
                });
            }
			else if (network.Difficulty == 1f)
			{
				new MatchmakingRequest().SetAction("cancel").SetMatchShortCode("normalmatch").Send((response) =>
				{
					if (response.HasErrors)
					{
						print(response.Errors.JSON.ToString());
					}
				});
			}
            else
            {
				new MatchmakingRequest().SetAction("cancel").SetMatchShortCode("impossiblematch").Send((response) =>
				{
					if (response.HasErrors)
					{
						print(response.Errors.JSON.ToString());
					}
					else
					{
						print("We just canceled");
					}
				});
			}
			}
        // Runs in both modes, after any cancel request has been sent.
        GameObject networkManager = GameObject.Find("NetworkManager");
        Destroy(networkManager);
        SceneManager.LoadScene("StartScene");
    }
    /// <summary>
    /// Same exit as the multiplayer branch of MainMenu, but without the null lookup or the
    /// multiplayer check, so network must already be set by Start.
    /// </summary>
    public void StopPlayingAfterOpponentSurrender()
    {
        network.GetComponent<DataGatherer>().StopAllCoroutines();
        if (network.Difficulty == 1.2f)
        {
            new MatchmakingRequest().SetAction("cancel").SetMatchShortCode("hardmatch").Send((response) =>
            {
                if (response.HasErrors)
                {
                    print(response.Errors.JSON.ToString());
                }
                else
                {
                    print("We just canceled");
                }
            });
        }
        else if (network.Difficulty == 1f)
        {
            new MatchmakingRequest().SetAction("cancel").SetMatchShortCode("normalmatch").Send((response) =>
            {
                if (response.HasErrors)
                {
                    print(response.Errors.JSON.ToString());
                }
                else
                {
                    print("We just canceled");
                }
            });
        }
        else
        {
            new MatchmakingRequest().SetAction("cancel").SetMatchShortCode("impossiblematch").Send((response) =>
            {
                if (response.HasErrors)
                {
                    print(response.Errors.JSON.ToString());
                }
                else
                {
                    print("We just canceled");
                }
            });
        }
        GameObject networkManager = GameObject.Find("NetworkManager");
        Destroy(networkManager);
        SceneManager.LoadScene("StartScene");
    }

    /// <summary>
    /// Turns the match into a solo game: with multiplayer false, later ToggleMainMenu and
    /// TeamSelect calls pause time and use the single-player panels.
    /// </summary>
    public void ContinuePlayingAfterOpponentSurrendered()
    {
        network.multiplayer = false;
        network.GetComponent<DataGatherer>().StopAllCoroutines();
    }

    /// <summary>
    /// Unlike MainMenu, it neither cancels matchmaking nor destroys NetworkManager before loading
    /// StartScene.
    /// </summary>
    public void GameOverMainMenu()
    {
        if(network == null)
        {
            network = GameObject.Find("NetworkManager").GetComponent<NetworkScript>();
        }
        if (network.multiplayer)
        {
            network.GetComponent<DataGatherer>().StopAllCoroutines();
        }
        SceneManager.LoadScene("StartScene");
    }
    /// <summary>
    /// Time stays stopped in the reloaded scene until something sets timeScale back to 1, as
    /// StartSettingsScript.StartGame and DisableAllMenus do.
    /// </summary>
    public void RestartGame()
    {
        Time.timeScale = 0;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    
    /// <summary>
    /// An open menu closes and a closed one opens, but while the current mode's game-over screen is
    /// shown neither branch runs.
    /// </summary>
    public void ToggleMainMenu()
    {
        if(network.multiplayer)
        {
            if (multiplayerInGameMenu.activeSelf && !(gameOverScreenMultiP.activeSelf))
            {
                DisableAllMenus();
            }
            else if (!(gameOverScreenMultiP.activeSelf))
            {
                noMultiplayerWindow.SetActive(false);
                multiplayerInGameMenu.SetActive(true);
                multiplayerInGameMainMenu.SetActive(true);
                DisableButton.SetActive(true);
            }
        }
        else
        {
            // Set before the branch, so closing goes through DisableAllMenus, which puts it back
            // to 1, while a showing game-over screen leaves time stopped.
            Time.timeScale = 0;
            if (InGameMenu.activeSelf && !(gameOverScreenSingleP.activeSelf))
            {
                DisableAllMenus();
            }
            else if (!(gameOverScreenSingleP.activeSelf))
            {
                DisableButton.SetActive(true);
                InGameMainMenu.SetActive(true);
                InGameMenu.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Closes one layer per call in this priority: confirm windows, then team select back to its
    /// main menu, and only as the last case every menu.
    /// </summary>
    public void Return()
    {
        if(confirmWindowMultiP.activeSelf)
        {
            confirmWindowMultiP.SetActive(false);
        }
        else if(confirmWindowSingleP.activeSelf)
        {
            confirmWindowSingleP.SetActive(false);
        }
        else if (TeamSelectMenu.activeSelf && multiplayerInGameMenu.activeSelf)
        {
            TeamSelectMenu.SetActive(false);
            multiplayerInGameMainMenu.SetActive(true);
        }
        else if (TeamSelectMenu.activeSelf && InGameMenu.activeSelf)
        {
            TeamSelectMenu.SetActive(false);
            InGameMainMenu.SetActive(true);
        }
        else if (startGameMenu == null && !(gameOverScreenMultiP.activeSelf) && !(gameOverScreenSingleP.activeSelf))
        {
            // Skipped when startGameMenu exists (Start sets it only if that child is present) or a
            // game-over screen is showing, so Escape cannot dismiss those.
            DisableAllMenus();
        }
    }

    /// <summary>
    /// Shared close path that also resumes time, undoing the pause from TeamSelect and
    /// ToggleMainMenu; confirm windows and the no-multiplayer window are left as they are.
    /// </summary>
    public void DisableAllMenus()
    {
        Time.timeScale = 1;
        DisableButton.SetActive(false);
        InGameMenu.SetActive(false);
        TeamSelectMenu.SetActive(false);
        InGameMainMenu.SetActive(false);
        multiplayerInGameMenu.SetActive(false);
        multiplayerInGameMainMenu.SetActive(false);
    }

    /// <summary>
    /// Only raises the flag on the DataGatherer; this method neither leaves the scene nor changes
    /// any menu.
    /// </summary>
    public void Surrender()
    {
        GameObject.Find("NetworkManager").GetComponent<DataGatherer>().surrendered = true;
    }
}

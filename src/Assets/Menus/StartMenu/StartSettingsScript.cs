/*
 * Runs the pre-game setup screen. In multiplayer, Start pauses time and shows a welcome window
 * naming both players and the difficulty for 3.5 real-time seconds before calling InitiateGame;
 * single player calls it directly. InitiateGame locks all four team buttons in both the setup and
 * in-game menus. In multiplayer it then moves to the team chooser, which unlocks only the teams
 * marked owned in PlayerPrefs. StartGame resumes time, starts the game flow, resets the resource
 * bar's offsets and destroys this setup object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StartSettingsScript : MonoBehaviour
{
    private ChatHandler chat;
    private Transform resourceBar;
    private GameFlowScript gameFlow;
    private NetworkScript network;

    public Button orcs;
    public Button nature;
    public Button undead;
    public Button prophet;
    public GameObject orcLock;
    public GameObject natureLock;
    public GameObject undeadLock;
    public GameObject prophetLock;
    public Button orcsIngameMenu;
    public Button natureIngameMenu;
    public Button undeadIngameMenu;
    public Button prophetIngameMenu;

    public Text playerText;
    public Text difficultyText;
    public Text opponentText;
    public GameObject welcomeWindow;

    void Start()
    {
        Camera.main.GetComponent<TransitionHandler>().enabled = false;
        resourceBar = GameObject.Find("ResourcePanel").transform;
        gameFlow = GameObject.Find("GameFlow").GetComponent<GameFlowScript>();
        chat = GameObject.Find("ChatPanel").GetComponent<ChatHandler>();
        network = GameObject.Find("NetworkManager").GetComponent<NetworkScript>();
        if (network.multiplayer)
        {
            // Paused so nothing runs while the welcome window is up; the wait uses real time, so
            // it still ends at timeScale 0.
            Time.timeScale = 0f;
            StartCoroutine(SwitchWindows());
        }
        else
        {
            InitiateGame();
        }
    }

    System.Collections.IEnumerator SwitchWindows()
    {
        welcomeWindow.SetActive(true);
        // Same difficulty mapping as matchmaking: 1 is Normal, 1.2 is Hard, and any other value is
        // Impossible.
        if (network.Difficulty == 1f)
        {
            difficultyText.text = "Normal Difficulty";
            difficultyText.color = Color.green;
        }
        else if (network.Difficulty == 1.2f)
        {
            difficultyText.text = "Hard Difficulty";
            difficultyText.color = Color.yellow;
        }
        else
        {
            difficultyText.text = "Impossible Difficulty";
            difficultyText.color = Color.red;
        }
        playerText.text = network.playerName;
        opponentText.text = network.opponentName;
        yield return new WaitForSecondsRealtime(3.5f);
        InitiateGame();
    }

    private void InitiateGame()
    {
        // Only switches music off; a saved 1 leaves the sources as the scene set them.
        if(PlayerPrefs.GetInt("Music") == 0)
        {
            DisableMusic();
        }
        welcomeWindow.SetActive(false);
        // Everything starts locked and SetAvailableTeams later reopens just the owned teams, so
        // the two must run in this order.
        orcs.interactable = false;
        nature.interactable = false;
        undead.interactable = false;
        prophet.interactable = false;
        orcsIngameMenu.interactable = false;
        natureIngameMenu.interactable = false;
        undeadIngameMenu.interactable = false;
        prophetIngameMenu.interactable = false;
        orcLock.SetActive(true);
        natureLock.SetActive(true);
        undeadLock.SetActive(true);
        prophetLock.SetActive(true);

        // In single player the first screen stays up and the teams stay locked until
        // ChangeToTeamChooser is called.
        if (network.multiplayer)
        {
            ChangeToTeamChooser();
            gameFlow.Difficulty = network.Difficulty;
        }
    }

    public void SetAvailableTeams()
    {
        // A team counts as owned only when its key is exactly 1; missing keys read as 0 and stay
        // locked.
        if (PlayerPrefs.GetInt("OrcOwned") == 1)
        {
            orcs.interactable = true;
            orcsIngameMenu.interactable = true;
            orcLock.SetActive(false);
        }
        if (PlayerPrefs.GetInt("NatureOwned") == 1)
        {
            nature.interactable = true;
            natureIngameMenu.interactable = true;
            natureLock.SetActive(false);
        }
        if (PlayerPrefs.GetInt("UndeadOwned") == 1)
        {
            undead.interactable = true;
            undeadIngameMenu.interactable = true;
            undeadLock.SetActive(false);
        }
        if (PlayerPrefs.GetInt("ProphetOwned") == 1)
        {
            prophet.interactable = true;
            prophetIngameMenu.interactable = true;
            prophetLock.SetActive(false);
        }
    }

    public void ChangeToTeamChooser()
    {
        SetAvailableTeams();
        // Child 0 is the first setup screen and child 1 the team chooser, so their sibling order
        // in the hierarchy matters.
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(true);
    }

    public void StartGame()
    {
        // Undoes the multiplayer pause set in Start.
        Time.timeScale = 1;
        gameFlow.StartFirstStart();
        // Zero offsets make the resource bar fill its anchors exactly.
        resourceBar.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        resourceBar.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);


        // Destroying the setup object removes this script, so StartGame runs once per scene.
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Unlike MenuButtonActions.DisableMusic, it neither changes toggle buttons nor saves
    /// PlayerPrefs.
    /// </summary>
    public void DisableMusic()
    {
        GameObject[] audios = GameObject.FindGameObjectsWithTag("Music");
        foreach (var audio in audios)
        {
            audio.GetComponent<AudioSource>().enabled = false;
        }
    }
}

/*
 * Runs the match as a loop between a timed build phase and a wave phase, both in single player and
 * in a networked game against one opponent peer. Start caches scene objects by name, tag and child
 * index, then starts CameraMovements, which shows or hides panels depending on where the camera
 * stands. FirstStart opens the first build phase. BuildTimer counts that phase down and calls
 * WaveMode, which either spawns the next entry of MinionSpawner.wave through WaveSpawner or, once
 * WaveNumber reaches that array's length, runs InfiniteWave. After a wave, WaitForOpponent or
 * BuildMode opens the next build phase, and WaveNumber, the copied build grid and CameraMoveTime
 * carry state from one phase to the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameSparks.Core;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using GameSparks.RT;


public class GameFlowScript : MonoBehaviour
{
    /// <summary>
    /// Start creates this as an empty list; nothing in this class adds to it.
    /// </summary>
    [System.NonSerialized] public List<GameObject> DeadLegionnaires; 

    /// <summary>
    /// WaveMode sets this to true and BuildMode sets it back to false.
    /// </summary>
    public bool waveActive;

    public string currentTeam = "Not yet chosen";

    /// <summary>
    /// This is the drag in progress, if any. When the build countdown runs out, BuildTimer calls
    /// its PrematureOnEnd so the drag ends before the wave starts.
    /// </summary>
    public DragHandler objectDragged;

    /// <summary>
    /// This is held as text, and WaitForOpponent keeps waiting until it is exactly "0".
    /// </summary>
    public string minionsLeft = "0";

    private NetworkScript network;

    private DataGatherer dataGatherer;

    /// <summary>
    /// This counts waves already started. WaveSpawner reads MinionSpawner.wave at this index before
    /// incrementing it, so the value also points at the next wave. When it equals the array length,
    /// the infinite wave comes next.
    /// </summary>
    [SerializeField] private int waveNumber;
    /// <summary>
    /// KillMindcontrolledUnits destroys these at the start of each build phase but does not remove
    /// them, so destroyed entries stay in the list and fail its null check.
    /// </summary>
    private List<GameObject> mindcontrolledUnits = new List<GameObject>();
    public List<GameObject> MindcontrolledUnits { get => mindcontrolledUnits; set => mindcontrolledUnits = value; }
    public int WaveNumber { get => waveNumber; set => waveNumber = value; }
    public float BuildingTime { get => buildingTime; set => buildingTime = value; }
    public float Difficulty { get => difficulty; set => difficulty = value; }

    /// <summary>
    /// WaveSpawner spawns this many minions per one-second step.
    /// </summary>
    [SerializeField] private int spawnInterval;

    /// <summary>
    /// This holds the seconds left in the current build phase. BuildTimer sets it to 25 and counts
    /// it down, and setting it to zero from elsewhere ends the phase on the next frame, as
    /// GiveAllMineralsAtPrematureStart does.
    /// </summary>
    [SerializeField] private float buildingTime;
    /// <summary>
    /// This multiplies BaseDamage and MaxHitpoint of regular and infinite-wave minions. SaveScores
    /// only records a score when the value is exactly 0.8, 1 or 1.3.
    /// </summary>
    [SerializeField] private float difficulty = 1f;

    /// <summary>
    /// WaveSpawner scatters minions around this centre point, while InfiniteWave spawns exactly on
    /// it.
    /// </summary>
    private Vector3 spawnArea = new Vector3(109f, 3f, 20f);
    /// <summary>
    /// CameraMovements treats the camera as showing a screen only when its position equals one of
    /// these points, so each must match where the camera is moved for that screen.
    /// </summary>
    private Vector3 buildCameraPos = new Vector3(113f, 90f, 155f);
    private Vector3 workerCameraPos = new Vector3(57f, 65f, 170f);
    private Vector3 kingCameraPos = new Vector3(35.1f, 97f, 489.2f);
    private Vector3 multiplayerPos = new Vector3(264.2f, 105.9f, 265f);

    private Animator buildOverlayAnimation;
    private Animator sendPanelAnimation;
    private Animator sendButtonAnimation;
    private Animator nextWaveBtnAnimation;
    private Animator kingUpgradesAnimation;
    private Animator kingSpellsAnimation;

    private GameObject workerSpawner;
    private GameObject sendOverlay;
    private GameObject multiplayerInfo;
    private GameObject noMultiplayerWindow;
    private GameObject waitForOpponentWindow;
    private GameObject waitForOppFinishWindow;
    private GameObject mainUI;

    private Animator cameraAnimator;

    private GameObject currentGrid;

    private GameObject oldGrid;

    private GameObject minionListInHierarchy; 

    private ResourceHandler bank;

    private ClickHandler click;

    private ChatHandler chat;

    private Text minionsLeftNumber;

    private Text minionsLeftLabel;

    private Transform spawningText;

    [System.NonSerialized] public bool legionniareAggro;

    private TextAnimation mainTextAnimation;

    private GameObject wavePanel;

    private Camera mainCam;

    private int enemiesKilled;

    private int enemiesLeaked;

    private int oreCollected;

    private bool nextWaveSwipe;

    //for GiveAllMineralsAtPrematureStart
    private WorkerBehaviour[] workerBehaviours;

    /// <summary>
    /// These are scratch values for GiveAllMineralsAtPrematureStart and are overwritten for each
    /// worker.
    /// </summary>
    private int tickOfMinerals;

    private int leftTime;

    /// <summary>
    /// This is the time budget for CameraMovements. While it is positive the loop runs every frame
    /// and spends it; at zero or below the loop sleeps until something sets it positive again.
    /// </summary>
    private float cameraMoveTime = 1f;

    /// <summary>
    /// WaveMode resets this to false at the start of every wave.
    /// </summary>
    [System.NonSerialized] public bool alreadySwitchToKingCameraOnce;

    public enum Step { }

    public enum StepVictory { }

    // Start is called before the first frame update
    void Start()
    {
        
        // Every lookup below depends on fixed object names, tags and child positions, so renaming
        // or reordering those scene objects breaks startup.
        mainCam = Camera.main;
        mainUI = GameObject.Find("Main UI");
        waitForOpponentWindow = mainUI.transform.Find("WaitForOpponentWindow").gameObject;
        waitForOppFinishWindow = mainUI.transform.Find("WaitForOppFinish").gameObject;
        DeadLegionnaires = new List<GameObject>();
        mainTextAnimation = GameObject.FindWithTag("TextAnimation").transform.Find("MainText").GetComponent<TextAnimation>();
        workerSpawner = GameObject.Find("WorkerSpawner");

        click = GameObject.Find("ClickHandler").GetComponent<ClickHandler>();

        multiplayerInfo = mainUI.transform.Find("MultiplayerInfo").gameObject;
        minionListInHierarchy = GameObject.Find("MinionsAlive");

        cameraAnimator = Camera.main.GetComponent<Animator>();
        buildOverlayAnimation = GameObject.FindWithTag("buildOverlay").GetComponent<Animator>();
        nextWaveBtnAnimation = GameObject.Find("NextWaveBtn").GetComponent<Animator>();
        kingUpgradesAnimation = GameObject.Find("KingUpgradeBtns").GetComponent<Animator>();
        kingSpellsAnimation = GameObject.Find("BuyKingSpellsBtns").GetComponent<Animator>();
        sendOverlay = GameObject.FindWithTag("sendOverlay");
        // The send overlay's first child must carry the panel animator and its second child the
        // button animator.
        sendPanelAnimation = sendOverlay.transform.GetChild(0).GetComponent<Animator>();
        sendButtonAnimation = sendOverlay.transform.GetChild(1).GetComponent<Animator>();

        currentGrid = GameObject.FindWithTag("buildGrid");

        bank = GameObject.Find("ResourcePanel").GetComponent<ResourceHandler>();

        wavePanel = GameObject.Find("WaveInfo");
        spawningText = wavePanel.transform.Find("SpawnText");
        minionsLeftNumber = wavePanel.transform.Find("MinionsLeft").GetComponent<Text>();
        minionsLeftLabel = wavePanel.transform.Find("MinionsLeftText").GetComponent<Text>();

        chat = GameObject.Find("ChatPanel").GetComponent<ChatHandler>();

        network = GameObject.Find("NetworkManager").GetComponent<NetworkScript>();

        dataGatherer = GameObject.Find("NetworkManager").GetComponent<DataGatherer>();

        noMultiplayerWindow = mainUI.transform.Find("NoMultiplayerWindow").gameObject;

        // The three popups start hidden; FirstStart, WaitForOpponent and CameraMovements show them
        // when needed.
        noMultiplayerWindow.SetActive(false);
        waitForOpponentWindow.SetActive(false);
        waitForOppFinishWindow.SetActive(false);

        dataGatherer.LoadMultiplayer();

        // The camera loop starts last, so every reference it reads has already been cached above.
        StartCoroutine("CameraMovements");
    }

    private void Update()
    {
        
    }

    public void StartFirstStart()
    {
        StartCoroutine(FirstStart());
    }

    public int EnemiesKilled { get => enemiesKilled; set => enemiesKilled = value; }
    public int EnemiesLeaked { get => enemiesLeaked; set => enemiesLeaked = value; }
    public int OreCollected { get => oreCollected; set => oreCollected = value; }

    /// <summary>
    /// In multiplayer, the first build phase waits until both sides are ready. A reliable "ready"
    /// message goes to the opponent peer with op code 4, and then dataGatherer.Ready is polled
    /// every 0.2 seconds. Single player starts at once. Both paths add the starting worker, enable
    /// the camera's TransitionHandler, put the camera animator and build overlay into build mode,
    /// and start BuildTimer.
    /// </summary>
    public IEnumerator FirstStart()
    {
        if (network.multiplayer)
        {
            waitForOpponentWindow.SetActive(true);
            using (RTData data = RTData.Get())
            {
                data.SetString(1, "ready");
                network.GameSparksRTUnity.SendData(4, GameSparksRT.DeliveryIntent.RELIABLE, data, new int[]{
                    (int)network.opponentPeerID});
            }
            // The loop has no time limit; it ends only when dataGatherer.Ready turns true.
            while (true)
            {
                if (dataGatherer.Ready)
                {
                    bank.AddWorker();
                    mainCam.GetComponent<TransitionHandler>().enabled = true;
                    waitForOpponentWindow.SetActive(false);
                    // These are the same animator parameters BuildMode sets. BuildTimer clears
                    // WaveCompleted again when the build phase ends.
                    cameraAnimator.SetBool("WaveCompleted", true);
                    cameraAnimator.SetTrigger("BuildPhaseStarted");
                    buildOverlayAnimation.SetBool("Buildmode", true);
                    buildOverlayAnimation.GetComponent<LegionnaireList>().UpdateCanAfford();
                    StartCoroutine("BuildTimer");
                    break;
                }
                yield return new WaitForSeconds(0.2f);
            }
        }
        else
        {
            mainCam.GetComponent<TransitionHandler>().enabled = true;
            bank.AddWorker();
            cameraAnimator.SetBool("WaveCompleted", true);
            cameraAnimator.SetTrigger("BuildPhaseStarted");
            buildOverlayAnimation.SetBool("Buildmode", true);
            buildOverlayAnimation.GetComponent<LegionnaireList>().UpdateCanAfford();
            StartCoroutine("BuildTimer");
        }

        yield return null;
    }

    public void StartWaitForOpponent()
    {
        StartCoroutine(WaitForOpponent());
    }

    /// <summary>
    /// In multiplayer, the waiting window stays up and minionsLeft is checked every 0.2 seconds;
    /// the build phase starts only once it reads "0". Single player goes straight to BuildMode.
    /// </summary>
    public IEnumerator WaitForOpponent()
    {
        if (network.multiplayer)
        {
            while (true)
            {
                if (!waitForOppFinishWindow.activeSelf)
                {
                    waitForOppFinishWindow.SetActive(true);
                } 
                if (minionsLeft == "0")
                {
                    waitForOppFinishWindow.SetActive(false);
                    BuildMode();
                    break;
                }

                yield return new WaitForSeconds(0.2f);
            }
        }
        else
        {
            BuildMode();
        }

        yield return null;
    }

    /// <summary>
    /// Opens a build phase after a wave. It removes mind-controlled units, clears the wave flags
    /// and announces the last build phase when needed. It then returns camera and overlay to build
    /// mode, wakes CameraMovements, swaps in the grid copy and starts BuildTimer.
    /// </summary>
    public void BuildMode()
    {
        KillMindcontrolledUnits();
        waveActive = false;
        // For example, with four waves defined, WaveNumber is 4 after the fourth wave, so this
        // build phase is the last one before the endless wave.
        if (WaveNumber == MinionSpawner.wave.Length)
        {
            StartCoroutine(InfiniteWaveText());
        }
        legionniareAggro = false;
        //Set trigger back to eventtriggerexit

        mainCam.GetComponent<TransitionHandler>().ResetTriggers();

        cameraAnimator.SetBool("WaveCompleted", true);

        cameraAnimator.SetTrigger("BuildPhaseStarted");

        buildOverlayAnimation.SetBool("Buildmode", true);

        // A positive value lets the CameraMovements loop run again for about one second, so the
        // panels follow the camera move.
        CameraMoveTime = 1f;

        buildOverlayAnimation.GetComponent<LegionnaireList>().UpdateCanAfford();

        StartCoroutine("WaitToActivateNewGrid");

        StartCoroutine("BuildTimer");
    }

    /// <summary>
    /// Destroys the grid that was in play during the wave and, 0.2 seconds later, shows the copy
    /// WaveMode made of it when the wave began.
    /// </summary>
    public IEnumerator WaitToActivateNewGrid()
    {
        Destroy(oldGrid);
        yield return new WaitForSeconds(0.2f);
        currentGrid.SetActive(true);
    }

    /// <summary>
    /// For a regular wave, the current build grid is reset to its start colours and cloned under
    /// the same parent. The clone stays inactive as currentGrid until WaitToActivateNewGrid swaps
    /// it in, so the next build phase gets the grid as it stood at wave start. When WaveNumber
    /// equals the wave array length, no copy is made and InfiniteWave runs instead.
    /// </summary>
    private void WaveMode()
    {
        alreadySwitchToKingCameraOnce = false;
        waveActive = true;
        if (WaveNumber == MinionSpawner.wave.Length)
        {
            StartCoroutine(InfiniteWave());
        }
        else
        {
            // By now the previous clone is active and the grid before it has been destroyed, so
            // the tag lookup returns the grid used in this build phase.
            oldGrid = GameObject.FindWithTag("buildGrid");
            oldGrid.GetComponent<ResetImages>().ChangeColorToStartColor();
            currentGrid = Instantiate(oldGrid, oldGrid.transform.position, oldGrid.transform.rotation, oldGrid.transform.parent);
            currentGrid.name = "newGrid";
            currentGrid.SetActive(false);

            StartCoroutine("WaveSpawner");
        }
    }

    /// <summary>
    /// Shows four messages two seconds apart, announcing that this is the last build phase.
    /// </summary>
    private IEnumerator InfiniteWaveText()
    {
        yield return new WaitForSeconds(2f);
        mainTextAnimation.pushText("Final wave coming up");
        yield return new WaitForSeconds(2f);
        mainTextAnimation.pushText("This is the last time you can build");
        yield return new WaitForSeconds(2f);
        mainTextAnimation.pushText("Next wave will continuously spawn new minions");
        yield return new WaitForSeconds(2f);
        mainTextAnimation.pushText("Good luck");
    }

    /// <summary>
    /// Runs the endless last wave. Every 40 seconds it spawns one copy of the final
    /// MinionSpawner.wave entry (index WaveNumber - 1, since WaveNumber equals the array length
    /// here) at the exact spawn point, scaled by Difficulty. WaveNumber is not advanced, and the
    /// loop never ends on its own.
    /// </summary>
    private IEnumerator InfiniteWave()
    {
        Minions wave = MinionSpawner.wave[WaveNumber - 1];
        mainTextAnimation.pushText("Infinite wave started");
        while(true)
        {
            bank.UpdateWaveNumber();
            bank.UpdateMinionsLeft(1);

            Vector3 spawnPosition = new Vector3(spawnArea.x, spawnArea.y, spawnArea.z);
            Quaternion spawnRotation = Quaternion.identity;

            GameObject minionCopy = Instantiate(wave.minion, spawnPosition, spawnRotation, minionListInHierarchy.transform);
            minionCopy.GetComponent<BaseBehaviour>().BaseDamage *= Difficulty;
            minionCopy.GetComponent<BaseBehaviour>().MaxHitpoint *= Difficulty;
            minionCopy.name = "InfiniteWave";
            yield return new WaitForSeconds(40f);
        }
    }

    public bool NextWaveSwipe { get => nextWaveSwipe; set => nextWaveSwipe = value; }
    public float CameraMoveTime { get => cameraMoveTime; set => cameraMoveTime = value; }

    /// <summary>
    /// Matches the UI panels to the camera's position while CameraMoveTime is positive. At the
    /// build position it shows the build overlay and next-wave button, at the worker position the
    /// send panels, at the king position the king panels, and at the multiplayer position the
    /// multiplayer info or the no-multiplayer window. Unity's Vector3 comparison tolerates tiny
    /// float differences, but the camera must still settle on these points.
    /// </summary>
    private IEnumerator CameraMovements()
    {
         

        while (true)
        {           
            // The build overlay stays hidden away from the build view, in multiplayer until the
            // opponent's packet has arrived, and while a StartGameMenu object is still under the
            // main UI.
            if (mainCam.transform.position != buildCameraPos || (network.multiplayer && !dataGatherer.packetReceived) || mainUI.transform.Find("StartGameMenu") != null)
            {
                buildOverlayAnimation.SetBool("Buildmode", false);
                nextWaveBtnAnimation.SetBool("Activate", false);
            }
            else if(WaveNumber <= MinionSpawner.wave.Length)
            {
                // Because every pass clears NextWaveSwipe, the button only appears in single
                // player when the flag was set since the previous pass.
                if (NextWaveSwipe && !network.multiplayer)
                {
                    nextWaveBtnAnimation.SetBool("Activate", true);
                }
                buildOverlayAnimation.SetBool("Buildmode", true);
            }

            if (mainCam.transform.position != workerCameraPos)
            {
                sendPanelAnimation.SetBool("WorkerScreen", false);
                sendButtonAnimation.SetBool("WorkerScreen", false);
            }
            else
            {
                sendPanelAnimation.SetInteger("Wave", WaveNumber);
                sendPanelAnimation.SetBool("WorkerScreen", true);
                sendButtonAnimation.SetBool("WorkerScreen", true);
            }

            if (mainCam.transform.position != kingCameraPos)
            {
                kingUpgradesAnimation.SetBool("KingScreen", false);
                kingSpellsAnimation.SetBool("KingScreen", false);
            }
            else
            {
                kingUpgradesAnimation.SetBool("KingScreen", true);
                kingSpellsAnimation.SetBool("KingScreen", true);
            }

            if (mainCam.transform.position != multiplayerPos)
            {
                if (!network.multiplayer)
                {
                    noMultiplayerWindow.SetActive(false);
                }
                multiplayerInfo.SetActive(false);
                // Leaving the multiplayer view closes an open chat window and hides the chat
                // button.
                if (chat.chatWindowsActive)
                {
                    chat.ToggleChatWindow();
                }
                chat.chatButton.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                if (network.multiplayer)
                {
                    multiplayerInfo.SetActive(true);
                    chat.chatButton.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    noMultiplayerWindow.SetActive(true);
                }
            }
            // Each pass spends one frame's time. Once the budget is used up, the coroutine sleeps
            // until code such as BuildMode or BuildTimer sets CameraMoveTime above zero. For
            // example, a value of 1 at 60 frames per second gives about 60 passes.
            CameraMoveTime -= Time.deltaTime;
            nextWaveSwipe = false;
            yield return new WaitUntil(() => CameraMoveTime > 0f);
        }
    }

    public void CheckCameraAnimations()
    {
        
    }

    private void updateBuildTimeLeft()
    {
        // The display truncates to whole seconds, so 24.7 seconds left shows as 24.
        spawningText.GetChild(0).GetComponent<Text>().text = ((int)buildingTime).ToString();
    }

    /// <summary>
    /// Runs one build phase. It pays income plus a wave bonus, hides the minions-left counter and
    /// shows a 25-second countdown. When the countdown ends, it finishes any drag, clears
    /// WaveCompleted on the camera animator, restores the counter and calls WaveMode.
    /// </summary>
    private IEnumerator BuildTimer()
    {
        bank.AddGold(bank.Income);
        if(WaveNumber != 0)
        {
            // The bonus is WaveNumber * 3 + 10, so after wave 4 it pays 22 gold. No bonus is paid
            // before the first wave, while WaveNumber is 0.
            bank.AddGold((WaveNumber * 3 + 10));
            mainTextAnimation.pushText( (WaveNumber * 3 + 10).ToString() + " gold was awarded for completing the wave");
        }
        
        Color numberColor = minionsLeftNumber.color;
        Color labelColor = minionsLeftLabel.color;

        // Only the alpha changes, so the texts keep their colour; the same copies are made opaque
        // again at the end.
        numberColor.a = 0f;
        labelColor.a = 0f;

        minionsLeftNumber.color = numberColor;
        minionsLeftLabel.color = labelColor;

        spawningText.gameObject.SetActive(true);
        click.StopCurrentToolTip();
        buildingTime = 25f;
        // Time is subtracted after the yield, so the first frame still shows the full 25.
        while (buildingTime > 0f)
        {
            updateBuildTimeLeft();
            yield return null;
            buildingTime -= Time.deltaTime;
        }

        // An item still being dragged when time runs out is ended here, before WaveMode copies the
        // grid.
        if(objectDragged != null)
        {
            objectDragged.PrematureOnEnd();
        }

        mainCam.GetComponent<TransitionHandler>().ResetTriggers();

        cameraAnimator.SetBool("WaveCompleted", false);

        CameraMoveTime = 1f;

        spawningText.gameObject.SetActive(false);
        numberColor.a = 1f;
        labelColor.a = 1f;
        minionsLeftNumber.color = numberColor;
        minionsLeftLabel.color = labelColor;
        WaveMode();
    }

    /// <summary>
    /// Stores WaveNumber as the best wave under the easy, normal or hard key, chosen by an exact
    /// float match on Difficulty. A missing key reads as 0, and any other difficulty saves nothing.
    /// WaveSpawner calls this right after incrementing WaveNumber, so the value stored is the wave
    /// just started.
    /// </summary>
    private void SaveScores()
    {
        if (Difficulty == 0.8f)
        {
            if (PlayerPrefs.GetInt("easy") < WaveNumber)
            {
                PlayerPrefs.SetInt("easy", WaveNumber);
            }
        }
        else if (Difficulty == 1f)
        {
            if (PlayerPrefs.GetInt("normal") < WaveNumber)
            {
                PlayerPrefs.SetInt("normal", WaveNumber);
            }
        }
        else if (Difficulty == 1.3f)
        {
            if (PlayerPrefs.GetInt("hard") < WaveNumber)
            {
                PlayerPrefs.SetInt("hard", WaveNumber);
            }
        }
    }

    /// <summary>
    /// Sends the twelve send counts to the opponent peer as one reliable message with op code 3,
    /// putting array index i under key i + 1. The array must hold at least twelve entries.
    /// </summary>
    private void SendMinions(int[] sendList)
    {
        using (RTData data = RTData.Get())
        {
            data.SetInt(1, sendList[0]);
            data.SetInt(2, sendList[1]);
            data.SetInt(3, sendList[2]);
            data.SetInt(4, sendList[3]);
            data.SetInt(5, sendList[4]);
            data.SetInt(6, sendList[5]);
            data.SetInt(7, sendList[6]);
            data.SetInt(8, sendList[7]);
            data.SetInt(9, sendList[8]);
            data.SetInt(10, sendList[9]);
            data.SetInt(11, sendList[10]);
            data.SetInt(12, sendList[11]);
            network.GameSparksRTUnity.SendData(3, GameSparksRT.DeliveryIntent.RELIABLE, data, new int[]{
                (int)network.opponentPeerID});
        }
    }

    /// <summary>
    /// Spawns one regular wave. In multiplayer it first sends the queued send counts and replaces
    /// them with a new zeroed array. It then reads MinionSpawner.wave at the old WaveNumber,
    /// increments WaveNumber, saves scores and spawns spawnInterval minions per second. Finally it
    /// spawns and clears the extra minions: those received from the opponent in multiplayer, or the
    /// local send list in single player.
    /// </summary>
    private IEnumerator WaveSpawner()
    {
        if (network.multiplayer)
        {
            int[] sendList = sendOverlay.GetComponent<SendList>().multiplayerSends;
            SendMinions(sendList);
            sendOverlay.GetComponent<SendList>().multiplayerSends = new int[12];
        }

        Minions wave = MinionSpawner.wave[WaveNumber];
        WaveNumber++;
        SaveScores();
        bank.UpdateWaveNumber();
        int spawned = 0;
        mainTextAnimation.pushText("Wave number " + WaveNumber.ToString() + " started, spawning " + 
            wave.amount.ToString() + " " + wave.minion.name + "s");

        // For example, amount 10 with spawnInterval 4 spawns groups of 4, 4 and 2, each followed
        // by a one-second wait.
        while (spawned < wave.amount)
        {
            for (int i = 0; i < spawnInterval; i++)
            {
                if (spawned == wave.amount)
                {
                    break;
                }
                bank.UpdateMinionsLeft(1);

                // Integer Random.Range excludes its upper bound, so the x offset runs from -14 to
                // 13 and the z offset from -10 to 4 around spawnArea.
                Vector3 spawnPosition = new Vector3(spawnArea.x + Random.Range(-14, 14), spawnArea.y, spawnArea.z + Random.Range(-10, 5));
                Quaternion spawnRotation = Quaternion.identity;

                GameObject minionCopy = Instantiate(wave.minion, spawnPosition, spawnRotation, minionListInHierarchy.transform);
                // For example, with Difficulty 1.3 a minion with BaseDamage 10 and MaxHitpoint 100
                // becomes 13 and 130.
                minionCopy.GetComponent<BaseBehaviour>().BaseDamage *= Difficulty;
                minionCopy.GetComponent<BaseBehaviour>().MaxHitpoint *= Difficulty;
                minionCopy.name = wave.minion.name;
                spawned++;
            }
            yield return new WaitForSeconds(1);
        }
        // Extra minions are placed like regular ones but are not scaled by Difficulty; each one
        // still raises the minions-left count.
        if (network.multiplayer)
        {
            foreach (GameObject sendMinion in dataGatherer.sendList)
            {
                Vector3 spawnPosition = new Vector3(spawnArea.x + Random.Range(-14, 14), spawnArea.y, spawnArea.z + Random.Range(-10, 5));
                Quaternion spawnRotation = Quaternion.identity;
                Instantiate(sendMinion, spawnPosition, spawnRotation, minionListInHierarchy.transform);
                bank.UpdateMinionsLeft(1);
            }
            dataGatherer.sendList.Clear();
        }
        else
        {
            foreach (GameObject sendMinion in sendOverlay.GetComponent<SendList>().toSend)
            {
                Vector3 spawnPosition = new Vector3(spawnArea.x + Random.Range(-14, 14), spawnArea.y, spawnArea.z + Random.Range(-10, 5));
                Quaternion spawnRotation = Quaternion.identity;
                Instantiate(sendMinion, spawnPosition, spawnRotation, minionListInHierarchy.transform);
                bank.UpdateMinionsLeft(1);
            }
            sendOverlay.GetComponent<SendList>().toSend.Clear();
        }
    }

    /// <summary>
    /// Used when the build phase is cut short. For each worker it pays the wood that worker would
    /// have earned in the remaining buildingTime and moves its tick timer forward by the same time.
    /// It then zeroes BuildingTime, so BuildTimer ends on the next frame.
    /// </summary>
    public void GiveAllMineralsAtPrematureStart()
    {
        workerBehaviours = workerSpawner.GetComponentsInChildren<WorkerBehaviour>();

        for (int i = 0; i < workerBehaviours.Length; i++)
        {
            // Example: 17.6 seconds left, a tick every 5 seconds and 3 seconds to the next tick
            // give 3 full ticks and leftTime 17 % 5 = 2. Since 2 < 3, the timer drops to 1 and 3
            // ticks are paid. With 1 second to the next tick instead, 2 >= 1, so a fourth tick is
            // paid and the timer becomes 5 - (2 - 1) = 4.
            tickOfMinerals = (int)(buildingTime / workerBehaviours[i].timeBetweenMineralTicks);
            leftTime = (int)buildingTime % workerBehaviours[i].timeBetweenMineralTicks;

            if (leftTime >= workerBehaviours[i].timeToNextTick)
            {
                workerBehaviours[i].timeToNextTick = workerBehaviours[i].timeBetweenMineralTicks - (leftTime - workerBehaviours[i].timeToNextTick);
                tickOfMinerals++;
            }
            else
            {
                workerBehaviours[i].timeToNextTick -= leftTime;
            }
            // The wood per tick comes from bank.WoodIncome and is the same for every worker.
            bank.AddWood(tickOfMinerals * bank.WoodIncome);
        }
        BuildingTime = 0f;
    }

    /// <summary>
    /// Destroyed objects compare equal to null in Unity, so units already destroyed by an earlier
    /// call are skipped.
    /// </summary>
    private void KillMindcontrolledUnits()
    {
        foreach(GameObject unit in MindcontrolledUnits)
        {
            if(unit != null)
            Destroy(unit);
        }
        legionniareAggro = false;
    }
}

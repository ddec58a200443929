/*
 * Exchanges match status with the opponent over GameSparks real-time and shows the opponent's
 * values in the scene UI. LoadMultiplayer looks up the scene objects and text fields by name and,
 * in multiplayer, starts SendInfo, which every quarter second packs the local team, economy and
 * king stats into string slots 1 to 13 and sends them to the opponent's peer. updateData,
 * updateSendList and PlayerReady read incoming packets by the same slot numbers, so sender and
 * receiver must agree on what each slot means. LoadMultiplayer must run before updateData or
 * GameOver, because both use the references it looks up. A "Dead" in slot 13 from either side ends
 * the match through GameOver.
 */
using GameSparks.Core;
using GameSparks.RT;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class DataGatherer : MonoBehaviour {

    //Cached
    private string playerName;
    private string currentTeam;
    private string minionsAlive;
    private string netWorth;
    private string woodIncome;
    private string goldIncome;
    private string kingMaxHP;
    private string kingHP;
    private string kingAttack;
    private string kingReg;
    private string kingAbility;

    private List<GameObject> sends;
    private ResourceHandler bank;
    private BaseBehaviour king;
    private GameFlowScript gameFlow;

    //UI components
    private Text pName;
    private Text team;
    private Text mercenariesLeft;
    public Text minionsLeft;
    private Text networthCount;
    private Text incomeCount;
    private Text workerCount;
    private Text kingHPReg;
    private Text kingHealth;
    private Text kingDamage;

    public bool surrendered;
    private GameObject gameOverScreen;
    private GameObject mainUI;
    private GameObject multiplayerInfo;

    /********************
     * MULTIPLAYER DATA *
     ********************/
    private NetworkScript network;
    private SendList sendOverlay;
    public bool packetReceived; //Flag that describes whether or not the opponents data has been received
    /// <summary>
    /// Opponent stats start as "0", so the game-over board shows zeros if the match ends before any
    /// packet arrives.
    /// </summary>
    string opponentCollected = "0";
    string opponentLeaks = "0";
    string opponentKills = "0";

    /// <summary>
    /// Only PlayerReady sets this, through the Ready property.
    /// </summary>
    bool ready;
    public List<GameObject> sendList; //List of opponents unit sends - intially null and gets info on events

    void Start() {

    }

    public void LoadMultiplayer() {
        // Stops any earlier SendInfo loop first, so calling this twice does not leave two loops
        // sending at once.
        StopAllCoroutines();

        bank = GameObject.Find("ResourcePanel").GetComponent<ResourceHandler>();
        king = GameObject.Find("King").GetComponent<BaseBehaviour>();
        gameFlow = GameObject.Find("GameFlow").GetComponent<GameFlowScript>();
        pName = GameObject.Find("PlayerName").GetComponent<Text>();
        team = GameObject.Find("TeamText").GetComponent<Text>();
        mercenariesLeft = GameObject.Find("MercenariesLeftCount").GetComponent<Text>();
        minionsLeft = GameObject.Find("MinionsLeftCount").GetComponent<Text>();
        networthCount = GameObject.Find("NetworthCount").GetComponent<Text>();
        incomeCount = GameObject.Find("IncomeCount").GetComponent<Text>();
        workerCount = GameObject.Find("WorkerCountCount").GetComponent<Text>();
        kingHPReg = GameObject.Find("KingHPRegText").GetComponent<Text>();
        kingHealth = GameObject.Find("KingHPText").GetComponent<Text>();
        kingDamage = GameObject.Find("KingDamageText").GetComponent<Text>();
        network = GameObject.Find("NetworkManager").GetComponent<NetworkScript>();


        mainUI = GameObject.FindGameObjectWithTag("MainUI");

        if (network.multiplayer == true) {
            // The panel shows the opponent, so it gets the opponent's name rather than the local
            // player's.
            pName.text = network.opponentName;
            StartCoroutine(SendInfo());
        }
    }

    //Updates UI data based on the packet received 
    public void updateData(RTPacket packet) {
        // Packets that arrive outside GameScene are ignored, because the cached Text references
        // belong to that scene.
        if (SceneManager.GetActiveScene().name == "GameScene") {
            packetReceived = true;

            // Slot numbers mirror SendInfo: 1 team, 2 minions left, 3 net worth, 4 workers/wood, 5
            // income, 6 king HP, 7 damage, 8 regen, 9 mercenaries, 10 to 12 the stats for the
            // game-over board.
            team.text = packet.Data.GetString(1);
            minionsLeft.text = packet.Data.GetString(2);
            gameFlow.minionsLeft = minionsLeft.text;
            networthCount.text = packet.Data.GetString(3);
            workerCount.text = packet.Data.GetString(4);
            incomeCount.text = packet.Data.GetString(5);
            kingHealth.text = packet.Data.GetString(6);
            kingDamage.text = packet.Data.GetString(7);
            kingHPReg.text = packet.Data.GetString(8);
            mercenariesLeft.text = packet.Data.GetString(9);
            opponentCollected = packet.Data.GetString(10);
            opponentKills = packet.Data.GetString(11);
            opponentLeaks = packet.Data.GetString(12);

            // The opponent reported its king dead or a surrender, so the local player wins.
            if (packet.Data.GetString(13) == "Dead") {
                print("YOU WIN!!");
                GameOver(true);
            }
        }
    }

    public bool Ready {
        get {
            return ready;
        }

        set {
            ready = value;
        }
    }

    public void PlayerReady(RTPacket packet) {
        // Only the exact string "ready" sets the flag; any other value leaves it as it was, so it
        // is never reset to false here.
        string state = packet.Data.GetString(1);

        if (state == "ready") {
            Ready = true;
        }
    }

    //Updates the send list for the match, called when first packet is received
    public void updateSendList(RTPacket packet) {
        sendOverlay = GameObject.FindGameObjectWithTag("sendOverlay").GetComponent<SendList>();
        // Rebuilt from empty on each call. Each slot i from 1 to 12 holds a count for overlay
        // entry i−1. For example, if slot 3 holds 2, the overlay's third entry is added twice.
        sendList = new List<GameObject>();

        for (uint i = 1; i < 13; i++) {
            for (int j = 0; j < packet.Data.GetInt(i); j++) {
                sendList.Add(sendOverlay.sendList[(int)i - 1].gameObject);

            }
        }
    }

    IEnumerator SendInfo() {
        // WaitForSeconds uses scaled time, so once GameOver sets timeScale to 0 this loop stops
        // advancing.
        yield return new WaitForSeconds(.25f);

        while (true) {
            // The RTData is disposed after each send by the using block.
            using (RTData data = RTData.Get()) {
                data.SetString(1, gameFlow.currentTeam);
                data.SetString(2, bank.MinionsLeft.ToString());
                data.SetString(3, bank.Networth.ToString());
                // Workers and wood income share one slot; 3 workers and 2 wood income become
                // "3/2".
                data.SetString(4, bank.Workers.ToString() + "/"
                    + bank.WoodIncome.ToString());
                data.SetString(5, bank.Income.ToString());
                // Hitpoints are truncated. 57.8 of 100 is sent as "57/100".
                data.SetString(6, ((int)king.Hitpoint).ToString() + "/" +
                    king.MaxHitpoint.ToString());
                data.SetString(7, king.BaseDamage.ToString() + " + " +
                    king.BonusDamage.ToString());
                data.SetString(8, king.HpReg.ToString() + "/Second");
                data.SetString(9, GetMercenariesLeft());
                data.SetString(10, gameFlow.OreCollected.ToString());
                data.SetString(11, gameFlow.EnemiesKilled.ToString());
                // Only strictly negative hitpoints count as death; exactly 0 is still sent as
                // "Alive".
                if (king.Hitpoint < 0) {
                    // On death or surrender, the leak count includes the minions still left.
                    // Otherwise slot 12 carries only the minions left.
                    data.SetString(12, (gameFlow.EnemiesLeaked + bank.MinionsLeft).ToString());
                    data.SetString(13, "Dead");
                    // The local defeat screen is shown before this packet reaches the opponent.
                    GameOver(false);
                } else if (surrendered) {
                    data.SetString(12, (gameFlow.EnemiesLeaked + bank.MinionsLeft).ToString());
                    data.SetString(13, "Dead");
                    GameOver(false);
                } else {
                    data.SetString(12, bank.MinionsLeft.ToString());
                    data.SetString(13, "Alive");
                }

                // Sent as event code 2 with reliable delivery, addressed only to the opponent's
                // peer.
                network.GameSparksRTUnity.SendData(2, GameSparksRT.DeliveryIntent.RELIABLE, data,
                    network.opponentPeerID.Value);
            }

            yield return new WaitForSeconds(0.25f);
        }
    }

    /// <summary>
    /// Counts only objects tagged Legionnaire that also have a BoxCollider, and returns the count
    /// as a string for slot 9.
    /// </summary>
    public string GetMercenariesLeft() {
        int mercs = 0;
        GameObject[] Merc = GameObject.FindGameObjectsWithTag("Legionnaire");
        foreach (GameObject m in Merc) {
            if (m.GetComponent<BoxCollider>()) {
                mercs++;
            }
        }

        return mercs.ToString();
    }


    /********************
     *    END OF GAME   *
     ********************/

    public void GameOver(bool won) {
        // Shows the game-over screen and marks the match finished. It saves the score and sets the
        // "matchRecorded" PlayerPrefs flag. It also fills the opponent's columns from the last
        // values received in updateData.
        print("Saving stats");
        gameOverScreen = mainUI.transform.Find("GameOverScreen").gameObject;
        gameOverScreen.SetActive(true);
        network.matchFinished = true;
        network.SaveMultiplayerScore(won);
        PlayerPrefs.SetInt("matchRecorded", 1);
        Text victoryLabel = GameObject.Find("VictoryOrDefeatText").GetComponent<Text>();
        Transform stats = gameOverScreen.transform.Find("StatsBoard")
            .transform.Find("Stats");
        
        stats.Find("OreCollectedOpponent").GetComponent<Text>().text = opponentCollected;
        stats.Find("MinionsKilledOpponent").GetComponent<Text>().text = opponentKills;
        stats.Find("MinionsLeakedOpponent").GetComponent<Text>().text = opponentLeaks;

        gameOverScreen.transform.Find("StatsBoard").transform
            .Find("WinPlayer").transform.Find("StatsPlayerName").GetComponent<Text>().text
            = network.playerName;
        gameOverScreen.transform.Find("StatsBoard").transform
            .Find("WinOpponent").transform.Find("StatsOpponentName").GetComponent<Text>().text
            = network.opponentName;

        // A win enables Continue and stops this component's coroutines. A defeat leaves Continue
        // disabled and does not stop them.
        if (won) {
            victoryLabel.text = "Victory!";
            gameOverScreen.transform.Find("ContinueBtn").GetComponent<Button>()
                .interactable = true;
            StopAllCoroutines();
        }
        else {
            victoryLabel.text = "Defeat";
            gameOverScreen.transform.Find("ContinueBtn").GetComponent<Button>()
                .interactable = false;
        }

        // Freezes everything that runs on scaled time, including SendInfo's wait.
        Time.timeScale = 0;

        // Both server events are sent without waiting for each other. Errors are only printed,
        // with no retry.
        new LogEventRequest().SetEventKey("leaveMatch")
            .SetEventAttribute("playerid", network.playerID)
            .SetEventAttribute("matchid", network.matchID)
            .Send((response) => {
                if (response.HasErrors) {
                    print(response.Errors.JSON.ToString());
            }
            });

        new LogEventRequest().SetEventKey("endChallenge")
            .SetEventAttribute("challengeId", network.ChallengeID)
            .Send((response) => {
                if(response.HasErrors) {
                    print(response.Errors.JSON.ToString());
                    print("problem ending challenge");
                }
            });

            
    }

    /// <summary>
    /// Fills the same labels as updateData with local values, using the same formats as SendInfo.
    /// </summary>
    private void SinglePlayerUpdate() {
        team.text = gameFlow.currentTeam;
        minionsLeft.text = bank.MinionsLeft.ToString();
        networthCount.text = bank.Networth.ToString();
        workerCount.text = bank.Workers.ToString() + "/"
            + bank.WoodIncome.ToString();
        incomeCount.text = bank.Income.ToString();
        kingHealth.text = ((int)king.Hitpoint).ToString() + "/" +
            king.MaxHitpoint.ToString();
        kingDamage.text = king.BaseDamage.ToString() + " + " +
            king.BonusDamage.ToString();
        kingHPReg.text = king.HpReg.ToString() + "/Second";
    }
}

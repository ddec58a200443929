using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GameSparks.RT;
using UnityEngine;
using UnityEngine.UI;

// The multiplayer match of the online session, after the start menu's jobs (OnlineSession): matchmaking through the server
// stand-in, then a match against the other player's game. That game is another program: the example plays its part
// through the real-time stand-in, reading the packets this game sent to its peer (GameSparksRTUnity.Sent) and answering in
// the game's own packet formats (op 1 chat, 2 state, 3 sends, 4 ready), and Unity's part (clicks, swipes, the camera where
// its animation would leave it). What the game shows is passed to OnShown.
public static class MatchSession
{
    public static Action<string> OnShown;

    // The other player's game: its player, its peer in the match, the state it sends (op 2: strings 1 to 13), its sends
    // for the next wave (op 3: sends of each tier), and the packets of this game that reached it
    public static string Opponent = OnlineSession.Rival;
    public static int OpponentPeer;
    public static string[] OpponentState;
    public static int[] OpponentSends;
    public static readonly List<RTPacket> Received = new List<RTPacket>();

    // where the camera animations leave the camera: the build and the multiplayer screens (GameFlowScript)
    static readonly Vector3 BuildScreen = Scenes.BuildCameraPosition, MultiplayerScreen = new Vector3(264.2f, 105.9f, 265f);
    static GameSparksRTUnity session;
    static int read;
    static readonly Dictionary<string, string> shown = new Dictionary<string, string>();

    // The whole match of the online run: a search cancelled, a match found, played and won, and the leaderboard after it
    public static void Play(Action<string> part)
    {
        part("find a normal match, then cancel the search");
        FindMatch("Normal");
        CancelSearch();
        part(Opponent + "'s game looks for a normal match; the player finds one again");
        OpponentFindsMatch("normalmatch", 1);
        FindMatch("Normal");
        part("the real-time session is ready: the game scene and the welcome window");
        Connect();
        part("team and start: the game tells " + Opponent + "'s game it is ready and waits for its answer");
        StartGame();
        Run(() => GameObject.Find("WaitForOpponentWindow") == null, 2f);
        Run(0.5f);
        Say(Opponent + "'s game got the state " + State(Received.Last(p => p.OpCode == 2).Data));
        part("a send bought and a legionnaire placed; " + Opponent + "'s game buys two Wolves; the first wave");
        BuySend(0);
        Session.PlaceLegionnaire(0);
        OpponentSends[1] = 2;
        OpponentState[1] = "10";
        OpponentState[2] = "100";
        OpponentState[8] = "2";
        Run(() => Session.Flow.waveActive, 30f);
        Run(() => Minions().Contains("Send Wolf"), 30f);
        Say("minions of the wave: " + Minions());
        part("the multiplayer screen during the wave");
        ShowMultiplayerScreen();
        Say(Opponent + "'s game got the state " + State(Received.Last(p => p.OpCode == 2).Data));
        part("chat both ways");
        OpponentChats("good luck, have fun");
        Chat("you too");
        part("the wave is fought on the build screen; the build phase waits until " + Opponent + "'s wave ends too");
        ShowBuildScreen();
        Run(() => Session.Flow.WaveNumber == 1 && Session.Bank.MinionsLeft == 0, 300f);
        Run(1f);
        OpponentState[1] = "0";
        Run(() => !Session.Flow.waveActive, 5f);
        part(Opponent + "'s king falls");
        OpponentState[9] = "140";
        OpponentState[10] = "20";
        OpponentState[11] = "14";
        OpponentState[12] = "Dead";
        Run(() => GameObject.Find("GameOverScreen") != null, 2f);
        part("back to the start menu: the multiplayer leaderboard");
        Session.Click("MainMenuButton");
        Run(() => GameObject.Find("Buttons") != null, 10f);
        Session.Click("LeaderboardButton");
        Session.Click("MultiplayerLeaderboardButton");
        Show();
    }

    // From the start menu: Play, Multiplayer, Find Match and a difficulty (Normal, Hard, Impossible)
    public static void FindMatch(string difficulty)
    {
        for (int i = 0; i < 5 && GameObject.Find("Buttons") == null; i++) Session.Click("ReturnButton");
        Session.Click("PlayButton");
        Session.Click("MultiplayerButton");
        Session.Click("FindMatchButton");
        Session.Click(difficulty + "MatchButton");
        Show();
    }

    public static void CancelSearch()
    {
        Session.Click("CancelSearchButton");
        Show();
    }

    // The other player's game looks for a match on a short code, as the game's FindXMatch does
    public static void OpponentFindsMatch(string shortCode, int skill)
    {
        OnlineSession.OtherGame(Opponent, "MatchmakingRequest", ("matchShortCode", shortCode), ("skill", skill));
        Show();
    }

    // Both games join the match's real-time session (the other game's peer is in the MatchFoundMessage it got); once the
    // session is ready, the game scene loads and shows the welcome window
    public static void Connect()
    {
        var found = OnlineSession.Server.Messages(Opponent).Last(m => (string)m["@class"] == ".MatchFoundMessage");
        OnlineSession.Server.Messages(Opponent).Clear();
        var me = ((List<object>)found["participants"]).Cast<IDictionary<string, object>>().First(p => (string)p["displayName"] == Opponent);
        OpponentPeer = Convert.ToInt32(me["peerId"]);
        Say(Opponent + "'s game got the MatchFoundMessage: match " + found["matchId"] + ", its peer id " + OpponentPeer);
        OpponentState = new[] { "Human", "0", "50", "1/2", "12", "2500/2500", "45 + 0", "2/Second", "1", "0", "0", "0", "Alive" };
        OpponentSends = new int[12];
        Received.Clear();
        read = 0;
        session = GameObject.Find("NetworkManager").GetComponent<GameSparksRTUnity>();
        session.Ready(true);
        Run(() => GameObject.Find("WelcomeWindow") != null, 10f);
    }

    // The welcome window closes by itself; the free Human team and Start: the game sends ready and waits for the opponent's
    public static void StartGame()
    {
        Run(() => GameObject.Find("TeamChooser") != null, 10f);
        Session.Click("HumanButton");
        Session.Click("StartGameButton");
        Show();
    }

    // A click on a send of the send panel (tier 0 to 11)
    public static void BuySend(int tier)
    {
        Session.PointerClick(GameObject.FindWithTag("sendOverlay").transform.Find("SendPanel/Icons/" + tier).GetChild(0).gameObject);
        Show();
    }

    // A swipe to another screen, with the camera where the screen's animation leaves it
    public static void ShowScreen(Vector3 camera, float fromX, float toX)
    {
        Camera.main.transform.position = camera;
        Input.MoveMouse(new Vector3(fromX, 500f, 0f));
        Input.PressMouse(0);
        Session.Frame();
        Input.MoveMouse(new Vector3(toX, 500f, 0f));
        Session.Frame();
        Input.ReleaseMouse(0);
        Run(0.5f);
    }

    public static void ShowMultiplayerScreen() => ShowScreen(MultiplayerScreen, 600f, 900f);

    public static void ShowBuildScreen() => ShowScreen(BuildScreen, 900f, 600f);

    // The player opens the chat (on the multiplayer screen), types a message and sends it
    public static void Chat(string message)
    {
        Transform window = GameObject.Find("ChatPanel").transform.Find("ChatWindow");
        if (!window.gameObject.activeSelf) Session.Click("ChatButton");
        OnlineSession.Type("MessageInput", message);
        Session.PointerClick(window.Find("SendButton").gameObject);
        Run(0.1f);
    }

    // The other player writes in the chat: its game sends the message, its time and its player's name
    public static void OpponentChats(string message)
    {
        DateTime now = DateTime.Now;
        Send(1, data => data.SetString(1, message).SetString(2, now.Hour + "." + now.Minute + "." + now.Second).SetString(3, Opponent));
        Run(0.1f);
    }

    // Runs frames, the other game answering, until done (checked each frame) or the time is up; true if done
    public static bool Run(Func<bool> done, float maxSeconds)
    {
        for (int i = 0; i < maxSeconds / EngineLoop.StepSeconds; i++)
        {
            if (done()) return true;
            Session.Frame();
            OpponentGame();
            Show();
        }
        return done();
    }

    public static void Run(float seconds) => Run(() => false, seconds);

    // The other game reads what reached its peer and answers as that game does: its ready to the game's ready, its sends
    // when the game's wave starts (the game's sends arrive), its state to each state it gets
    static void OpponentGame()
    {
        if (session == null) return;
        while (read < session.Sent.Count)
        {
            RTPacket packet = session.Sent[read++];
            if (!packet.TargetPlayers.Contains(OpponentPeer)) continue;
            Received.Add(packet);
            if (packet.OpCode == 4 && packet.Data.GetString(1) == "ready")
            {
                Say(Opponent + "'s game got ready and answers ready");
                Send(4, data => data.SetString(1, "ready"));
            }
            if (packet.OpCode == 3)
            {
                Say(Opponent + "'s game got the sends " + Sends(packet.Data));
                Send(3, data => { for (int i = 0; i < 12; i++) data.SetInt((uint)i + 1, OpponentSends[i]); });
                OpponentSends = new int[12];
            }
            if (packet.OpCode == 2)
                Send(2, data => { for (int i = 0; i < 13; i++) data.SetString((uint)i + 1, OpponentState[i]); });
            if (packet.OpCode == 1) Say(Opponent + "'s game got a chat message from " + packet.Data.GetString(3) + ": " + packet.Data.GetString(1));
        }
    }

    static void Send(int opCode, Action<RTData> fill)
    {
        RTData data = RTData.Get();
        fill(data);
        session.Receive(opCode, data);
    }

    // a state packet (op 2) as the other game reads it
    static string State(RTData data) => string.Join(", ", Enumerable.Range(1, 13).Select(i => StateKeys[i - 1] + " " + data.GetString((uint)i)));

    static readonly string[] StateKeys = { "team", "minions left", "networth", "workers/ore income", "income", "king hp", "king damage",
        "king regeneration", "mercenaries", "ore collected", "kills", "leaks", "king" };

    static readonly (string name, string label)[] ScreenTexts = { ("PlayerName", "player"), ("TeamText", "team"), ("MinionsLeftCount", "minions left"),
        ("NetworthCount", "networth"), ("WorkerCountCount", "workers/ore income"), ("IncomeCount", "income"), ("KingHPText", "king hp"),
        ("KingDamageText", "king damage"), ("KingHPRegText", "king regeneration"), ("MercenariesLeftCount", "mercenaries") };

    // the minions alive on the player's side, by name
    static string Minions() => string.Join(", ", GameObject.Find("MinionsAlive").GetComponentsInChildren<BaseBehaviour>()
        .GroupBy(m => m.name).Select(g => g.Count() + " " + g.Key));

    static string Sends(RTData data)
    {
        var sends = Enumerable.Range(1, 12).Where(i => data.GetInt((uint)i) > 0).Select(i => data.GetInt((uint)i) + " of tier " + (i - 1));
        return sends.Any() ? string.Join(", ", sends) : "none";
    }

    // Passes on what the game shows that changed: the match windows, the multiplayer screen, the chat and the game over screen
    static void Show()
    {
        if (OnShown == null) return;
        Changed("FindingMatch", "finding a match", GameObject.Find("FindingMatch") != null ? "shown" : null);
        Changed("MatchFound", "match found, opponent", Text("MatchFound/OpponentText"));
        Changed("Fail", "message window", Text("FailWindow/FailText"));
        if (GameObject.Find("WelcomeWindow") != null)
            Changed("Welcome", "welcome window", Text("PlayerText") + " vs " + Text("WelcomeWindow/OpponentText") + ", " + Text("DifficultyText"));
        Changed("WaitStart", "window", Text("WaitForOpponentWindow/Text"));
        Changed("WaitWave", "window", Text("WaitForOppFinish/Text"));
        if (GameObject.Find("MultiplayerInfo") != null)
            Changed("Info", "multiplayer screen", string.Join(", ", ScreenTexts.Select(t => t.label + " " + Text(t.name))));
        Changed("Chat", "chat log", GameObject.Find("ChatWindow") != null ? Regex.Replace(Text("ChatLog") ?? "", "<[^>]+>", "").Trim().Replace(":  \n", ": ").Replace("\n", " | ") : null);
        if (GameObject.Find("GameOverScreen") != null)
            Changed("Over", "game over", Text("VictoryOrDefeatText") + ": " + Text("StatsPlayerName") + " vs " + Text("StatsOpponentName")
                + ", opponent ore " + Text("OreCollectedOpponent") + ", kills " + Text("MinionsKilledOpponent") + ", leaks " + Text("MinionsLeakedOpponent")
                + "; continue " + (GameObject.Find("ContinueBtn").GetComponent<Button>().interactable ? "enabled" : "disabled"));
        if (GameObject.Find("LeaderboardMenu") != null)
        {
            for (int i = 0; i < 10; i++) Changed("Row" + i, "leaderboard row", Row("Entries/Row" + i + "/Rank", "Entries/Row" + i + "/Name", "Entries/Row" + i + "/Score"));
            Changed("Own", "own row", Row("MyRank", "MyName", "MyScore"));
        }
    }

    // The text of an active object (a name or a path, as GameObject.Find takes it), or null
    static string Text(string path) => GameObject.Find(path)?.GetComponent<Text>().text;

    static string Row(string rank, string name, string score) => Text(rank) + Text(name) + Text(score) == "" ? null : Text(rank) + ". " + Text(name) + " " + Text(score);

    // a text shown again after it was gone is passed on again
    static void Changed(string key, string label, string text)
    {
        if (string.IsNullOrEmpty(text)) shown.Remove(key);
        if (string.IsNullOrEmpty(text) || (shown.TryGetValue(key, out string before) && before == text)) return;
        shown[key] = text;
        Say(label + ": " + text);
    }

    static void Say(string line) => OnShown?.Invoke(line);
}

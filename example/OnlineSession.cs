using System;
using System.Collections.Generic;
using System.Text.Json;
using GameSparks;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;

// The start menu's online jobs played against the stand-in of the game's server (stubs/GameSparks/Server.cs). Two other
// players are other clients of that server: their games' requests are sent through Server.Act, as their games send them,
// and the messages the server keeps for them are read back. Each part is a method, played in order; what the game shows
// (the message window, the account name, store and leaderboard rows) is passed to OnShown.
public static class OnlineSession
{
    public const string Player = "alex", Friend = "mia", Rival = "theo";
    public static Server Server;
    public static Action<string> OnShown;
    static readonly Dictionary<string, string> shown = new Dictionary<string, string>();

    // The server with the two other players made through it by their own games (registered, scores posted); this machine's
    // saved state from earlier offline games; then the splash screen and the start menu
    public static void Start()
    {
        Server = new Server();
        GS.Service = Server.Answer;
        shown.Clear();
        foreach (var (name, normal, hard, multiNormal, multiHard) in new[] { (Friend, 15, 6, 4, 2), (Rival, 9, 11, 7, 0) })
        {
            OtherGame(name, "RegistrationRequest", ("displayName", name), ("password", name + "-pw"), ("userName", name));
            OtherGame(name, "LogEventRequest", ("eventKey", "HS_SINGLE_NORMAL"), ("SINGLE_NORMAL", normal));
            OtherGame(name, "LogEventRequest", ("eventKey", "HS_SINGLE_HARD"), ("SINGLE_HARD", hard));
            OtherGame(name, "LogEventRequest", ("eventKey", "HS_MULTI_NORMAL"), ("MULTI_NORMAL", multiNormal));
            if (multiHard > 0) OtherGame(name, "LogEventRequest", ("eventKey", "HS_MULTI_HARD"), ("MULTI_HARD", multiHard));
            Say(name + "'s game registered " + name + " and posted best waves " + normal + " (normal) and " + hard + " (hard)");
        }
        PlayerPrefs.SetInt("BestNormal", 12);
        PlayerPrefs.SetInt("BestHard", 7);
        PlayerPrefs.SetInt("diamondsBuffer", 1500);
        Say("saved on this machine by earlier offline games: best waves 12 (normal) and 7 (hard), 1500 diamonds not yet handed over");
        Session.Start();
    }

    // Create account: a name already taken is refused, then a new one is made and the log-in menu comes back
    public static void Register()
    {
        Session.Click("CreateAccountButton");
        Type("UsernameInput", Friend);
        Type("PasswordInput", "secret");
        Session.Click("RegisterButton");
        Show();
        Type("UsernameInput", Player);
        Session.Click("RegisterButton");
        Show();
        Say(GameObject.Find("LoginMenu") != null ? "the log-in menu is back" : "the log-in menu is not shown");
    }

    // Log in with "remember me": the version is checked, buffered diamonds handed over, best waves and ratings read
    public static void LogIn()
    {
        Session.Click("CheckBox");
        Type("UsernameInput", Player);
        Type("PasswordInput", "secret");
        Session.Click("LoginButton");
        Session.Frames(0.5f);
        Show();
        Say("remembered user name: " + PlayerPrefs.GetString("AccountName"));
    }

    // Store: the diamond balance and the four teams' owned or buy state
    public static void Store()
    {
        Session.Click("StoreButton");
        Session.Click("StoreTeamsButton");
        Show();
        Session.Click("ReturnButton");
        Session.Click("ReturnButton");
    }

    // Leaderboards: single player normal and hard, then multiplayer hard and normal, each with the player's own row
    public static void Leaderboards()
    {
        Session.Click("LeaderboardButton");
        Show("single player, normal");
        Session.Click("HardButton");
        Show("single player, hard");
        Session.Click("MultiplayerLeaderboardButton");
        Show("multiplayer, hard");
        Session.Click("NormalButton");
        Show("multiplayer, normal");
        Session.Click("ReturnButton");
    }

    // Friends: an unknown name refused, a friend request sent, the friend's game asking back, the list with online status
    public static void Friends()
    {
        Session.Click("PlayButton");
        Session.Click("MultiplayerButton");
        Session.Click("FriendsButton");
        Show();
        Session.Click("FindFriendsButton");
        Type("FriendNameInput", "nobody");
        Session.Click("AddFriendButton");
        Show();
        Type("FriendNameInput", Friend);
        Session.Click("AddFriendButton");
        Show();
        foreach (var message in Server.Messages(Friend)) Say(Friend + "'s game got " + JsonSerializer.Serialize(message));
        Server.Messages(Friend).Clear();
        string id = FindPlayer(Friend, Player);
        var answer = OtherGame(Friend, "LogEventRequest", ("eventKey", "friendRequest"), ("player_id", id));
        Say(Friend + "'s game asks " + Player + " back: " + (answer.ContainsKey("error") ? "refused" : "sent"));
        Session.Click("BackButton");
        Session.Click("ReturnButton");
        Session.Click("FriendsButton");
        Show("friends");
    }

    // Challenges: the friend challenged from the list (normal), then one received from the other player and declined
    public static void Challenges()
    {
        foreach (Transform entry in GameObject.Find("FriendsPanel").transform)
            if (entry.GetChild(0).GetComponent<Text>().text == Friend) Session.PointerClick(entry.gameObject);
        Session.Click("ChallengeButton");
        Session.Click("ChallengeNormalButton");
        Show();
        foreach (var message in Server.Messages(Friend)) Say(Friend + "'s game got " + JsonSerializer.Serialize(message));
        Server.Messages(Friend).Clear();
        string id = FindPlayer(Rival, Player);
        OtherGame(Rival, "CreateChallengeRequest", ("challengeShortCode", "friendChallenge"), ("challengeMessage", "1.2"),
            ("maxPlayers", 2), ("minPlayers", 2), ("usersToChallenge", new List<string> { id }));
        Session.Frame();
        Show();
        Session.Click("DeclineButton");
        Say(GameObject.Find("ChallengedWindow") == null ? "declined: the challenge window is closed" : "the challenge window is still open");
    }

    // ---------------------------------------------------------------- helpers

    // A request sent by another player's game (named by its user name), as the game's own code builds it; the answer
    public static IDictionary<string, object> OtherGame(string client, string type, params (string key, object value)[] fields)
    {
        var request = new Dictionary<string, object> { ["@class"] = type };
        foreach (var (key, value) in fields) request[key] = value;
        return Server.Act(client, request);
    }

    // The id of a player as another game finds it (findPlayers), or null
    public static string FindPlayer(string client, string userName)
    {
        var answer = OtherGame(client, "LogEventRequest", ("eventKey", "findPlayers"), ("userName", userName));
        return answer.TryGetValue("scriptData", out var data) && ((IDictionary<string, object>)data)["player"] is List<object> found
            ? (string)((IDictionary<string, object>)found[0])["id"] : null;
    }

    // Types into the active input field of that name, as a player does
    public static void Type(string field, string text) => GameObject.Find(field).GetComponent<InputField>().text = text;

    // The message window's text, or null when it is closed
    public static string Window()
    {
        GameObject window = GameObject.Find("FailWindow");
        return window == null ? null : window.transform.Find("FailText").GetComponent<Text>().text;
    }

    // Passes on what the game shows that changed since last shown: the message window (then closed with its button),
    // the account name, the challenge window, the store and the leaderboard rows and friends list
    static void Show(string heading = null)
    {
        if (heading != null) Say(heading + ":");
        if (Window() != null)
        {
            Say("message window: " + Window());
            Session.Click("OkButton");
        }
        Changed("AccountName", "account", Find("AccountName"));
        Changed("Challenged", "challenge window", Find("ChallengedWindow/ChallengedText"));
        Changed("Currency", "store: diamonds", GameObject.Find("StoreMenu") == null ? null : Find("CurrencyAmount"));
        foreach (string team in new[] { "Orcs", "Nature", "Undead", "Prophet" })
        {
            GameObject t = GameObject.Find("BuyTeamBtns/" + team);
            if (t == null) continue;
            Button buy = t.transform.Find("BuyBtn").GetComponent<Button>();
            Changed(team, "store: " + team, buy.transform.GetChild(0).GetComponent<Text>().text + (buy.interactable ? " (button enabled)" : " (button disabled)")
                + (t.transform.Find("Lock").gameObject.activeSelf ? ", locked" : ", unlocked"));
        }
        if (GameObject.Find("LeaderboardMenu") != null)
        {
            Transform rows = GameObject.Find("Entries").transform;
            for (int i = 0; i < rows.childCount; i++) Changed("Row" + i, "leaderboard row", Row(rows.GetChild(i)));
            Say("own row: " + Row(GameObject.Find("MyRank").transform.parent, "MyRank", "MyName", "MyScore"));
        }
        if (GameObject.Find("FriendsPanel") != null)
            foreach (Transform entry in GameObject.Find("FriendsPanel").transform)
                Say("friend: " + entry.GetChild(0).GetComponent<Text>().text + ", " + entry.GetChild(1).GetComponent<Text>().text);
    }

    // The text of an active object (a name or a path, as GameObject.Find takes it), or null
    static string Find(string path) => GameObject.Find(path)?.GetComponent<Text>().text;

    static string Row(Transform row, string rank = "Rank", string name = "Name", string score = "Score")
    {
        string r = row.Find(rank).GetComponent<Text>().text, n = row.Find(name).GetComponent<Text>().text, s = row.Find(score).GetComponent<Text>().text;
        return r + n + s == "" ? null : r + ". " + n + " " + s;
    }

    static void Changed(string key, string label, string text)
    {
        if (string.IsNullOrEmpty(text) || (shown.TryGetValue(key, out string before) && before == text)) return;
        shown[key] = text;
        Say(label + ": " + text);
    }

    static void Say(string line) => OnShown?.Invoke(line);
}

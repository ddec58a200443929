/*
 * Drives the start menu's online screens with clicks and typed input, then checks windows, UI
 * state, PlayerPrefs and server records. OnlineSession supplies the server state, and OtherGame
 * posts requests as other clients would. Each test starts from a reset engine loop and a new
 * session, and ends by asserting that no engine exception was recorded. Dispose clears the GS
 * answer handler and resets GS, so the next test in the Engine collection starts without it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using GameSparks.Api.Messages;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The start menu's online jobs (log-in and registration, store, leaderboards, friends and challenges) against the stand-in
// of the game's server, set up as the example's online session sets it up: mia and theo registered by their own games
// (best waves normal/hard: mia 15/6, theo 9/11; multiplayer normal/hard: mia 4/2, theo 7/-), and this machine's saved
// best waves 12 (normal) and 7 (hard) with 1500 buffered diamonds
[Collection("Engine")]
public class OnlineMenuTests : IDisposable
{
    const string Player = OnlineSession.Player, Friend = OnlineSession.Friend, Rival = OnlineSession.Rival;

    public OnlineMenuTests()
    {
        EngineLoop.Reset();
        OnlineSession.Start();
    }

    public void Dispose()
    {
        // Clearing the handler first drops whatever a test left there, the server's Answer or
        // null, before GS itself is reset.
        GS.Service = null;
        GS.Reset();
    }

    /// <summary>
    /// Looked up on every access rather than cached, so it reads the NetworkScript of whatever
    /// NetworkManager object the current scene holds.
    /// </summary>
    static NetworkScript Network => GameObject.Find("NetworkManager").GetComponent<NetworkScript>();
    static string TextOf(string path) => GameObject.Find(path).GetComponent<Text>().text;

    // the message window shows this text; its button closes it
    static void Shows(string message)
    {
        // Asserting and closing in one step lets a test chain several refusals, each checked on a
        // window closed before the next input.
        Assert.Equal(message, OnlineSession.Window());
        Session.Click("OkButton");
    }

    static void LogIn(string name, string password)
    {
        OnlineSession.Type("UsernameInput", name);
        OnlineSession.Type("PasswordInput", password);
        Session.Click("LoginButton");
    }

    // the player's own game on another device (same account): posts as the game does
    static IDictionary<string, object> OtherDevice(string eventKey, string attribute, object value)
    {
        // Authenticates as the player before every event, so the LogEventRequest that follows is
        // posted for the player's account.
        OnlineSession.OtherGame("other device", "AuthenticationRequest", ("password", "secret"), ("userName", Player));
        return OnlineSession.OtherGame("other device", "LogEventRequest", ("eventKey", eventKey), (attribute, value));
    }

    static long ServerDiamonds()
    {
        var answer = OnlineSession.OtherGame("other device", "AccountDetailsRequest");
        // The unboxing cast needs the diamonds value in the answer to be a boxed long; any other
        // numeric type would throw InvalidCastException.
        return (long)((IDictionary<string, object>)answer["currencies"])["diamonds"];
    }

    [Fact]
    public void LogInHandsOverDiamondsReadsTeamsAndRatingsAndRemembersTheName()
    {
        // The server state before log-in: the player is registered, owns the nature team, and has
        // multiplayer ratings of 5 (normal) and 3 (impossible) posted from another device.
        OnlineSession.Register();
        OnlineSession.Server.Own(Player, "nature");
        OtherDevice("HS_MULTI_NORMAL", "MULTI_NORMAL", 5);
        OtherDevice("HS_MULTI_IMPOSSIBLE", "MULTI_IMPOSSIBLE", 3);
        PlayerPrefs.SetInt("matchRecorded", 2); // a match left unrecorded counts as a loss at the next log-in

        OnlineSession.LogIn();

        Assert.Equal("Logged in as " + Player, TextOf("AccountName"));
        Assert.NotNull(GameObject.Find("Buttons"));
        // The 1500 buffered diamonds move to the server, leaving a buffer of 0 and a server
        // balance of 1500, and only NatureOwned is set. The normal rating reads 4, one below the 5
        // posted, because the unrecorded match counts as a loss. matchRecorded drops from 2 to 1.
        Assert.Equal(0, PlayerPrefs.GetInt("diamondsBuffer"));
        Assert.Equal(1500, ServerDiamonds());
        Assert.Equal((0, 1, 0, 0), (PlayerPrefs.GetInt("OrcOwned"), PlayerPrefs.GetInt("NatureOwned"), PlayerPrefs.GetInt("UndeadOwned"), PlayerPrefs.GetInt("ProphetOwned")));
        Assert.Equal((4, 0, 3), (Network.MyNormalRating, Network.MyHardRating, Network.MyImpossibleRating));
        Assert.Equal(1, PlayerPrefs.GetInt("matchRecorded"));

        Session.Click("LogOutButton");
        Assert.Equal(Player, TextOf("LoginMenu/UsernameInput/UsernameInputText"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void LogInAndRegistrationRefusals()
    {
        // With no answer handler, both log-in and account creation show the no-connection window.
        GS.Service = null;
        LogIn(Friend, Friend + "-pw");
        Shows("No internet connection found");
        Session.Click("CreateAccountButton");
        Shows("No internet connection found");
        GS.Service = OnlineSession.Server.Answer;

        Session.Click("CreateAccountButton");
        // Registration refusals in order: an empty name, an empty password, and a name the friend
        // already holds. The expected texts are matched character for character.
        foreach (var (name, password, message) in new[] { ("", "secret", "Input username"), ("bob", "", "Input password"), (Friend, "secret", "Username is alredy in use") })
        {
            OnlineSession.Type("UsernameInput", name);
            OnlineSession.Type("PasswordInput", password);
            Session.Click("RegisterButton");
            Shows(message);
        }
        Session.Click("ReturnButton");

        LogIn(Friend, "wrong");
        Shows("Incorrect password or username");
        LogIn("nobody", "secret");
        Shows("Incorrect password or username");
        // A locked account gets its own message, even with its correct password.
        OnlineSession.Server.Lock(Rival);
        LogIn(Rival, Rival + "-pw");
        Shows("Too many login attempts, try again in a few moments");
        OnlineSession.Server.NewestVersion = 1000001; // version 1.0.1 (3 digits each for major, minor, patch: Application.version 1.0 is 1000000)
        LogIn(Friend, Friend + "-pw");
        Shows("There is a newer version, please update your game in order to login");
        Assert.NotNull(GameObject.Find("LoginMenu"));
        Assert.Null(GameObject.Find("Buttons"));
        OnlineSession.Server.NewestVersion = 9000; // version 0.9: this game's 1.0 is newer and logs in
        LogIn(Friend, Friend + "-pw");
        Assert.NotNull(GameObject.Find("Buttons"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void StoreShowsTheServersDiamondsAndTeams()
    {
        // Store state after log-in with 1500 diamonds and the undead team owned. Only the orcs'
        // price of 1000 is affordable, so only that button is enabled. The owned team shows Owned,
        // a disabled button and its unlocked image.
        OnlineSession.Register();
        OnlineSession.Server.Own(Player, "undead");
        OnlineSession.LogIn();

        Session.Click("StoreButton");
        Session.Click("StoreTeamsButton");

        Assert.Equal("1500", TextOf("CurrencyAmount"));
        foreach (var (team, label, enabled, locked) in new[] { ("Orcs", "BUY", true, true), ("Nature", "BUY", false, true), ("Undead", "Owned", false, false), ("Prophet", "BUY", false, true) })
        {
            Transform t = GameObject.Find("BuyTeamBtns/" + team).transform;
            Assert.Equal(label, t.Find("BuyBtn/Text").GetComponent<Text>().text);
            Assert.Equal(enabled, t.Find("BuyBtn").GetComponent<Button>().interactable);
            Assert.Equal((locked, !locked), (t.Find("Lock").gameObject.activeSelf, t.Find("Unlocked").gameObject.activeSelf));
        }
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void StoreBuyButtonsAreEnabledFromEachTeamsPrice()
    {
        // With nothing buffered, log-in hands no diamonds over, so the first round shows exactly
        // the 999 posted.
        PlayerPrefs.SetInt("diamondsBuffer", 0);
        OnlineSession.Register();
        OnlineSession.LogIn();
        string[] teams = { "Orcs", "Nature", "Undead", "Prophet" };
        int[] prices = { 1000, 2000, 3000, 5000 };
        long held = 0;
        // Each price is tested one below and at its value. Only the difference from the last
        // amount is posted, e.g. 1000 - 999 = 1, so the server balance becomes exactly the listed
        // amount.
        foreach (int diamonds in new[] { 999, 1000, 1999, 2000, 2999, 3000, 4999, 5000 })
        {
            OtherDevice("diamondHandler", "amount", (int)(diamonds - held));
            held = diamonds;
            // The store is reopened each round so it reads the new balance. At 1999 only the orcs'
            // button is enabled; at 2000 the nature team's is enabled too.
            Session.Click("StoreButton");
            Assert.Equal(diamonds.ToString(), TextOf("CurrencyAmount"));
            for (int i = 0; i < 4; i++)
                Assert.Equal(diamonds >= prices[i], GameObject.Find("StoreMenu").transform.Find("BuyTeamBtns/" + teams[i] + "/BuyBtn").GetComponent<Button>().interactable);
            Session.Click("ReturnButton");
        }
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// Compares the first rows.Length children of Entries as "rank name score" texts; rows beyond
    /// those are not checked.
    /// </summary>
    static void AssertRows(params string[] rows)
    {
        Transform entries = GameObject.Find("Entries").transform;
        for (int i = 0; i < rows.Length; i++)
        {
            Transform row = entries.GetChild(i);
            Assert.Equal(rows[i], row.Find("Rank").GetComponent<Text>().text + " " + row.Find("Name").GetComponent<Text>().text + " " + row.Find("Score").GetComponent<Text>().text);
        }
    }

    /// <summary>
    /// N/A in both rank and score marks a board on which the player has no entry.
    /// </summary>
    static void AssertOwnRow(string row) => Assert.Equal(row, TextOf("MyRank") + " " + TextOf("MyName") + " " + TextOf("MyScore"));

    [Fact]
    public void LeaderboardsPerDifficultyWithTheOwnRow()
    {
        OnlineSession.Register();
        OnlineSession.LogIn(); // posts the saved best waves
        // The player now has a multiplayer hard score of 3, but no impossible or multiplayer
        // normal score.
        OtherDevice("HS_MULTI_HARD", "MULTI_HARD", 3);

        Session.Click("LeaderboardButton");
        // Normal is ranked by best wave, 15, 12, 9, with the player second; hard reorders to 11,
        // 7, 6.
        AssertRows("1 mia 15", "2 alex 12", "3 theo 9");
        AssertOwnRow("2 alex 12");
        Session.Click("HardButton");
        AssertRows("1 theo 11", "2 alex 7", "3 mia 6");
        AssertOwnRow("2 alex 7");
        Session.Click("ImpossibleButton");
        AssertOwnRow("N/A alex N/A");
        // Hard is selected before switching boards, and the multiplayer board opens on hard: the
        // player's 3 beats the friend's 2.
        Session.Click("HardButton");
        Session.Click("MultiplayerLeaderboardButton");
        AssertRows("1 alex 3", "2 mia 2");
        AssertOwnRow("1 alex 3");
        Session.Click("NormalButton");
        AssertRows("1 theo 7", "2 mia 4");
        AssertOwnRow("N/A alex N/A");
        Assert.Empty(EngineLoop.Exceptions);
    }

    // what was printed while the action ran (the SDK stand-in prints an exception thrown by a response's callback)
    static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try { action(); }
        finally { Console.SetOut(console); }
        return printed.ToString();
    }

    static void AddFriend(string name, string message)
    {
        OnlineSession.Type("FriendNameInput", name);
        Session.Click("AddFriendButton");
        Shows(message);
    }

    // the other player's game adds the local player as the game's AddFriend does (findPlayers, then friendRequest)
    static void AsksBack(string client) =>
        OnlineSession.OtherGame(client, "LogEventRequest", ("eventKey", "friendRequest"), ("player_id", OnlineSession.FindPlayer(client, Player)));

    [Fact]
    public void FriendsAddedAndListedWithOnlineStatus()
    {
        OnlineSession.Register();
        OnlineSession.LogIn();
        Session.Click("PlayButton");
        Session.Click("MultiplayerButton");
        GS.Service = null; // the friends list cannot be had: the window says so and the answer's callback runs through
        // Finding no "threw" in the printed output shows that the callback for the failed answer
        // raised nothing.
        Assert.DoesNotContain("threw", Printed(() => Session.Click("FriendsButton")));
        Shows("Problem retrieving friends list");
        GS.Service = OnlineSession.Server.Answer;
        Session.Click("ReturnButton");
        Assert.DoesNotContain("threw", Printed(() => Session.Click("FriendsButton"))); // no friends yet: an empty list
        Assert.Equal(0, GameObject.Find("FriendsPanel").transform.childCount);
        Session.Click("FindFriendsButton");

        AddFriend("nobody", "No player by that name");
        // The player's own name, typed with a capital letter, is still refused as oneself.
        AddFriend("Alex", "You cannot add yourself");
        AddFriend(Friend, "Friend request sent to " + Friend);
        AddFriend(Friend, "Friend request alredy pending");
        AddFriend(Rival, "Friend request sent to " + Rival);
        // Each asked player sends a request back, making both of them friends. The rival is then
        // disconnected, so the list shows the friend Online and the rival Offline, in that order.
        AsksBack(Friend);
        AsksBack(Rival);
        OnlineSession.Server.Disconnect(Rival);
        Session.Click("BackButton");
        Session.Click("ReturnButton");
        Session.Click("FriendsButton");

        var listed = new List<string>();
        foreach (Transform entry in GameObject.Find("FriendsPanel").transform)
            listed.Add(entry.GetChild(0).GetComponent<Text>().text + " " + entry.GetChild(1).GetComponent<Text>().text);
        Assert.Equal(new[] { Friend + " Online", Rival + " Offline" }, listed);
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// Returns the last message the server holds for that user; index -1 throws
    /// ArgumentOutOfRangeException when there are none.
    /// </summary>
    static IDictionary<string, object> LastMessage(string userName)
    {
        var messages = OnlineSession.Server.Messages(userName);
        return messages[messages.Count - 1];
    }

    // another player's game challenges the local player, as the game's ChallengeFriend sends it
    static void ChallengedBy(string client, string difficulty)
    {
        OnlineSession.OtherGame(client, "CreateChallengeRequest", ("challengeShortCode", "friendChallenge"), ("challengeMessage", difficulty),
            ("maxPlayers", 2), ("minPlayers", 2), ("usersToChallenge", new List<string> { OnlineSession.FindPlayer(client, Player) }));
        // A frame passes so the local game can handle the incoming challenge before the test reads
        // the window.
        Session.Frame();
    }

    [Fact]
    public void ChallengesSentByNameAndFriendReceivedAcceptedAndDeclined()
    {
        OnlineSession.Register();
        OnlineSession.LogIn();
        OnlineSession.Friends();
        Session.Click("ReturnButton");
        Session.Click("ChallengeByNameWindowButton");
        // Challenging oneself, whatever the letter case, and challenging an unknown name are both
        // refused. The rival's name typed with a capital letter is then found.
        foreach (var (name, message) in new[] { ("Alex", "You can't challenge yourself"), ("nobody", "There is no player by that name") })
        {
            OnlineSession.Type("ChallengerNameInput", name);
            Session.Click("FindChallengerButton");
            Shows(message);
        }
        OnlineSession.Type("ChallengerNameInput", "Theo");
        Session.Click("FindChallengerButton");
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a device that writes 1,2
        try { Session.Click("ChallengeHardButton"); }
        finally { CultureInfo.CurrentCulture = culture; }
        Shows("Challenge invite sent to Theo");
        // The difficulty goes out as "1.2" for hard even under a comma-decimal culture, and the
        // challenge names the player as sender.
        Assert.Equal(("1.2", Player), ((string)LastMessage(Rival)["message"], (string)LastMessage(Rival)["who"]));

        Session.Click("ReturnButton");
        Session.Click("FriendsButton");
        foreach (Transform entry in GameObject.Find("FriendsPanel").transform) Session.PointerClick(entry.gameObject);
        Session.Click("ChallengeButton");
        Session.Click("ChallengeImpossibleButton");
        Shows("Challenge invite sent to " + Friend);
        Assert.Equal("1.5", LastMessage(Friend)["message"]);

        // Received challenges map 1.5 to Impossible, 1 to Normal and, in the last test, 1.2 to
        // Hard.
        ChallengedBy(Friend, "1.5");
        Assert.Equal(Friend + " has challenged you to an Impossible match!", TextOf("ChallengedWindow/ChallengedText"));
        Session.Click("DeclineButton");
        Assert.Null(GameObject.Find("ChallengedWindow"));
        Session.Frames(1.1f); // the challenge window takes no new challenge for a second

        ChallengedBy(Rival, "1");
        Assert.Equal(Rival + " has challenged you to a Normal match!", TextOf("ChallengedWindow/ChallengedText"));
        // Difficulty is taken from the challenge as soon as it arrives, before it is accepted.
        Assert.Equal(1f, Network.Difficulty);
        // Accepting closes the message window and shows the match found screen with the rival as
        // opponent, in multiplayer mode.
        Session.Click("AcceptButton");
        Assert.Null(OnlineSession.Window());
        Assert.Equal(Rival, TextOf("MatchFound/OpponentText"));
        Assert.True(Network.multiplayer);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ChallengeReachesTheStartMenuAfterAReturnFromAGame()
    {
        OnlineSession.Register();
        OnlineSession.LogIn();
        // Plays into a single-player game and quits back through settings, waiting up to five
        // seconds for the start menu's Buttons.
        Session.StartSinglePlayerHuman();
        Session.Click("SettingsButton");
        Session.Click("MainMenuButton");
        Session.Click("YesButton");
        Session.RunUntil(() => GameObject.Find("Buttons") != null, 5f);

        ChallengedBy(Rival, "1.2");

        Assert.Equal(Rival + " has challenged you to a Hard match!", TextOf("ChallengedWindow/ChallengedText"));
        Assert.Empty(EngineLoop.Exceptions);
    }
}

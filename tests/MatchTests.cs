/*
 * Plays online matchmaking and matches end to end. Each test begins with the player registered and
 * logged in, then MatchSession searches, connects and starts a match, while the rival's side is
 * scripted through OpponentState, OpponentSends and chat. The assertions read scene texts, packets
 * the player's game sent, packets MatchSession received, PlayerPrefs and leaderboards as the
 * rival's game reads them. The helpers depend on call order: a match is found before Connect,
 * connected before StartGame, and started before sends, surrender or a fallen king. Dispose clears
 * and resets GS after every test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Messages;
using GameSparks.Core;
using GameSparks.RT;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Matchmaking and the multiplayer match against the server stand-in, set up as the example's online run sets it up
// (OnlineSession: alex registered and logged in, theo and mia registered by their own games); theo's game is played
// by the example's MatchSession through the real-time stand-in
[Collection("Engine")]
public class MatchTests : IDisposable
{
    /// <summary>
    /// Player is the logged-in account under test; Rival is the other account, whose game answers
    /// the player's searches, challenges and board reads.
    /// </summary>
    const string Player = OnlineSession.Player, Rival = OnlineSession.Rival;

    /// <summary>
    /// xUnit builds a new instance per test, so every fact starts from a reset loop, then a
    /// started, registered and logged-in online session, in that order.
    /// </summary>
    public MatchTests()
    {
        EngineLoop.Reset();
        OnlineSession.Start();
        OnlineSession.Register();
        OnlineSession.LogIn();
    }

    /// <summary>
    /// xUnit calls this after each test, so one test's game service does not carry into the next.
    /// </summary>
    public void Dispose()
    {
        GS.Service = null;
        GS.Reset();
    }

    /// <summary>
    /// Looks the NetworkManager up on every call, so a replaced NetworkManager after a return to
    /// the start menu is still found.
    /// </summary>
    static NetworkScript Network => GameObject.Find("NetworkManager").GetComponent<NetworkScript>();
    /// <summary>
    /// The ?. only covers a missing object; an object found without a Text component still throws.
    /// </summary>
    static string TextOf(string path) => GameObject.Find(path)?.GetComponent<Text>().text;
    /// <summary>
    /// Filters what the rival's side received from the player's game by op code: the tests read 1
    /// as chat, 2 as the player's state and 3 as sends.
    /// </summary>
    static List<RTPacket> Got(int opCode) => MatchSession.Received.Where(p => p.OpCode == opCode).ToList();

    // the player's rating on a multiplayer board, as another game reads the board
    static long? Rating(string code)
    {
        // Reads the board's top ten entries through the rival's game and returns the player's
        // value under the code minus its first three characters, so HS_MULTI_NORMAL reads the
        // field MULTI_NORMAL.
        var answer = OnlineSession.OtherGame(Rival, "LeaderboardDataRequest", ("entryCount", 10), ("leaderboardShortCode", code));
        foreach (IDictionary<string, object> entry in (List<object>)answer["data"])
            if ((string)entry["userName"] == Player) return Convert.ToInt64(entry[code.Substring(3)]);
        // Null means the player has no entry among those ten, as on a board never played.
        return null;
    }

    // theo waits on the short code, the player finds a match there; the session opens, Human and start, both ready
    static void StartMatch(string difficulty = "Normal", string shortCode = "normalmatch")
    {
        // The rival queues on the short code first, so the player's search finds it waiting.
        MatchSession.OpponentFindsMatch(shortCode, 1);
        MatchSession.FindMatch(difficulty);
        PlayFoundMatch();
    }

    /// <summary>
    /// The half second after StartGame lets the ready handshake finish, which closes the waiting
    /// window and gives the first worker.
    /// </summary>
    static void PlayFoundMatch()
    {
        MatchSession.Connect();
        MatchSession.StartGame();
        MatchSession.Run(0.5f);
    }

    /// <summary>
    /// Counts live minions named Send Wolf, the units the rival's slot 1 sends produce in the sends
    /// test.
    /// </summary>
    static int Wolves() => GameObject.Find("MinionsAlive").GetComponentsInChildren<BaseBehaviour>().Count(b => b.name.StartsWith("Send Wolf"));

    static void OpponentKingFalls()
    {
        // OpponentState sits one index below the packet fields, so 12 is the king status the
        // player's own field 13 carries; Dead gives the player victory.
        MatchSession.OpponentState[12] = "Dead";
        MatchSession.Run(0.5f);
    }

    // the opponent's game sends thirty Giants into the first wave
    static void KingFallsToTheOpponentsSends()
    {
        // Run returns whether the condition held within 200 game seconds, so the assert fails if
        // thirty slot 11 sends leave the king standing.
        MatchSession.OpponentSends[11] = 30;
        Assert.True(MatchSession.Run(() => GameObject.Find("GameOverScreen") != null, 200f));
        Assert.True(Session.King.Hitpoint < 0);
    }

    /// <summary>
    /// The half second after confirming lets the defeat screen and the final Dead state go out.
    /// </summary>
    static void Surrender()
    {
        Session.Click("SettingsButton");
        Session.Click("SurrenderButton");
        Session.Click("YesButton");
        MatchSession.Run(0.5f);
    }

    /// <summary>
    /// The wait for the start menu's Buttons is capped at ten seconds and its result is not
    /// checked.
    /// </summary>
    static void BackToStartMenu()
    {
        Session.Click("MainMenuButton");
        MatchSession.Run(() => GameObject.Find("Buttons") != null, 10f);
    }

    [Fact]
    public void MatchmakingIsCancelledEndsWithoutAMatchOrFindsOneAndStartsTheGame()
    {
        // Three searches in turn: a cancelled one, one the server ends with nobody queued, and a
        // Hard one that meets the rival.
        MatchSession.FindMatch("Hard");
        Assert.NotNull(GameObject.Find("FindingMatch"));
        MatchSession.CancelSearch();
        Assert.Null(GameObject.Find("FindingMatch"));
        Assert.NotNull(GameObject.Find("MultiplayerMenu"));
        MatchSession.OpponentFindsMatch("hardmatch", 2);
        // The rival queued only after the cancel, so no match message reaches it.
        Assert.Empty(OnlineSession.Server.Messages(Rival));

        MatchSession.FindMatch("Normal");
        // Ending matchmaking with no partner shows the failure text and closes the searching
        // window.
        OnlineSession.Server.EndMatchmaking("normalmatch");
        Assert.Equal("No opponent found for this difficulty", TextOf("FailText"));
        Assert.Null(GameObject.Find("FindingMatch"));
        Session.Click("OkButton");

        MatchSession.FindMatch("Hard");
        Assert.Equal(Rival, TextOf("MatchFound/OpponentText"));
        Assert.True(Network.multiplayer);
        Assert.Equal(2, PlayerPrefs.GetInt("matchRecorded"));
        MatchSession.Connect();
        Assert.Equal(Network.opponentPeerID, MatchSession.OpponentPeer);
        Assert.Equal(new[] { Player, Rival, "Hard Difficulty" }, new[] { TextOf("PlayerText"), TextOf("WelcomeWindow/OpponentText"), TextOf("DifficultyText") });
        MatchSession.StartGame();
        // Hard plays at 1.2; Normal plays at 1 and Impossible at 1.5 in the other tests.
        Assert.Equal(1.2f, Session.Flow.Difficulty);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ReadyHandshakeThenStatesAndChatBothWays()
    {
        MatchSession.OpponentFindsMatch("normalmatch", 1);
        MatchSession.FindMatch("Normal");
        MatchSession.Connect();
        MatchSession.StartGame();
        // StartGame's last packet is the ready message: op code 4, the text ready in field 1, sent
        // only to the rival's peer.
        RTPacket ready = Network.GameSparksRTUnity.Sent.Last();
        Assert.Equal((4, "ready", MatchSession.OpponentPeer), (ready.OpCode, ready.Data.GetString(1), ready.TargetPlayers.Single()));
        Assert.NotNull(GameObject.Find("WaitForOpponentWindow"));
        // No worker appears until the rival's ready arrives; half a second later the window is
        // gone and one worker exists.
        Assert.Equal(0, Session.Bank.Workers);
        MatchSession.Run(0.5f);
        Assert.Null(GameObject.Find("WaitForOpponentWindow"));
        Assert.Equal(1, Session.Bank.Workers);

        RTPacket state = Got(2).Last();
        // In the player's state packet, field 1 is the team, 6 the king's hitpoints and 13 the
        // king's status.
        Assert.Equal(new[] { "Human", "2500/2500", "Alive" }, new[] { state.Data.GetString(1), state.Data.GetString(6), state.Data.GetString(13) });
        // The rival's state indexes 2 and 5 are shown on the multiplayer screen as its net worth
        // and king hitpoints.
        MatchSession.OpponentState[2] = "350";
        MatchSession.OpponentState[5] = "1800/2500";
        MatchSession.ShowMultiplayerScreen();
        Assert.Equal(new[] { Rival, "Human", "350", "1800/2500" }, new[] { "PlayerName", "TeamText", "NetworthCount", "KingHPText" }.Select(TextOf));

        MatchSession.OpponentChats("gl hf");
        Assert.Contains(Rival + " just sent you a message", Session.Messages);
        // Outgoing chat uses op code 1, with the text in field 1 and the sender in field 3.
        MatchSession.Chat("you too");
        RTPacket chat = Got(1).Single();
        Assert.Equal(new[] { "you too", Player }, new[] { chat.Data.GetString(1), chat.Data.GetString(3) });
        Assert.Contains("gl hf", TextOf("ChatLog"));
        Assert.Contains("Me</color></b>", TextOf("ChatLog"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void SendsGoBothWaysAndTheWaveEndWaitsForTheOpponent()
    {
        StartMatch();
        // Slot 0 is the Goblin: 20 ore buys it and adds 2 income.
        MatchSession.BuySend(0);
        Assert.Contains("Sent a Goblin for 20 ore and gained 2 income", Session.Messages);
        MatchSession.OpponentSends[1] = 2;
        MatchSession.OpponentState[1] = "3";
        Assert.True(MatchSession.Run(() => Wolves() == 2, 40f));
        // The one Goblin reaches the rival as a single op code 3 packet with count 1 in field 1.
        Assert.Equal((int?)1, Got(3).Single().Data.GetInt(1));
        Assert.Equal(new int[12], GameObject.FindWithTag("sendOverlay").GetComponent<SendList>().multiplayerSends);

        // With the player's minions gone, the wave stays active behind WaitForOppFinish until the
        // rival's state index 1 reads 0.
        MatchSession.Run(() => Session.Bank.MinionsLeft == 0, 300f);
        MatchSession.Run(1f);
        Assert.NotNull(GameObject.Find("WaitForOppFinish"));
        Assert.True(Session.Flow.waveActive);
        MatchSession.OpponentState[1] = "0";
        MatchSession.Run(0.5f);
        Assert.Null(GameObject.Find("WaitForOppFinish"));
        Assert.False(Session.Flow.waveActive);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void RatingGoesUpOnVictoriesAndDownOnDefeatsNeverBelowZeroAcrossReturnsToTheStartMenu()
    {
        var ratings = new List<long?>();
        // Trace: two wins take the rating 0 to 1 to 2; losses take it to 1, then 0, and the last
        // loss leaves it at 0.
        foreach (bool won in new[] { true, true, false, false, false })
        {
            StartMatch();
            if (won) OpponentKingFalls();
            else if (ratings.Count == 2) KingFallsToTheOpponentsSends();
            else Surrender();
            Assert.Equal(won ? "Victory!" : "Defeat", TextOf("VictoryOrDefeatText"));
            // Only a win leaves Continue clickable.
            Assert.Equal(won, GameObject.Find("ContinueBtn").GetComponent<Button>().interactable);
            Assert.Equal(won ? "Alive" : "Dead", Got(2).Last().Data.GetString(13));
            Assert.Equal(1, PlayerPrefs.GetInt("matchRecorded"));
            ratings.Add(Rating("HS_MULTI_NORMAL"));
            BackToStartMenu();
        }
        Assert.Equal(new long?[] { 1, 2, 1, 0, 0 }, ratings);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AfterTheOpponentSurrendersThePlayerContinuesAlone()
    {
        StartMatch();
        OpponentKingFalls();
        Session.Click("ContinueBtn");
        Assert.Null(GameObject.Find("GameOverScreen"));
        // Continuing switches multiplayer off, so the wave ends without waiting for the rival and
        // no further packet is sent.
        Assert.False(Network.multiplayer);
        int sent = Network.GameSparksRTUnity.Sent.Count;
        MatchSession.Run(() => Session.Flow.WaveNumber == 1 && Session.Bank.MinionsLeft == 0, 300f);
        MatchSession.Run(0.5f);
        Assert.False(Session.Flow.waveActive);
        Assert.Equal(sent, Network.GameSparksRTUnity.Sent.Count);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AcceptedChallengesStartMatchesOfTheirDifficulty()
    {
        Session.Click("PlayButton");
        Session.Click("MultiplayerButton");
        Session.Click("ChallengeByNameWindowButton");
        OnlineSession.Type("ChallengerNameInput", Rival);
        Session.Click("FindChallengerButton");
        Session.Click("ChallengeImpossibleButton");
        // The Impossible challenge reaches the rival as exactly one message, which is cleared
        // before the rival accepts.
        var issued = (IDictionary<string, object>)OnlineSession.Server.Messages(Rival).Single()["challenge"];
        OnlineSession.Server.Messages(Rival).Clear();
        OnlineSession.OtherGame(Rival, "AcceptChallengeRequest", ("challengeInstanceId", issued["challengeId"]));
        PlayFoundMatch();
        Assert.Equal(1.5f, Session.Flow.Difficulty);
        OpponentKingFalls();
        // The win counts only on the Impossible board.
        Assert.Equal(1, Rating("HS_MULTI_IMPOSSIBLE"));
        BackToStartMenu();

        string id = OnlineSession.FindPlayer(Rival, Player);
        // The rival challenges back with the message 1.2, which the player's game plays at 1.2 and
        // records on the Hard board.
        OnlineSession.OtherGame(Rival, "CreateChallengeRequest", ("challengeShortCode", "friendChallenge"), ("challengeMessage", "1.2"), ("usersToChallenge", new List<string> { id }));
        // One frame lets the incoming challenge show before Accept is clicked.
        Session.Frame();
        Session.Click("AcceptButton");
        PlayFoundMatch();
        Assert.Equal(1.2f, Session.Flow.Difficulty);
        Surrender();
        // A surrender there leaves the Hard rating at 0, and the Normal board has no entry for the
        // player.
        Assert.Equal(0, Rating("HS_MULTI_HARD"));
        Assert.Null(Rating("HS_MULTI_NORMAL"));
        Assert.Empty(EngineLoop.Exceptions);
    }
}

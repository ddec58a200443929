// Stand-in for the game's GameSparks backend and its server-side scripts (not in the project): a plain in-memory server.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;

namespace GameSparks
{
    // stand-in only: set Answer as GS.Service for the local player's game; the other players' games send through Act and
    // read the messages addressed to them with Messages. Answers keep the order their fields were added in.
    public class Server
    {
        class Player
        {
            public string Id, UserName, Password, DisplayName;
            public bool Locked;
            public long Diamonds;
            public readonly HashSet<string> Teams = new HashSet<string>();
            public readonly List<IDictionary<string, object>> Messages = new List<IDictionary<string, object>>();
        }

        class Challenge
        {
            public string Id, Message;
            public Player From;
            public List<Player> To;
        }

        const string Here = ""; // the client of this process: the local player's game

        readonly List<Player> players = new List<Player>();
        readonly Dictionary<string, Player> sessions = new Dictionary<string, Player>(); // client -> player logged in there
        readonly Dictionary<string, List<(Player player, long score)>> boards = new Dictionary<string, List<(Player, long)>>();
        readonly HashSet<(Player from, Player to)> friendRequests = new HashSet<(Player, Player)>();
        readonly Dictionary<string, Challenge> challenges = new Dictionary<string, Challenge>();
        readonly Dictionary<string, List<Player>> waiting = new Dictionary<string, List<Player>>(); // matchmaking by short code
        long ids, requests;

        public int NewestVersion { get; set; } // stand-in only: checkVersion answers true for this version id and above
        public int Port { get; set; } = 7000; // stand-in only: the port of the real-time server of this host

        // stand-in only: the service of the local player's game (GS.Service)
        public IDictionary<string, object> Answer(IDictionary<string, object> request) => Act(Here, request);

        // stand-in only: a request sent by another player's game, named by the caller; its answer
        public IDictionary<string, object> Act(string client, IDictionary<string, object> request)
        {
            string type = request.TryGetValue("@class", out var c) ? c as string : null;
            sessions.TryGetValue(client, out Player me);
            switch (type)
            {
                case "RegistrationRequest": return Register(client, request);
                case "AuthenticationRequest": return Authenticate(client, request);
            }
            if (me == null) return Error(request, "authentication", "NOTAUTHORIZED");
            switch (type)
            {
                case "AccountDetailsRequest":
                    var goods = new Dictionary<string, object>();
                    foreach (string team in me.Teams) goods[team] = 1;
                    return Reply(request, ("currencies", new Dictionary<string, object> { ["diamonds"] = me.Diamonds }),
                        ("displayName", me.DisplayName), ("userId", me.Id), ("virtualGoods", goods));
                case "LogEventRequest": return LogEvent(me, request);
                case "LeaderboardDataRequest":
                    string code = Text(request, "leaderboardShortCode");
                    var data = new List<object>();
                    foreach (var (player, score) in Board(code).Take((int)Number(request, "entryCount")))
                        data.Add(new Dictionary<string, object> { ["rank"] = data.Count + 1, ["userName"] = player.DisplayName, [code.Substring(3)] = score });
                    return Reply(request, ("data", data));
                case "GetLeaderboardEntriesRequest":
                    var entries = new List<(string, object)>();
                    foreach (string board in ((request.TryGetValue("leaderboards", out var l) ? l : null) as IEnumerable<object> ?? new object[0]).Cast<string>())
                    {
                        int rank = Board(board).FindIndex(e => e.player == me) + 1;
                        if (rank > 0)
                            entries.Add((board, new Dictionary<string, object> { ["userId"] = me.Id, [board.Substring(3)] = Board(board)[rank - 1].score, ["rank"] = rank }));
                    }
                    return Reply(request, entries.ToArray());
                case "CreateChallengeRequest":
                    // The challenge short code, player limits, times and auto-start are never read
                    // here; only the invited ids and the message shape the challenge, whereas the
                    // service checks the short code against its configured challenges.
                    var to = (request.TryGetValue("usersToChallenge", out var u) ? u as IEnumerable<object> : null)?.Select(id => Find(id as string)).ToList();
                    if (to == null || to.Count == 0 || to.Contains(null) || to.Contains(me)) return Error(request, "usersToChallenge", "INVALID");
                    var challenge = new Challenge { Id = NewId(), Message = Text(request, "challengeMessage"), From = me, To = to };
                    challenges[challenge.Id] = challenge;
                    foreach (Player player in to)
                        Send(player, Message("ChallengeIssuedMessage", ("challenge", new Dictionary<string, object> { ["challengeId"] = challenge.Id }),
                            ("message", challenge.Message), ("who", me.DisplayName)));
                    return Reply(request, ("challengeInstanceId", challenge.Id));
                case "AcceptChallengeRequest":
                case "DeclineChallengeRequest":
                    if (!challenges.TryGetValue(Text(request, "challengeInstanceId") ?? "", out Challenge challenged) || !challenged.To.Contains(me))
                        return Error(request, "challengeInstanceId", "INVALID");
                    challenges.Remove(challenged.Id);
                    if (type == "AcceptChallengeRequest") Match(challenged.From, me);
                    return Reply(request);
                case "MatchmakingRequest":
                    string shortCode = Text(request, "matchShortCode");
                    if (string.IsNullOrEmpty(shortCode)) return Error(request, "matchShortCode", "REQUIRED");
                    if (!waiting.TryGetValue(shortCode, out var queue)) waiting[shortCode] = queue = new List<Player>();
                    queue.Remove(me);
                    if (Text(request, "action") != "cancel") queue.Add(me);
                    // Skill is never read here: the first two players waiting on a short code are
                    // paired in arrival order, unlike the service, which matches players by skill
                    // within the match's thresholds.
                    if (queue.Count >= 2)
                    {
                        Player first = queue[0], second = queue[1];
                        queue.RemoveRange(0, 2);
                        Match(first, second);
                    }
                    return Reply(request);
                default: return Error(request, "@class", "UNKNOWN");
            }
        }

        // stand-in only: the messages addressed to a player other than the local one, oldest first
        public List<IDictionary<string, object>> Messages(string userName) => players.First(p => p.UserName == userName).Messages;

        // stand-in only: the account is locked (as after too many log-in attempts)
        public void Lock(string userName) => players.First(p => p.UserName == userName).Locked = true;

        // stand-in only: the server records that the player owns a team (orc, nature, undead, prophet)
        public void Own(string userName, string team) => players.First(p => p.UserName == userName).Teams.Add(team);

        // stand-in only: that client's game has gone (its player is offline unless logged in elsewhere)
        public void Disconnect(string client) => sessions.Remove(client);

        // stand-in only: matchmaking time runs out for a short code: each waiting player gets a MatchNotFoundMessage
        public void EndMatchmaking(string shortCode)
        {
            if (!waiting.TryGetValue(shortCode, out var queue)) return;
            waiting.Remove(shortCode);
            foreach (Player player in queue) Send(player, Message("MatchNotFoundMessage"));
        }

        IDictionary<string, object> Register(string client, IDictionary<string, object> request)
        {
            string userName = Text(request, "userName"), password = Text(request, "password");
            // A missing user name or password both give USERNAME REQUIRED, and a missing display
            // name falls back to the user name, whereas the service requires a display name and
            // reports each missing field under its own name.
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password)) return Error(request, "USERNAME", "REQUIRED");
            if (players.Any(p => Same(p.UserName, userName))) return Error(request, "USERNAME", "TAKEN");
            var player = new Player { Id = NewId(), UserName = userName, Password = password, DisplayName = Text(request, "displayName") ?? userName };
            players.Add(player);
            sessions[client] = player;
            return Reply(request, ("authToken", NewId()), ("displayName", player.DisplayName), ("newPlayer", true), ("userId", player.Id));
        }

        IDictionary<string, object> Authenticate(string client, IDictionary<string, object> request)
        {
            Player player = players.FirstOrDefault(p => p.UserName == Text(request, "userName"));
            if (player != null && player.Locked) return Error(request, "DETAILS", "LOCKED");
            if (player == null || player.Password != Text(request, "password")) return Error(request, "DETAILS", "UNRECOGNISED");
            sessions[client] = player;
            return Reply(request, ("authToken", NewId()), ("displayName", player.DisplayName), ("newPlayer", false), ("userId", player.Id));
        }

        // the game's server-side event scripts
        IDictionary<string, object> LogEvent(Player me, IDictionary<string, object> request)
        {
            string key = Text(request, "eventKey") ?? "";
            Player other;
            switch (key)
            {
                case "checkVersion":
                    if (!request.ContainsKey("versionId")) return Error(request, "versionId", "REQUIRED");
                    return Script(request, ("upToDate", Number(request, "versionId") >= NewestVersion));
                case "diamondHandler":
                    me.Diamonds += Number(request, "amount");
                    return Script(request, ("diamonds", me.Diamonds));
                case "findPlayers":
                    other = players.FirstOrDefault(p => Same(p.UserName, Text(request, "userName")));
                    if (other == null) return Error(request, "player", "NOT_FOUND");
                    return Script(request, ("player", new List<object> { new Dictionary<string, object> { ["displayName"] = other.DisplayName, ["online"] = Online(other), ["id"] = other.Id } }));
                case "friendRequest":
                    other = Find(Text(request, "player_id"));
                    if (other == null || other == me) return Error(request, "friendRequest", "no player");
                    if (!friendRequests.Add((me, other))) return Error(request, "friendRequest", "already made");
                    Send(other, Message("ScriptMessage", ("extCode", "friendRequest"), ("data", new Dictionary<string, object> { ["id"] = me.Id, ["displayName"] = me.DisplayName })));
                    return Reply(request);
                case "getPlayerFriends":
                    var friends = new Dictionary<string, object>();
                    foreach (var (from, to) in friendRequests)
                        if (from == me && friendRequests.Contains((to, me))) friends[to.Id] = new Dictionary<string, object> { ["displayName"] = to.DisplayName };
                    return Script(request, ("friendsList", friends));
                case "onlineStatus":
                    other = Find(Text(request, "friend"));
                    if (other == null) return Error(request, "friend", "NOT_FOUND");
                    return Script(request, ("online", Online(other)));
                case "leaveMatch":
                case "endChallenge":
                    return Reply(request);
            }
            if (key.StartsWith("HS_") && request.ContainsKey(key.Substring(3)))
            {
                var board = Board(key);
                long score = Number(request, key.Substring(3));
                int index = board.FindIndex(e => e.player == me);
                // best waves keep the best; multiplayer ratings keep the value posted, down as well as up
                if (index >= 0 && key.StartsWith("HS_SINGLE_")) score = Math.Max(score, board[index].score);
                if (index >= 0) board.RemoveAt(index);
                int at = board.FindIndex(e => e.score < score);
                board.Insert(at < 0 ? board.Count : at, (me, score));
                return Reply(request);
            }
            return Error(request, "eventKey", "INVALID");
        }

        // a match on the real-time server of this host: a MatchFoundMessage to both players
        void Match(Player first, Player second)
        {
            // The service names its own real-time server; here the match points at this machine's
            // name (localhost when that is empty) and at Port.
            string host = string.IsNullOrEmpty(Environment.MachineName) ? "localhost" : Environment.MachineName;
            string matchId = NewId();
            var participants = new List<object>();
            foreach (Player player in new[] { first, second })
                participants.Add(new Dictionary<string, object> { ["id"] = player.Id, ["displayName"] = player.DisplayName, ["peerId"] = participants.Count + 1 });
            foreach (Player player in new[] { first, second })
                Send(player, Message("MatchFoundMessage", ("matchId", matchId), ("host", host), ("port", Port), ("accessToken", NewId()), ("participants", participants)));
        }

        // the local player's game gets its messages pushed; the other games' messages are kept for the caller
        void Send(Player player, IDictionary<string, object> message)
        {
            if (sessions.TryGetValue(Here, out Player local) && local == player) GS.Deliver(message);
            else player.Messages.Add(message);
        }

        List<(Player player, long score)> Board(string code)
        {
            if (!boards.TryGetValue(code ?? "", out var board)) boards[code ?? ""] = board = new List<(Player, long)>();
            return board;
        }

        bool Online(Player player) => sessions.ContainsValue(player);

        Player Find(string id) => players.FirstOrDefault(p => p.Id == id);

        static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        // ids of 24 hex digits, as the service's
        string NewId() => (++ids).ToString("x24");

        static string Text(IDictionary<string, object> request, string key) => request.TryGetValue(key, out var v) ? v as string : null;

        static long Number(IDictionary<string, object> request, string key) =>
            request.TryGetValue(key, out var v) && v != null ? Convert.ToInt64(v) : 0;

        /// <summary>
        /// The requestId here is a fresh count kept by this server, whereas the service echoes back
        /// the id the request carried, so a reply here does not carry its request's own id.
        /// </summary>
        IDictionary<string, object> Reply(IDictionary<string, object> request, params (string key, object value)[] fields)
        {
            var answer = new Dictionary<string, object>
            {
                ["@class"] = "." + Text(request, "@class")?.Replace("Request", "Response"),
                ["requestId"] = (++requests).ToString()
            };
            foreach (var (key, value) in fields) answer[key] = value;
            return answer;
        }

        IDictionary<string, object> Script(IDictionary<string, object> request, params (string key, object value)[] fields)
        {
            var data = new Dictionary<string, object>();
            foreach (var (key, value) in fields) data[key] = value;
            return Reply(request, ("scriptData", data));
        }

        IDictionary<string, object> Error(IDictionary<string, object> request, string key, string value) =>
            Reply(request, ("error", new Dictionary<string, object> { [key] = value }));

        static IDictionary<string, object> Message(string type, params (string key, object value)[] fields)
        {
            var message = new Dictionary<string, object> { ["@class"] = "." + type };
            foreach (var (key, value) in fields) message[key] = value;
            return message;
        }
    }
}

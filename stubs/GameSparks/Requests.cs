// Stand-in for the GameSparks SDK: the requests the game sends (each carries its class name and its setters' values to GS.Service).
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
    {
        public AuthenticationRequest SetPassword(string password) => Set(password);
        public AuthenticationRequest SetUserName(string userName) => Set(userName);
    }

    public class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
    {
        public RegistrationRequest SetDisplayName(string displayName) => Set(displayName);
        public RegistrationRequest SetPassword(string password) => Set(password);
        public RegistrationRequest SetUserName(string userName) => Set(userName);
    }

    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        public LogEventRequest SetEventKey(string eventKey) => Set(eventKey);
        public LogEventRequest SetEventAttribute(string key, string value) => Put(key, value);
        public LogEventRequest SetEventAttribute(string key, int value) => Put(key, value);
    }

    public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse> { }

    /// <summary>
    /// Only the action, short code and skill are set here; the SDK's MatchmakingRequest also takes
    /// a match group, participant data and a custom query.
    /// </summary>
    public class MatchmakingRequest : GSTypedRequest<MatchmakingRequest, MatchmakingResponse>
    {
        public MatchmakingRequest SetAction(string action) => Set(action);
        public MatchmakingRequest SetMatchShortCode(string matchShortCode) => Set(matchShortCode);
        public MatchmakingRequest SetSkill(long skill) => Set(skill);
    }

    /// <summary>
    /// The SDK's CreateChallengeRequest also sets access type, start time, currency wagers and
    /// more, which this stub lacks.
    /// </summary>
    public class CreateChallengeRequest : GSTypedRequest<CreateChallengeRequest, CreateChallengeResponse>
    {
        public CreateChallengeRequest SetChallengeShortCode(string challengeShortCode) => Set(challengeShortCode);
        public CreateChallengeRequest SetChallengeMessage(string challengeMessage) => Set(challengeMessage);
        public CreateChallengeRequest SetMaxPlayers(long maxPlayers) => Set(maxPlayers);
        public CreateChallengeRequest SetMinPlayers(long minPlayers) => Set(minPlayers);
        public CreateChallengeRequest SetUsersToChallenge(List<string> usersToChallenge) => Set(usersToChallenge == null ? null : new List<string>(usersToChallenge));
        public CreateChallengeRequest SetExpiryTime(DateTime expiryTime) => Set(expiryTime);
        public CreateChallengeRequest SetEndTime(DateTime endTime) => Set(endTime);
        public CreateChallengeRequest SetAutoStartJoinedChallengeOnMaxPlayers(bool autoStart) => Set(autoStart);
    }

    public class AcceptChallengeRequest : GSTypedRequest<AcceptChallengeRequest, AcceptChallengeResponse>
    {
        public AcceptChallengeRequest SetChallengeInstanceId(string challengeInstanceId) => Set(challengeInstanceId);
    }

    public class DeclineChallengeRequest : GSTypedRequest<DeclineChallengeRequest, DeclineChallengeResponse>
    {
        public DeclineChallengeRequest SetChallengeInstanceId(string challengeInstanceId) => Set(challengeInstanceId);
    }

    public class LeaderboardDataRequest : GSTypedRequest<LeaderboardDataRequest, LeaderboardDataResponse>
    {
        public LeaderboardDataRequest SetEntryCount(long entryCount) => Set(entryCount);
        public LeaderboardDataRequest SetLeaderboardShortCode(string leaderboardShortCode) => Set(leaderboardShortCode);
    }

    public class GetLeaderboardEntriesRequest : GSTypedRequest<GetLeaderboardEntriesRequest, GetLeaderboardEntriesResponse>
    {
        public GetLeaderboardEntriesRequest SetLeaderboards(List<string> leaderboards) => Set(leaderboards == null ? null : new List<string>(leaderboards));
    }
}

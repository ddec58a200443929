// Stand-in for the GameSparks SDK: the responses, read from the data GS.Service answered.
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class AuthenticationResponse : GSTypedResponse
    {
        internal AuthenticationResponse(IDictionary<string, object> data) : base(data) { }
        public string AuthToken => Str();
        public string DisplayName => Str();
        public bool? NewPlayer => Bool();
        public _Player SwitchSummary => Obj(d => new _Player(d));
        public string UserId => Str();

        /// <summary>
        /// Empty here, so a switch summary shows none of the player fields that the SDK's _Player
        /// reads.
        /// </summary>
        public class _Player : GSTypedResponse
        {
            internal _Player(IDictionary<string, object> data) : base(data) { }
        }
    }

    public class RegistrationResponse : GSTypedResponse
    {
        internal RegistrationResponse(IDictionary<string, object> data) : base(data) { }
        public string AuthToken => Str();
        public string DisplayName => Str();
        public bool? NewPlayer => Bool();
        public _Player SwitchSummary => Obj(d => new _Player(d));
        public string UserId => Str();

        public class _Player : GSTypedResponse
        {
            internal _Player(IDictionary<string, object> data) : base(data) { }
        }
    }

    /// <summary>
    /// Only goods and currencies are read here; the SDK's AccountDetailsResponse also reads display
    /// name and user id, which Server sends but this class drops.
    /// </summary>
    public class AccountDetailsResponse : GSTypedResponse
    {
        internal AccountDetailsResponse(IDictionary<string, object> data) : base(data) { }
        public GSData VirtualGoods => Sub();
        public GSData Currencies => Sub();
    }

    public class CreateChallengeResponse : GSTypedResponse
    {
        internal CreateChallengeResponse(IDictionary<string, object> data) : base(data) { }
        public string ChallengeInstanceId => Str();
    }

    public class LeaderboardDataResponse : GSTypedResponse
    {
        internal LeaderboardDataResponse(IDictionary<string, object> data) : base(data) { }
        public GSEnumerable<_LeaderboardData> Data => List(d => new _LeaderboardData(d));

        public class _LeaderboardData : GSTypedResponse
        {
            internal _LeaderboardData(IDictionary<string, object> data) : base(data) { }
            public long? Rank => Long();
            public string UserName => Str();
        }
    }

    public class LogEventResponse : GSTypedResponse
    {
        internal LogEventResponse(IDictionary<string, object> data) : base(data) { }
    }

    public class MatchmakingResponse : GSTypedResponse
    {
        internal MatchmakingResponse(IDictionary<string, object> data) : base(data) { }
    }

    public class AcceptChallengeResponse : GSTypedResponse
    {
        internal AcceptChallengeResponse(IDictionary<string, object> data) : base(data) { }
    }

    public class DeclineChallengeResponse : GSTypedResponse
    {
        internal DeclineChallengeResponse(IDictionary<string, object> data) : base(data) { }
    }

    public class GetLeaderboardEntriesResponse : GSTypedResponse
    {
        internal GetLeaderboardEntriesResponse(IDictionary<string, object> data) : base(data) { }
    }
}

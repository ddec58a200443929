// Stand-in for the GameSparks SDK: the messages the service pushes (delivered through the stand-in-only GS.Deliver).
using System;
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
    public class ChallengeIssuedMessage : GSTypedResponse
    {
        internal ChallengeIssuedMessage(IDictionary<string, object> data) : base(data) { }
        public static Action<ChallengeIssuedMessage> Listener;
        public _Challenge Challenge => Obj(d => new _Challenge(d));
        public string Message => Str();
        public string Who => Str();

        /// <summary>
        /// Only ChallengeId is read here, while the SDK's challenge also carries the challenge's
        /// other details.
        /// </summary>
        public class _Challenge : GSTypedResponse
        {
            internal _Challenge(IDictionary<string, object> data) : base(data) { }
            public string ChallengeId => Str();
        }
    }

    /// <summary>
    /// Only ExtCode is read here; the SDK's ScriptMessage also gives the pushed Data, so a script's
    /// payload never reaches a listener through this class.
    /// </summary>
    public class ScriptMessage : GSTypedResponse
    {
        internal ScriptMessage(IDictionary<string, object> data) : base(data) { }
        public static Action<ScriptMessage> Listener;
        public string ExtCode => Str();
    }

    public class MatchNotFoundMessage : GSTypedResponse
    {
        internal MatchNotFoundMessage(IDictionary<string, object> data) : base(data) { }
        public static Action<MatchNotFoundMessage> Listener;
    }

    public class MatchFoundMessage : GSTypedResponse
    {
        internal MatchFoundMessage(IDictionary<string, object> data) : base(data) { }
        public static Action<MatchFoundMessage> Listener;
        public string MatchId => Str();
        public string Host => Str();
        public int? Port => Int();
        public string AccessToken => Str();
        public GSEnumerable<_Participant> Participants => List(d => new _Participant(d));

        public class _Participant : GSTypedResponse
        {
            internal _Participant(IDictionary<string, object> data) : base(data) { }
            public string DisplayName => Str();
            public string Id => Str();
            public int? PeerId => Int();
        }
    }

    static class GSMessages
    {
        // hands the message named by "@class" to its type's Listener; false for a name that is no message type
        internal static bool Deliver(string name, IDictionary<string, object> data)
        {
            switch (name)
            {
                case nameof(ChallengeIssuedMessage): ChallengeIssuedMessage.Listener?.Invoke(new ChallengeIssuedMessage(data)); return true;
                case nameof(ScriptMessage): ScriptMessage.Listener?.Invoke(new ScriptMessage(data)); return true;
                case nameof(MatchNotFoundMessage): MatchNotFoundMessage.Listener?.Invoke(new MatchNotFoundMessage(data)); return true;
                case nameof(MatchFoundMessage): MatchFoundMessage.Listener?.Invoke(new MatchFoundMessage(data)); return true;
                default: return false;
            }
        }
    }
}

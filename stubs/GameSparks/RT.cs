// Stand-in for the GameSparks SDK: real-time sessions (RTData, RTPacket, GameSparksRTUnity); the service side is played by the host or a test.
using System;
using System.Collections.Generic;
using GameSparks.RT;
using UnityEngine;

namespace GameSparks.RT
{
    public static class GameSparksRT
    {
        public enum DeliveryIntent { RELIABLE }
    }

    // A typed store of packet fields by key.
    public sealed class RTData : IDisposable
    {
        readonly Dictionary<uint, object> values = new Dictionary<uint, object>();

        RTData() { }

        public static RTData Get() => new RTData();

        public RTData SetString(uint key, string value) { values[key] = value; return this; }
        public RTData SetInt(uint key, int value) { values[key] = value; return this; }
        public string GetString(uint key) => values.TryGetValue(key, out var v) ? v as string : null;
        public int? GetInt(uint key) => values.TryGetValue(key, out var v) ? v as int? : null;

        // the data goes back to the pool: it holds nothing afterwards
        public void Dispose() => values.Clear();

        internal RTData Copy()
        {
            var copy = new RTData();
            foreach (var pair in values) copy.values[pair.Key] = pair.Value;
            return copy;
        }
    }

    public struct RTPacket
    {
        public int OpCode;
        public RTData Data;
        public int[] TargetPlayers; // stand-in only: the peers a sent packet was addressed to
    }
}

// The real-time session of a match; the game configures and connects it, the service side (host or test) drives it.
public class GameSparksRTUnity : MonoBehaviour
{
    Action<bool> onReady;
    Action<RTPacket> onPacket;
    bool configured;

    public List<RTPacket> Sent { get; } = new List<RTPacket>(); // stand-in only: what the game sent, oldest first
    bool connected; // Connect() was called after Configure(), and the component lives

    public void Configure(string host, int port, string accessToken, Action<bool> onReady, Action<RTPacket> onPacket)
    {
        this.onReady = onReady;
        this.onPacket = onPacket;
        configured = true;
        connected = false;
    }

    public void Connect() => connected = configured;

    // a copy of the data is kept, as the game disposes it right after; returns -1 when no session is open
    public int SendData(int opCode, GameSparksRT.DeliveryIntent intent, RTData data, params int[] targetPlayers)
    {
        if (!connected) return -1;
        Sent.Add(new RTPacket { OpCode = opCode, Data = data?.Copy() ?? RTData.Get(), TargetPlayers = (int[])targetPlayers?.Clone() });
        return 0;
    }

    public void Ready(bool ready) => Session(onReady)?.Invoke(ready); // stand-in only: the service says the session is (not) ready

    // stand-in only: a packet from another peer reaches the game's packet callback
    public void Receive(int opCode, RTData data) =>
        Session(onPacket)?.Invoke(new RTPacket { OpCode = opCode, Data = data });

    T Session<T>(T callback)
    {
        if (!connected) throw new InvalidOperationException("no real-time session: the game has not configured and connected it");
        return callback;
    }

    void OnDestroy() => connected = false;
}

// Stand-in for the GameSparks SDK and its service: the core (GS, GSData, typed requests and responses).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;

namespace GameSparks
{
    // Base interfaces of src's IControlledTimer and IControlledWebSocket; nothing calls them.
    public interface IGameSparksTimer { }
    public interface IGameSparksWebSocket { }
}

namespace GameSparks.Core
{
    public static class GS
    {
        // stand-in only: the service; takes a request's data, returns the response's data (null: no answer).
        public static Func<IDictionary<string, object>, IDictionary<string, object>> Service { get; set; }

        /// <summary>
        /// Here Available only means a Service is set, unlike the GameSparks SDK, where it reflects
        /// the live connection to the service.
        /// </summary>
        public static bool Available => Service != null;

        public static bool Authenticated { get; internal set; }

        public static void Reset() => Authenticated = false;

        // stand-in only: a message the service pushes; "@class" names its type, whose Listener receives it.
        public static void Deliver(IDictionary<string, object> message)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            var data = GSJson.Copy(message);
            string name = (data.TryGetValue("@class", out var c) ? c as string : null)?.TrimStart('.');
            if (name == null || !GSMessages.Deliver(name, data))
                throw new ArgumentException("not a message type: " + (name ?? "(no @class)"), nameof(message));
        }

        internal static IDictionary<string, object> Call(IDictionary<string, object> request)
        {
            var answer = Service?.Invoke(request);
            if (answer == null)
                return new Dictionary<string, object> { ["error"] = new Dictionary<string, object> { ["gs"] = "UNAVAILABLE" } };
            return GSJson.Copy(answer);
        }
    }

    public class GSData
    {
        internal readonly IDictionary<string, object> data;

        // stand-in only
        public GSData(IDictionary<string, object> data)
        {
            this.data = GSJson.Copy(data ?? throw new ArgumentNullException(nameof(data)));
        }

        public string JSON => GSJson.Write(data);

        public string GetString(string key) => data.TryGetValue(key, out var v) ? v as string : null;

        public int? GetInt(string key) => data.TryGetValue(key, out var v) ? (int?)GSJson.Long(v) : null;
    }

    public class GSTypedRequest<IN, OUT> where IN : GSTypedRequest<IN, OUT> where OUT : GSTypedResponse
    {
        readonly Dictionary<string, object> data = new Dictionary<string, object>();

        internal GSTypedRequest()
        {
            data["@class"] = GetType().Name;
        }

        // a setter stores its value under its name without "Set", first letter lower-case
        internal IN Set(object value, [CallerMemberName] string setter = null) => Put(GSJson.Camel(setter.Substring(3)), value);

        internal IN Put(string key, object value)
        {
            data[key] = value;
            return (IN)this;
        }

        public void Send(Action<OUT> callback)
        {
            var answer = GS.Call(new Dictionary<string, object>(data));
            var response = (OUT)Activator.CreateInstance(typeof(OUT), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { answer }, null);
            if ((this is AuthenticationRequest || this is RegistrationRequest) && !response.HasErrors)
                GS.Authenticated = true;
            // the SDK reports a callback's exception and goes on; it never reaches the code that sent the request
            try { callback?.Invoke(response); }
            catch (Exception e) { UnityEngine.Debug.Log("GameSparks: a response callback threw " + e.GetType().Name + " in " + e.TargetSite); }
        }
    }

    public class GSTypedResponse
    {
        internal readonly IDictionary<string, object> data;

        internal GSTypedResponse(IDictionary<string, object> data)
        {
            this.data = data;
        }

        public bool HasErrors => data.TryGetValue("error", out var e) && e != null;
        public GSData Errors => Sub("error");
        public GSData ScriptData => Sub("scriptData");
        public GSData BaseData => new GSData(data);
        public string JSONString => GSJson.Write(data);

        // typed fields: the value under the camelCase of the property's name
        internal object Get(string property) => data.TryGetValue(GSJson.Camel(property), out var v) ? v : null;
        internal string Str([CallerMemberName] string property = null) => Get(property) as string;
        internal bool? Bool([CallerMemberName] string property = null) => Get(property) as bool?;
        internal long? Long([CallerMemberName] string property = null) => GSJson.Long(Get(property));
        internal int? Int([CallerMemberName] string property = null) => (int?)GSJson.Long(Get(property));
        internal GSData Sub([CallerMemberName] string property = null) => Get(property) is IDictionary<string, object> d ? new GSData(d) : null;

        internal T Obj<T>(Func<IDictionary<string, object>, T> make, [CallerMemberName] string property = null) =>
            Get(property) is IDictionary<string, object> d ? make(d) : default;

        internal GSEnumerable<T> List<T>(Func<IDictionary<string, object>, T> make, [CallerMemberName] string property = null)
        {
            if (!(Get(property) is IList list)) return null;
            var items = new List<T>();
            foreach (var item in list)
                if (item is IDictionary<string, object> d) items.Add(make(d));
            return new GSEnumerable<T>(items);
        }
    }

    public class GSEnumerable<T> : IEnumerable<T>
    {
        readonly List<T> items;

        internal GSEnumerable(List<T> items)
        {
            this.items = items;
        }

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    // Plain data: dictionaries of strings, numbers, booleans, lists and dictionaries (JsonElement values are taken apart).
    static class GSJson
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        internal static string Write(IDictionary<string, object> data) => JsonSerializer.Serialize(data, options);

        internal static string Camel(string name) => name.Length == 0 ? name : char.ToLowerInvariant(name[0]) + name.Substring(1);

        internal static long? Long(object v) => v switch
        {
            int or long or short or byte or sbyte or ushort or uint or ulong => Convert.ToInt64(v),
            double or float or decimal => (long)Convert.ToDouble(v),
            _ => null
        };

        internal static Dictionary<string, object> Copy(IDictionary<string, object> data)
        {
            var copy = new Dictionary<string, object>();
            foreach (var pair in data) copy[pair.Key] = Value(pair.Value);
            return copy;
        }

        static object Value(object v)
        {
            switch (v)
            {
                case null: case string _: return v;
                case JsonElement e: return Element(e);
                case IDictionary<string, object> d: return Copy(d);
                case IDictionary d:
                    var copy = new Dictionary<string, object>();
                    foreach (DictionaryEntry pair in d) copy[pair.Key.ToString()] = Value(pair.Value);
                    return copy;
                case IEnumerable list:
                    var items = new List<object>();
                    foreach (var item in list) items.Add(Value(item));
                    return items;
                default: return v;
            }
        }

        static object Element(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var d = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) d[p.Name] = Element(p.Value);
                    return d;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in e.EnumerateArray()) list.Add(Element(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out var l) ? l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}

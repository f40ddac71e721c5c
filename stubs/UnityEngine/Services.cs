// Stand-in for the Unity engine (services): Debug and Application on standard output, PlayerPrefs in one
// JSON file (PLAYERPREFS_FILE), JsonUtility over Newtonsoft.Json, WWW over HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, Debug only writes prefixed lines to standard output, PlayerPrefs holds nothing
    /// but string keys and values, and WWW sends every request through one shared HttpClient. Its
    /// progress jumps from 0 to 1 instead of rising with the download.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(Text(message));
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + Text(message));
        public static void LogError(object message) => Console.WriteLine("Error: " + Text(message));
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(string.Format(format, args));
        public static void LogException(Exception exception)
        {
            EngineLoop.Exceptions.Add(exception);
            Console.WriteLine("Exception: " + exception);
        }
        static string Text(object m) => m == null ? "Null" : m.ToString();
    }

    public static class Application
    {
        // Unity's hook: a handler that returns false cancels Quit.
        public static event Func<bool> wantsToQuit;
        public static void OpenURL(string url) => Console.WriteLine("[OpenURL] " + url);
        public static void Quit()
        {
            Console.WriteLine("[Application.Quit]");
            if (wantsToQuit != null && wantsToQuit.GetInvocationList().Cast<Func<bool>>().Any(h => !h())) return;
            // The process ends at once with exit code 0, without the OnApplicationQuit messages
            // that Unity sends before quitting.
            Environment.Exit(0);
        }
    }

    // Values live in memory and are written by Save to the file PLAYERPREFS_FILE names (default
    // "playerprefs.json"); a changed path loads that file's values.
    public static class PlayerPrefs
    {
        static string loadedPath;
        static Dictionary<string, string> store;

        static Dictionary<string, string> Current
        {
            get
            {
                string path = Path.GetFullPath(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json");
                if (path != loadedPath)
                {
                    loadedPath = path;
                    store = (File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) : null) ?? new Dictionary<string, string>();
                }
                return store;
            }
        }

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Current.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Current[key] = value ?? "";
        /// <summary>
        /// Only this call writes the file, whereas Unity also saves PlayerPrefs when the
        /// application quits; Quit here ends the process without that.
        /// </summary>
        public static void Save() { var s = Current; File.WriteAllText(loadedPath, JsonConvert.SerializeObject(s, Formatting.Indented)); }
    }

    public static class JsonUtility
    {
        // Exactly the fields Unity serializes; Unity object references are left out.
        class Resolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                Serialized.Fields(t).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new Resolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, Formatting.None, settings);
        // An empty string gives null, as in Unity.
        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonConvert.DeserializeObject<T>(json, settings);
    }

    // The request runs in the background; a coroutine that yields it waits until isDone.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task task;
        byte[] m_Bytes = new byte[0];
        string m_Error;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            task = Run(url, postData, headers);
        }

        async Task Run(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null) req.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using (var resp = await client.SendAsync(req, cancel.Token).ConfigureAwait(false))
                {
                    m_Bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e) { m_Error = e.Message; }
        }

        public bool isDone => task.IsCompleted;
        public float progress => isDone ? 1f : 0f;
        public string error => isDone ? m_Error : null;
        public byte[] bytes => isDone ? m_Bytes : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public override bool keepWaiting => !isDone;
        public void Dispose() { if (!isDone) cancel.Cancel(); }
    }
}

// Stand-in for the Unity engine: the device (an Android phone) — Time, Application, Screen, Input, PlayerPrefs, Debug — and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    // Scaled time advances by the frame's real time times timeScale; inside FixedUpdate time and deltaTime are the fixed step's.
    public static class Time
    {
        internal static double t, ft, ut;
        internal static float dt, udt;
        internal static bool inFixed;

        public static float time => (float)(inFixed ? ft : t);
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float unscaledTime => (float)ut;
        public static float unscaledDeltaTime => udt;
        public static float timeScale { get; set; }
        public static float fixedDeltaTime { get; set; }
        public static int frameCount { get; internal set; }

        static Time() { Reset(); }
        internal static void Reset()
        {
            t = ft = ut = 0; dt = udt = 0; inFixed = false;
            timeScale = 1; fixedDeltaTime = 0.02f; frameCount = 0;
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static bool isMobilePlatform => true;
        /// <summary>
        /// A fixed name in this stub, where Unity gives the installed app's own bundle identifier.
        /// </summary>
        public static string identifier => "com.example.game";
        public static int targetFrameRate { get; set; }
        public static NetworkReachability internetReachability =>
            Host.InternetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        /// <summary>
        /// Only recorded and printed here, while Unity hands the URL to the device to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Host.OpenedUrls.Add(url);
            Host.Print("OpenURL " + url);
        }

        static Application() { Reset(); }
        internal static void Reset() { targetFrameRate = -1; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static int sleepTimeout { get; set; }
        /// <summary>
        /// The fullscreen flag is ignored in this stub.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }

        static Screen() { Reset(); }
        internal static void Reset() { width = 1080; height = 1920; sleepTimeout = SleepTimeout.SystemSetting; }
    }

    // Set by the host's typed commands: `key NAME` (GetButtonDown on the next frame) and `tilt X`.
    public static class Input
    {
        internal static readonly HashSet<string> down = new HashSet<string>(), pending = new HashSet<string>();
        public static Vector3 acceleration { get; internal set; }
        /// <summary>
        /// Always zero for any axis name here, whereas Unity reads the axis from input.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);

        static Input() { Reset(); }
        internal static void Reset() { down.Clear(); pending.Clear(); acceleration = new Vector3(0, 0, -1); }
    }

    // Kept in the JSON file that Host.PlayerPrefsPath names (env PLAYERPREFS), read on first use and written by
    // Save and on quit; in memory only when no file is named. Floats are written with a decimal point.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static readonly JsonSerializerOptions plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static Dictionary<string, object> D
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                string path = Host.PlayerPrefsPath;
                if (string.IsNullOrEmpty(path) || !File.Exists(path)) return data;
                using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
                    foreach (var p in doc.RootElement.EnumerateObject())
                    {
                        var v = p.Value;
                        if (v.ValueKind == JsonValueKind.String) data[p.Name] = v.GetString();
                        else if (v.ValueKind == JsonValueKind.Number)
                            data[p.Name] = v.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && v.TryGetInt32(out int i) ? i : (object)(float)v.GetDouble();
                    }
                return data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => D.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => D[key] = value;
        public static void SetFloat(string key, float value) => D[key] = value;
        public static void SetString(string key, string value) => D[key] = value;
        public static bool HasKey(string key) => D.ContainsKey(key);
        public static void DeleteKey(string key) => D.Remove(key);
        public static void DeleteAll() => D.Clear();

        public static void Save()
        {
            string path = Host.PlayerPrefsPath;
            if (string.IsNullOrEmpty(path) || data == null) return;
            var sb = new StringBuilder("{");
            foreach (var kv in data.OrderBy(k => k.Key, StringComparer.Ordinal))
            {
                string v;
                if (kv.Value is string s) v = JsonSerializer.Serialize(s, plain);
                else if (kv.Value is float f)
                {
                    v = f.ToString("R", CultureInfo.InvariantCulture);
                    if (v.IndexOfAny(new[] { '.', 'E' }) < 0) v += ".0";
                }
                else v = ((int)kv.Value).ToString(CultureInfo.InvariantCulture);
                sb.Append(sb.Length > 1 ? ",\n  " : "\n  ").Append(JsonSerializer.Serialize(kv.Key, plain)).Append(": ").Append(v);
            }
            File.WriteAllText(path, sb.Append("\n}\n").ToString());
        }

        internal static void Forget() => data = null;
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Print(message?.ToString() ?? "Null");
        /// <summary>
        /// Warnings and errors print just as Log does, with no mark of their level, unlike Unity,
        /// which logs each with its own log type.
        /// </summary>
        public static void LogWarning(object message) => Host.Print(message?.ToString() ?? "Null");
        public static void LogError(object message) => Host.Print(message?.ToString() ?? "Null");
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// These attributes drop their arguments, while Unity's keep them in public fields such as
    /// tooltip, header, min and max.
    /// </summary>
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
}

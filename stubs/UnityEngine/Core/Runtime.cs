// Stand-in for UnityEngine (Unity engine core): Time, Debug, Application, Screen, Cursor, PlayerPrefs, KeyCode, HideFlags.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    // Stepped by Engine.Step only (a frame is 1/60 s of real time), never read from the clock.
    public static class Time
    {
        internal const double FrameSeconds = 1.0 / 60.0;
        internal static double now, fixedNow, real, levelLoadTime, delta;
        internal static bool inFixedStep;
        internal static int frames;
        static float scale = 1f;

        public static float deltaTime => inFixedStep ? fixedDeltaTime : (float)delta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time => (float)(inFixedStep ? fixedNow : now);
        public static float fixedTime => (float)fixedNow;
        public static float unscaledDeltaTime => frames > 0 ? (float)FrameSeconds : 0f;
        public static float realtimeSinceStartup => (float)real;
        public static float timeSinceLevelLoad => (float)(now - levelLoadTime);

        public static float timeScale
        {
            get => scale;
            set
            {
                if (value < 0f || value > 100f)
                {
                    Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
                    return;
                }
                scale = value;
            }
        }

        internal static void Reset()
        {
            now = fixedNow = real = levelLoadTime = delta = 0;
            inFixedStep = false;
            frames = 0;
            scale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    // One line per call to standard output.
    public static class Debug
    {
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);

        public static void LogException(Exception exception)
        {
            var e = exception;
            while (e is System.Reflection.TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            // Prints only the innermost exception's type, message and throwing method, with no
            // stack trace, unlike Unity's log entry, which carries one.
            var site = e.TargetSite != null ? $" (at {e.TargetSite.DeclaringType?.FullName}.{e.TargetSite.Name})" : "";
            Write("Exception: ", $"{e.GetType().Name}: {e.Message}{site}");
        }

        static void Write(string prefix, object message) =>
            Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
    }

    public static class Application
    {
        // False only while Engine.Reset tears the play session down.
        public static bool isPlaying { get; internal set; } = true;

        public static string persistentDataPath
        {
            get
            {
                // Unlike Unity, which builds this folder from the company and product names, the
                // path comes from an environment variable or a fixed folder under local
                // application data.
                var env = Environment.GetEnvironmentVariable("NEON_DATA");
                if (!string.IsNullOrEmpty(env))
                    return env;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NEON");
            }
        }

        /// <summary>
        /// Only logs the URL, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size, unlike Unity, which reports the current window or display size.
        /// </summary>
        public static int width => 640;
        public static int height => 360;
    }

    public static class Cursor
    {
        /// <summary>
        /// Only stores the flag, unlike Unity, which also shows or hides the cursor.
        /// </summary>
        public static bool visible { get; set; } = true;
    }

    // Values live in "PlayerPrefs.txt" under Application.persistentDataPath, written on every change,
    // read on first use; Engine.Reset drops the cache so the next use rereads the file.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> cache;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Reset() => cache = null;

        static Dictionary<string, object> Data
        {
            get
            {
                if (cache != null)
                    return cache;
                cache = new Dictionary<string, object>();
                if (!File.Exists(FilePath))
                    return cache;
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    var parts = line.Split('\t');
                    if (parts.Length != 3)
                        continue;
                    var key = Unescape(parts[1]);
                    var v = Unescape(parts[2]);
                    var inv = CultureInfo.InvariantCulture;
                    if (parts[0] == "f" && float.TryParse(v, NumberStyles.Float, inv, out var f))
                        cache[key] = f;
                    else if (parts[0] == "s")
                        cache[key] = v;
                }
                return cache;
            }
        }

        static void Write()
        {
            var sb = new StringBuilder();
            foreach (var p in Data)
            {
                var t = p.Value is float ? "f" : "s";
                var v = p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                sb.Append(t).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, sb.ToString());
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (var i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length)
                {
                    sb.Append(s[i]);
                    continue;
                }
                var c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        static void Set(string key, object value)
        {
            Data[key] = value;
            Write();
        }

        static T Get<T>(string key, T defaultValue) => Data.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static float GetFloat(string key) => Get(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static bool HasKey(string key) => Data.ContainsKey(key);

        public static void DeleteAll()
        {
            Data.Clear();
            Write();
        }

        /// <summary>
        /// Empty in this stub, since every change is already written to the file, unlike Unity,
        /// which writes pending changes to disk here.
        /// </summary>
        public static void Save()
        {
        }
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61,
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Quote = 39,
        Comma = 44,
        Minus = 45,
        Period = 46,
        Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59,
        LeftBracket = 91,
        Backslash = 92,
        RightBracket = 93,
        BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2,
    }
}

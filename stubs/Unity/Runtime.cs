// Stand-in for UnityEngine's runtime services (Unity engine): Time, Application, RuntimePlatform, Debug, PlayerPrefs, Resources, SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    // The frame loop is the clock: time advances by Tick's deltaTime.
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }

        internal static void Advance(float dt) => time += deltaTime = dt;
    }

    public enum RuntimePlatform { IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        static string dataPath;

        /// <summary>
        /// Settable here so a caller can choose the version, whereas Application.version in Unity
        /// is read-only.
        /// </summary>
        public static string version { get; set; } = "1.0.0";
        /// <summary>
        /// Always LinuxPlayer in this stub, unlike Unity, which reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static void Quit() => EngineLoop.QuitRequested = true;
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        // The host sets it before anything is kept.
        public static string persistentDataPath { get => dataPath; set => Directory.CreateDirectory(dataPath = value); }
    }

    public sealed class Logger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();

        public static void Log(object message) => Write("", message);
        public static void LogError(object message) => Write("Error: ", message);

        public static void LogException(Exception exception)
        {
            var at = exception.StackTrace?.Split('\n')[0].Trim();
            Write("Exception: ", $"{exception.GetType().Name}: {exception.Message} {at}");
        }

        static void Write(string level, object message)
        {
            if (unityLogger.logEnabled) Console.WriteLine(level + (message ?? "Null").ToString().Replace('\n', ' '));
        }
    }

    // Values kept in <persistentDataPath>/PlayerPrefs.json, read at the first use and written on each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (System.IO.File.Exists(File))
                    foreach (var p in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File)))
                        values[p.Key] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetInt32();
                return values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // The whole file is rewritten on every Set, whereas Unity writes PlayerPrefs to disk
            // on Save or on quit.
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    }

    public static class SystemInfo
    {
        // A GUID made once and kept in <persistentDataPath>/device_id.
        public static string deviceUniqueIdentifier
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "device_id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString());
                return File.ReadAllText(file).Trim();
            }
        }
    }

    public static class Resources
    {
        // Fills the fields named in Resources/<path>.json; object references stay null.
        public static T Load<T>(string path) where T : Object
        {
            var obj = (T)Activator.CreateInstance(typeof(T), true);
            // A missing JSON file throws here, unlike Unity, whose Resources.Load returns null for
            // a path it cannot find.
            using var doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json")));
            foreach (var p in doc.RootElement.EnumerateObject())
            {
                var f = typeof(T).GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                f.SetValue(obj, p.Value.Deserialize(f.FieldType));
            }
            return obj;
        }
    }
}

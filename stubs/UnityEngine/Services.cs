// Stand-in for the Unity engine: time, input, player prefs, logging and the application.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch _clock = Stopwatch.StartNew();

        public static float timeScale = 1;

        /// <summary>Every frame, and every physics step, is 0.02 s of game time.</summary>
        public static float deltaTime => 0.02f * timeScale;

        public static float realtimeSinceStartup => (float)_clock.Elapsed.TotalSeconds;
    }

    /// <summary>Holds what the host sets for the coming frames.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        static readonly HashSet<string> _buttonsDown = new HashSet<string>();

        public static bool anyKey { get; set; }

        public static void SetAxis(string axisName, float value) => _axes[axisName] = value;

        public static void SetButtonDown(string buttonName, bool down)
        {
            if (down)
            {
                _buttonsDown.Add(buttonName);
            }
            else
            {
                _buttonsDown.Remove(buttonName);
            }
        }

        internal static void Reset()
        {
            _axes.Clear();
            _buttonsDown.Clear();
            anyKey = false;
        }

        public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out var value) ? value : 0;

        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        public static bool GetButtonDown(string buttonName) => _buttonsDown.Contains(buttonName);
    }

    /// <summary>Keys kept in a small file, one "key=value" a line, so they survive a restart.</summary>
    public static class PlayerPrefs
    {
        static string _filePath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, string> _values;

        /// <summary>The file the keys live in; setting it reads that file's keys.</summary>
        public static string FilePath
        {
            get => _filePath;
            set
            {
                _filePath = value;
                _values = null;
            }
        }

        static Dictionary<string, string> Values => _values ??= File.Exists(_filePath)
            ? File.ReadAllLines(_filePath).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(_filePath, Values.Select(p => p.Key + "=" + p.Value));
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static float GetFloat(string key) => Values.TryGetValue(key, out var value) ? float.Parse(value, CultureInfo.InvariantCulture) : 0;

        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        public static string GetString(string key) => Values.TryGetValue(key, out var value) ? value : "";

        public static void SetString(string key, string value) => Set(key, value);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>Set by Quit; the host's loop ends on it.</summary>
        public static bool hasQuit { get; internal set; }

        public static void Quit() => hasQuit = true;
    }
}

// A plain stand-in for the Unity engine: input, time, application, saved prefs, resources and scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector3 position;
    }

    public static class Input
    {
        internal static readonly HashSet<string> Held = new HashSet<string>();
        internal static readonly HashSet<string> Down = new HashSet<string>();
        internal static readonly List<Touch> Touches = new List<Touch>();

        public static Touch[] touches => Touches.ToArray();

        public static bool GetKey(string name) => Held.Contains(name);

        public static bool GetKeyDown(string name) => Down.Contains(name);

        /// <summary>
        /// Jumps straight to -1, 0 or 1 from the held keys; Unity's default keyboard axes ease
        /// towards those values over several frames.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Vertical"
            ? Axis("w", "up", "s", "down")
            : Axis("d", "right", "a", "left");

        private static float Axis(string plus, string plusArrow, string minus, string minusArrow) =>
            (GetKey(plus) || GetKey(plusArrow) ? 1f : 0f) - (GetKey(minus) || GetKey(minusArrow) ? 1f : 0f);
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed value here; Unity gives the real screen or window height in pixels.
        /// </summary>
        public static int height => 1920;
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;

        /// <summary>Every frame and physics step is 0.02 s of scaled time.</summary>
        public static float deltaTime => 0.02f * timeScale;
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;

        public static int loadedLevel => Engine.SceneIndex;

        public static void LoadLevel(string name) => Engine.Load(name);

        public static void LoadLevel(int index) => Engine.Load(Engine.SceneNames[index]);

        /// <summary>No browser opens here: the address is printed.</summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> Ints = new Dictionary<string, int>();

        public static int GetInt(string key) => Ints.GetValueOrDefault(key);

        public static void SetInt(string key, int value) => Ints[key] = value;

        public static void DeleteAll() => Ints.Clear();
    }

    /// <summary>Reads Resources/PATH.* beside the program.</summary>
    public static class Resources
    {
        /// <summary>
        /// Only the name is taken from the file found; the file's contents are never read, unlike
        /// Unity, which loads the asset.
        /// </summary>
        public static T Load<T>(string path) where T : Object, new() =>
            FindFile(path) is string file ? new T { name = Path.GetFileNameWithoutExtension(file) } : null;

        private static string FindFile(string path)
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            return Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) => Seconds = seconds;
    }

    public class WWW
    {
        public string error;
        public string data;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.SceneIndex < 0 ? null : Engine.SceneNames[Engine.SceneIndex] };
    }
}

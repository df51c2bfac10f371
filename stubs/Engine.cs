// Stand-in for the Unity engine, not the engine: the frame loop, time, input, PlayerPrefs, scenes and the application.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The host's frame loop. It detects no collisions: the host delivers contacts with SendMessage.</summary>
    public static class Engine
    {
        public const float frameStep = 0.02f;

        public static void Frame()
        {
            SceneManagement.SceneManager.LoadPending();
            Time.deltaTime = frameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;

            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    b.Call("Start");
                }
            if (Time.timeScale > 0)
            {
                Send("FixedUpdate");
                foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>()) rb.Step(Time.fixedDeltaTime);
            }
            Send("Update");
            Send("LateUpdate");
            Input.EndFrame();
            SceneManagement.SceneManager.LoadPending();
        }

        // Checked at each call, since earlier calls in the frame may destroy or hide an object.
        static bool Runs(MonoBehaviour b) => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;

        static void Send(string message)
        {
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
                if (b.started && Runs(b)) b.Call(message);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime => Engine.frameStep;
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode { Space, P, Escape, R, JoystickButton0 }

    /// <summary>Answers what the host set for this frame. A key or button press lasts one frame; an axis holds until changed.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly HashSet<string> buttonsDown = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetButtonDown(string button) => buttonsDown.Contains(button);
        public static float GetAxisRaw(string axis) => axes.TryGetValue(axis, out float v) ? v : 0;

        internal static void EndFrame()
        {
            keysDown.Clear();
            buttonsDown.Clear();
        }
    }

    /// <summary>
    /// Kept in a plain file of key=value lines, so the values outlast the program. The file is read when filePath
    /// changes and written when a value does.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn", "PlayerPrefs.txt");
        static string readFrom;
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values()
        {
            if (readFrom != filePath)
            {
                values = File.Exists(filePath)
                    ? File.ReadAllLines(filePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                    : new Dictionary<string, int>();
                readFrom = filePath;
            }
            return values;
        }

        static void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
            File.WriteAllLines(filePath, values.Select(p => p.Key + "=" + p.Value));
        }

        public static int GetInt(string key, int defaultValue = 0) => Values().TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            if (Values().TryGetValue(key, out int old) && old == value) return;
            values[key] = value;
            Write();
        }

        public static void DeleteKey(string key)
        {
            if (Values().Remove(key)) Write();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public enum RuntimePlatform { LinuxPlayer, WebGLPlayer }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>Set by Quit, so the host can end.</summary>
        public static bool quitAsked;
        public static void Quit() { quitAsked = true; }
    }

    public static class Screen
    {
        public static bool fullScreen;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>The host's scene builders, by build index.</summary>
        public static readonly List<Action> scenesInBuild = new List<Action>();
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static Scene active;
        static int? pending;

        public static Scene GetActiveScene() => active;

        /// <summary>Takes effect at the end of the frame, or at the start of the next one.</summary>
        public static void LoadScene(int sceneBuildIndex) { pending = sceneBuildIndex; }

        internal static void LoadPending()
        {
            if (pending is not int index) return;
            pending = null;
            foreach (GameObject root in roots.ToArray()) Object.Destroy(root);
            active = new Scene { buildIndex = index };
            Time.timeSinceLevelLoad = 0;
            scenesInBuild[index]();
        }
    }
}

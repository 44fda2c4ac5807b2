// Stand-in for the Unity engine (Unity is the host and is not rebuilt): Time, Input, Debug, PlayerPrefs, Application, Resources, SceneManager, Camera and the plain components.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // Game time advances EngineHost.FixedStep per frame (time is never scaled); realtimeSinceStartup is
    // the same game time, so timers stay in step with frames.
    public static class Time
    {
        internal static double timeDouble;

        /// <summary>
        /// This is a fixed read-only 1 here, while Unity's timeScale can be set to slow down, speed
        /// up or pause game time.
        /// </summary>
        public static float timeScale => 1f;
        public static int frameCount { get; private set; }

        public static float time => (float)timeDouble;

        public static float deltaTime => EngineHost.FixedStep;

        public static float unscaledDeltaTime => EngineHost.FixedStep;

        public static float realtimeSinceStartup => (float)timeDouble;

        internal static void Advance(float step)
        {
            timeDouble += step;
            frameCount++;
        }

        internal static void Restart()
        {
            timeDouble = 0;
            frameCount = 0;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    // Set by the host (EngineHost.SetPointer): one mouse button, no touches.
    public static class Input
    {
        private static bool held;
        private static bool down;
        private static bool up;

        public static Vector3 mousePosition { get; private set; }

        public static int touchCount => 0;

        public static bool GetMouseButton(int button)
        {
            return button == 0 && held;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && up;
        }

        public static Touch GetTouch(int index)
        {
            // Every index gives an empty Touch here, while Unity throws for an index at or beyond
            // touchCount.
            return new Touch();
        }

        internal static void SetPointer(Vector3 position, bool pressed)
        {
            mousePosition = position;
            if (pressed && !held)
            {
                down = true;
            }
            if (!pressed && held)
            {
                up = true;
            }
            held = pressed;
        }

        internal static void EndFrame()
        {
            down = false;
            up = false;
        }

        internal static void Restart()
        {
            mousePosition = Vector3.zero;
            held = false;
            down = false;
            up = false;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// This is a fixed 1280 here, while Unity reports the actual width of the window or
        /// display.
        /// </summary>
        public static int width => 1280;
    }

    // Log prints only when the environment variable OKEY_DEBUG is set; errors always go to stderr.
    public static class Debug
    {
        private static bool Verbose => !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("OKEY_DEBUG"));

        public static void Log(object message)
        {
            if (Verbose)
            {
                Console.Out.WriteLine(message);
            }
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }
    }

    // Kept in a JSON file (FilePath: env OKEY_PREFS, else playerprefs.json in the current directory);
    // loaded on first use, written on every change and on Save.
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static string filePath;
        private static Store store;
        private static string loadedFrom;

        public static string FilePath
        {
            get { return filePath ?? Environment.GetEnvironmentVariable("OKEY_PREFS") ?? "playerprefs.json"; }
            set { filePath = value; }
        }

        private static Store Data
        {
            get
            {
                string path = FilePath;
                if (store == null || loadedFrom != path)
                {
                    loadedFrom = path;
                    store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                }
                return store;
            }
        }

        public static bool HasKey(string key)
        {
            Store data = Data;
            return data.ints.ContainsKey(key) || data.strings.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Data.ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            RemoveKey(key);
            Data.ints[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            RemoveKey(key);
            Data.strings[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            RemoveKey(key);
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }

        private static void RemoveKey(string key)
        {
            Store data = Data;
            data.ints.Remove(key);
            data.strings.Remove(key);
        }
    }

    public enum RuntimePlatform
    {
        WindowsEditor = 7,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        // The stand-in reads the mouse like a desktop player.
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// This has a setter here, while Unity's internetReachability is read-only and reflects the
        /// device's network state.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string lastOpenedURL { get; private set; }

        public static void LoadLevelAsync(int index)
        {
            // Nothing is returned here, while Unity's LoadLevelAsync returns an AsyncOperation
            // that callers can poll.
            EngineHost.RequestScene(index);
        }

        public static void OpenURL(string url)
        {
            // No browser opens here: the URL is only recorded and printed, while Unity opens it in
            // the system browser.
            lastOpenedURL = url;
            Console.Out.WriteLine("OpenURL " + url);
        }
    }

    // Returns what the host registered with EngineHost.RegisterResource under that path, or null.
    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = EngineHost.LoadResource(path);
            return asset != null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }
    }

    // Screen and world coordinates are the same.
    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                // If no camera is found, one is created here, while Unity's Camera.main returns
                // null when no enabled camera is tagged MainCamera.
                Camera camera = (Camera)Object.FindObjectOfType(typeof(Camera));
                if (camera == null)
                {
                    camera = new GameObject("Main Camera").AddComponent<Camera>();
                }
                return camera;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            // An empty Ray is returned here, while Unity builds a ray from the camera through that
            // screen point.
            return new Ray();
        }
    }

    // Play starts the clip; isPlaying stays true for clipLength game seconds.
    public sealed class Animation : Behaviour
    {
        public float clipLength = 1f;
        private double startTime = double.NegativeInfinity;

        public bool isPlaying => Time.timeDouble < startTime + clipLength;

        public bool Play(string animation)
        {
            // The animation name is ignored and true is always returned here, while Unity plays
            // the named clip and returns false when it has no such clip.
            startTime = Time.timeDouble;
            return true;
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public sealed class AudioListener : Behaviour
    {
    }

    // No sound is made: Play marks the source playing until Stop; PlayOneShot notes the clip.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        private bool playing;

        /// <summary>The clips given to PlayOneShot, in order.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public bool isPlaying => playing;

        public void Play()
        {
            playing = clip != null;
        }

        public void Stop()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            oneShots.Add(clip);
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    public sealed class GUIText : Behaviour
    {
        public string text = "";
    }

    public static class Handheld
    {
        /// <summary>
        /// This does nothing here, while Unity vibrates a handheld device.
        /// </summary>
        public static void Vibrate()
        {
        }
    }

    public sealed class TouchScreenKeyboard
    {
        public static bool hideInput { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Applied at the start of the next frame by EngineHost.Step.
        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = EngineHost.LoadedSceneName ?? string.Empty, buildIndex = EngineHost.LoadedSceneIndex };
        }
    }

    public struct Scene
    {
        public string name;
        public int buildIndex;
    }
}

// Stand-in for the Unity engine's services and built-in components (Time, Input, PlayerPrefs,
// Resources, Debug, Application, SceneManager, Light, audio, Camera, physics, UI): a plain
// replacement with the members the game's scripts call. StandIn.Host feeds input and frames.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public enum KeyCode { Escape }

    public enum TouchPhase { Began, Moved }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static Touch[] touches = new Touch[0];

        /// <summary>True for the one frame after the host pressed the key.</summary>
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static Vector3 acceleration { get; internal set; }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> prefs = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return prefs.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { prefs[key] = value; }
    }

    public static class Resources
    {
        /// <summary>An asset the host added, or null.</summary>
        public static Object Load(string path) { return Host.Load(path); }
    }

    public static class Debug
    {
        /// <summary>
        /// In Unity a null message is logged as Null. Here, calling ToString on a null message
        /// throws.
        /// </summary>
        public static void Log(object message) { Host.Print(message.ToString()); }
        public static void LogWarning(object message) { Host.Print("Warning: " + message); }
        public static void LogError(object message) { Host.Print("Error: " + message); }
    }

    public static class Application
    {
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        public static void OpenURL(string url) { Host.Print("OpenURL " + url); }
        public static void Quit() { Host.Quit(); }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class HideInInspector : Attribute { }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour { public LightShadows shadows; }

    public class AudioClip : Object { }

    public static class AudioListener { public static bool pause { get; set; } }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true from then on. playOnAwake is never acted on. Unity plays the clip
        /// on awake when playOnAwake is set, and clears isPlaying when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class Camera : Behaviour { }

    public class Rigidbody : Component { public bool freezeRotation; }

    /// <summary>Host data: an axis-aligned box of this size centred at the transform.</summary>
    public class BoxCollider : Component { public Vector3 size = new Vector3(1, 1, 1); }

    public class Collision
    {
        internal Collision(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; private set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name { get; internal set; } }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Host.LoadScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = Host.activeScene }; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Button : Behaviour { public bool interactable = true; }
    public class Image : Behaviour { }
    public class Toggle : Behaviour { public bool isOn; }
}

namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour { }
}

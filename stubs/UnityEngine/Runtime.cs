// Stand-in for the Unity engine: time, input for one frame, the application, the screen, the log,
// resources and the preference store kept in one file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float time;
        public static float unscaledDeltaTime = Engine.FrameTime;
        public static float fixedDeltaTime = 0.02f;

        /// <summary>
        /// Inside FixedUpdate this is the fixed step, as in Unity.
        /// </summary>
        public static float deltaTime { get { return Engine.inFixedStep ? fixedDeltaTime : unscaledDeltaTime * timeScale; } }

        internal static void Reset()
        {
            timeScale = 1f;
            time = 0f;
        }
    }

    public enum KeyCode { None, Escape }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>
    /// Input for the coming frame, set by the host; presses and releases last one frame.
    /// </summary>
    public static class Input
    {
        internal static bool mouseDown, mouseUp;
        internal static List<Touch> touchList = new List<Touch>();
        internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount { get { return touchList.Count; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }

        /// <summary>
        /// Only button 0 can ever be pressed here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        internal static void SetTouch(int fingerId, TouchPhase phase, Vector2 position)
        {
            touchList.RemoveAll(t => t.fingerId == fingerId);
            touchList.Add(new Touch { fingerId = fingerId, phase = phase, position = position });
        }

        internal static void EndFrame()
        {
            mouseDown = mouseUp = false;
            keysUp.Clear();
            touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touchList.Count; i++)
            {
                Touch t = touchList[i];
                t.phase = TouchPhase.Stationary;
                touchList[i] = t;
            }
        }

        internal static void Reset()
        {
            EndFrame();
            touchList.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;

        public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadScene(name); }

        public static void Quit()
        {
            Engine.Log("application quit");
            Engine.quitRequested = true;
        }

        /// <summary>
        /// Only logs the address, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Engine.Log("open url " + url); }
    }

    public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    /// <summary>
    /// A screen of 800 by 1600 pixels; the orientation is only recorded.
    /// </summary>
    public static class Screen
    {
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
        public static int width { get { return 800; } }
        public static int height { get { return 1600; } }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log("log: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>
    /// Returns the prefabs the host registered under their paths; sounds and textures are absent.
    /// </summary>
    public static class Resources
    {
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        internal static void Register(string path, GameObject prefab)
        {
            prefab.isPrefab = true;
            Engine.roots.Remove(prefab);
            prefabs[path] = prefab;
        }

        public static Object Load(string path)
        {
            GameObject prefab;
            return prefabs.TryGetValue(path, out prefab) ? prefab : null;
        }
    }

    /// <summary>
    /// Preferences kept in memory and written to one XML file on Save, so a later run reads them
    /// back.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string file = "playerprefs.xml";

        internal static void Open(string path)
        {
            file = path;
            values = new Dictionary<string, string>();
            if (File.Exists(path))
            {
                foreach (XElement pref in XDocument.Load(path).Root.Elements("pref"))
                    values[(string)pref.Attribute("key")] = pref.Value;
            }
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static string GetString(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : string.Empty;
        }

        public static void SetString(string key, string value) { values[key] = value; }

        public static void DeleteKey(string key) { values.Remove(key); }

        /// <summary>
        /// Values reach the file only through this call, whereas Unity also writes preferences on
        /// its own when the application quits.
        /// </summary>
        public static void Save()
        {
            XElement root = new XElement("prefs");
            foreach (KeyValuePair<string, string> pair in values)
                root.Add(new XElement("pref", new XAttribute("key", pair.Key), pair.Value));
            new XDocument(root).Save(file);
        }
    }
}

// Stand-in for the engine's Time, Application, Screen, QualitySettings, RenderSettings,
// AudioListener, PlayerPrefs (kept in a file) and Debug (standard output).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        internal static float levelStartTime;
        internal static bool inFixedStep;
        static float frameDelta;

        public static float time { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        /// <summary>
        /// Equals time in this stub; the engine's fixedTime is the time of the latest fixed step.
        /// </summary>
        public static float fixedTime { get { return time; } }
        public static float timeSinceLevelLoad { get { return time - levelStartTime; } }
        /// <summary>
        /// Not smoothed here: the engine averages recent frame times, while this stub returns
        /// deltaTime.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }

        public static float timeScale
        {
            get { return scale; }
            set { scale = Mathf.Max(0f, value); }
        }

        internal static void BeginFrame(float dt)
        {
            unscaledDeltaTime = dt;
            realtimeSinceStartup += dt;
            frameDelta = Mathf.Min(dt, maximumDeltaTime) * scale;
            time += frameDelta;
            frameCount++;
        }

        internal static void Reset()
        {
            scale = 1f;
            time = 0f;
            frameDelta = 0f;
            levelStartTime = 0f;
            frameCount = 0;
            inFixedStep = false;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public static bool isEditor { get { return false; } }
        public static bool isWebPlayer { get { return false; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Fixed in this stub; the engine reports the platform it runs on, and isEditor is true
        /// inside the editor.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int loadedLevel { get; internal set; } = -1;
        public static string loadedLevelName { get; internal set; }

        /// <summary>The folder of the save file, PlayerPrefs and screenshots: GAME_DATA_DIR, or ~/.local/share/roguelike-shooter.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "roguelike-shooter");
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string dataPath
        {
            // The engine's dataPath is the game's own data folder, not the writable persistent
            // folder this stub returns.
            get { return persistentDataPath; }
        }

        public static void LoadLevel(string name)
        {
            Engine.RequestLevel(name);
        }

        public static void LoadLevel(int index)
        {
            string name = Engine.SceneName(index);
            if (name == null)
            {
                Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Engine.RequestLevel(name);
        }

        public static void OpenURL(string url)
        {
            // Only logged; the engine opens the address in the system's browser.
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void ExternalEval(string script)
        {
            Debug.Log("Application.ExternalEval: " + script);
        }

        public static void Quit()
        {
            // Only logs and sets Engine.quitRequested, while the engine's Quit ends the
            // application.
            Debug.Log("Application.Quit");
            Engine.quitRequested = true;
        }

        // Writes a blank placeholder image at the path: the stand-in renders nothing.
        public static void CaptureScreenshot(string filename)
        {
            byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
            File.WriteAllBytes(filename, png);
            Debug.Log("Application.CaptureScreenshot: " + filename);
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed list in this stub; the engine lists the modes the monitor supports.
        /// </summary>
        static readonly Resolution[] available =
        {
            new Resolution { width = 800, height = 600, refreshRate = 60 },
            new Resolution { width = 1024, height = 768, refreshRate = 60 },
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 }
        };

        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; } = true;
        public static bool lockCursor { get; set; }
        public static bool showCursor { get; set; } = true;

        public static Resolution[] resolutions
        {
            get { return (Resolution[])available.Clone(); }
        }

        public static Resolution currentResolution
        {
            // In a window the engine gives the desktop's resolution; this stub gives the window
            // size and always 60 Hz.
            get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // Applied at once here; the engine applies a new resolution at the end of the frame.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; }
    }

    public enum FogMode
    {
        Linear = 1,
        Exponential = 2,
        ExponentialSquared = 3
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static float fogDensity { get; set; } = 0.01f;
        public static Color fogColor { get; set; } = Color.gray;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color ambientLight { get; set; } = Color.gray;
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    // Kept in the file "playerprefs.txt" in Application.persistentDataPath, one
    // "type<TAB>key<TAB>value" line a key, written at each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    values = new Dictionary<string, object>();
                    loadedFrom = path;
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length != 3)
                            {
                                continue;
                            }
                            string key = Unescape(parts[1]);
                            string value = Unescape(parts[2]);
                            if (parts[0] == "int")
                            {
                                values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                            }
                            else if (parts[0] == "float")
                            {
                                values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                values[key] = value;
                            }
                        }
                    }
                }
                return values;
            }
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    i++;
                    sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i]);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            IEnumerable<string> lines = Values.Select(p =>
                (p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t" + Escape(p.Key) + "\t" +
                Escape(Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
            File.WriteAllLines(FilePath, lines);
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public static class Debug
    {
        /// <summary>Where the log goes; standard output unless the host or a test sets it.</summary>
        public static Action<string> output = Console.WriteLine;

        public static void Log(object message) { output(Convert.ToString(message, CultureInfo.InvariantCulture)); }
        /// <summary>
        /// The context object is ignored; in the editor the engine highlights it when the message
        /// is clicked.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { output("Warning: " + message); }
        public static void LogError(object message) { output("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { output("Exception: " + exception); }
        /// <summary>
        /// The Draw and Break methods do nothing here; the engine draws the lines in the Scene view
        /// and Break pauses the editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }
    }
}

// Stand-in for the Unity engine (not Unity): logging, time, input, the application, saved preferences,
// the Resources folder, and the renderers, sound and animation parts that print what they are asked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public static class Debug {
        public static void Log(object message, Object context = null) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message, Object context = null) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { Escape = 27, Menu = 319 }

    public static class Input {
        /// <summary>True in the one frame the host holds the key down.</summary>
        public static bool GetKeyDown(KeyCode key) => Host.keysDown.Contains(key);
    }

    public enum RuntimePlatform { Android = 11 }

    public static class Application {
        /// <summary>The game is built for the phone.</summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string dataPath { get; set; } = AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        /// <summary>
        /// Only logs and sets the host's flag, while in Unity this closes the running player and is
        /// ignored in the editor.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); Host.HasQuit = true; }
    }

    public static class Handheld {
        public static void Vibrate() => Debug.Log("[phone] vibrate");
    }

    /// <summary>Kept in the file that the host names, written on Save.</summary>
    public static class PlayerPrefs {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;
        public static string FilePath {
            get => file;
            set {
                file = value;
                values.Clear();
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file).Where(l => l.Contains('=')))
                        values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
            }
        }
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value.ToString();
        public static void SetString(string key, string value) => values[key] = value;
        /// <summary>
        /// Preferences reach the file only through Save, while Unity also writes them when the
        /// application quits.
        /// </summary>
        public static void Save() {
            if (file != null) File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class Texture2D : Object {
        public int width, height;
    }

    public class Sprite : Object {
        public Texture2D texture;
        public float pixelsPerUnit = 100;
    }

    public class TextAsset : Object {
        public string text;
    }

    /// <summary>Reads the game's Resources folder: a .png is a Sprite, a .txt or .csv a TextAsset.</summary>
    public static class Resources {
        public static string Root => Path.Combine(Application.dataPath, "Resources");
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path) as T;
        /// <summary>
        /// The type is ignored and the first file of that name is returned, whereas Unity returns
        /// only an asset of the requested type.
        /// </summary>
        public static Object Load(string path, Type type) => Load(path);
        public static Object Load(string path) {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
            return file == null ? null : FromFile(file);
        }
        public static Object[] LoadAll(string path) {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Select(FromFile).Where(o => o != null).ToArray();
        }

        static Object FromFile(string file) {
            if (loaded.TryGetValue(file, out var o)) return o;
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant()) {
                case ".png":
                    byte[] head = new byte[24];
                    using (var s = File.OpenRead(file)) s.ReadExactly(head);
                    int Big(int at) => head[at] << 24 | head[at + 1] << 16 | head[at + 2] << 8 | head[at + 3];
                    o = new Sprite { name = name, texture = new Texture2D { name = name, width = Big(16), height = Big(20) } };
                    break;
                case ".txt": case ".csv":
                    o = new TextAsset { name = name, text = File.ReadAllText(file) };
                    break;
                default: return null;
            }
            return loaded[file] = o;
        }
    }

    public class Renderer : Component {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer {
        public Sprite sprite;
        public Color color = Color.white;
        public Bounds bounds {
            get {
                Vector3 s = transform.lossyScale;
                return sprite == null ? new Bounds(transform.position, Vector3.zero)
                    : new Bounds(transform.position, new Vector3(sprite.texture.width / sprite.pixelsPerUnit * s.x, sprite.texture.height / sprite.pixelsPerUnit * s.y, 0));
            }
        }
    }

    public class TrailRenderer : Renderer {
        bool isEmitting;
        public bool emitting {
            get => isEmitting;
            set { if (value != isEmitting) Debug.Log("[screen] skid mark " + name + (value ? " on" : " off")); isEmitting = value; }
        }
        public void Clear() { }
    }

    public class ParticleSystem : Component {
        public void Play() => Debug.Log("[screen] particles " + name);
        public void Stop() { }
        public void Clear() { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool loop, playOnAwake;
        public float pitch = 1;
        /// <summary>
        /// loop, pitch and playOnAwake change nothing here: a source only logs its clip's name, and
        /// only when Play is called.
        /// </summary>
        public void Play() => Debug.Log("[sound] " + clip?.name);
        public void PlayOneShot(AudioClip c) => Debug.Log("[sound] " + c?.name);
    }

    /// <summary>Plays a state for the time the host gave it, then sends the state's end event.</summary>
    public class Animator : Behaviour {
        public Dictionary<string, (float length, string method)> events = new Dictionary<string, (float, string)>();
        string state;
        float time;
        /// <summary>For the host: the state's length and the method its end event calls.</summary>
        public void AddEvent(string stateName, float length, string method) => events[stateName] = (length, method);
        public void Play(string stateName, int layer, float normalizedTime) {
            state = stateName;
            time = events.TryGetValue(stateName, out var e) ? normalizedTime * e.length : 0;
        }
        /// <summary>
        /// Does nothing, unlike Unity, which stores the parameter for the controller's transitions.
        /// </summary>
        public void SetFloat(string name, float value) { }
        internal override void Tick(float deltaTime) {
            if (state == null || !events.TryGetValue(state, out var e)) return;
            float before = time;
            time += deltaTime;
            if (before < e.length && time >= e.length) SendMessage(e.method);
        }
    }

    public class AsyncOperation {
        public bool isDone { get; private set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }
}

namespace UnityEngine.Audio {
    public class AudioMixer : Object {
        /// <summary>
        /// Always returns true, while Unity returns false for a name that is not an exposed
        /// parameter.
        /// </summary>
        public bool SetFloat(string name, float value) { Debug.Log("[sound] mixer " + name + " = " + value + " dB"); return true; }
    }
}

namespace UnityEngine.Analytics {
    public static class Analytics {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData = null) =>
            Debug.Log("[Unity Analytics] " + customEventName + (eventData == null ? "" : " " + string.Join(",", eventData.Select(p => p.Key + "=" + p.Value))));
    }
}

// Stand-in for the rest of UnityEngine's core module that the scripts call: Input fed by the host or a
// test, PlayerPrefs kept in a file under Application.persistentDataPath, JsonUtility, Application,
// Screen, Cursor, the attributes, placeholder assets (clips, sprites, textures, materials, shaders)
// with Resources, and the plain behaviours (Camera, Canvas, CanvasGroup, Animator, renderers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        Alpha1, Alpha2, Alpha3, Alpha4,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        static HashSet<KeyCode> next = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static Vector2 nextMouse, mouse;

        // the host or a test: these keys are held, from the next frame on
        public static void Hold(params KeyCode[] keys)
        {
            next = new HashSet<KeyCode>(keys);
        }

        // the host or a test: the mouse moves this much in the next frame
        public static void MoveMouse(float x, float y)
        {
            nextMouse = new Vector2(x, y);
        }

        internal static void NextFrame()
        {
            before = now;
            now = new HashSet<KeyCode>(next);
            mouse = nextMouse;
            nextMouse = Vector2.zero;
        }

        internal static void Reset()
        {
            next = new HashSet<KeyCode>();
            now = new HashSet<KeyCode>();
            before = new HashSet<KeyCode>();
            mouse = nextMouse = Vector2.zero;
        }

        public static bool GetKey(KeyCode key)
        {
            return now.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return now.Contains(key) && !before.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return !now.Contains(key) && before.Contains(key);
        }

        public static bool anyKeyDown
        {
            get { return now.Any(k => !before.Contains(k)); }
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static float GetAxis(string axisName)
        {
            // Only "Mouse X" and "Mouse Y" read a value here, taken from the last MoveMouse; any
            // other axis name reads 0 in this stub, where Unity reads the axes set in its input
            // settings.
            return axisName == "Mouse X" ? mouse.x : axisName == "Mouse Y" ? mouse.y : 0;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
        }

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null || loadedFrom != FilePath)
                {
                    // the player keeps its screen mode here, as Unity's does
                    prefs = new Dictionary<string, object>
                    {
                        ["Screenmanager Resolution Width"] = Screen.width,
                        ["Screenmanager Resolution Height"] = Screen.height,
                        ["Screenmanager Is Fullscreen mode"] = Screen.fullScreen ? 1 : 0,
                    };
                    loadedFrom = FilePath;
                    if (File.Exists(loadedFrom))
                        foreach (string line in File.ReadAllLines(loadedFrom))
                        {
                            string[] p = line.Split('\t');
                            if (p.Length == 3)
                                prefs[Uri.UnescapeDataString(p[0])] = p[1] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture)
                                    : p[1] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)Uri.UnescapeDataString(p[2]);
                        }
                }
                return prefs;
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Prefs.Select(kv => Uri.EscapeDataString(kv.Key) + "\t"
                + (kv.Value is int i ? "i\t" + i.ToString(CultureInfo.InvariantCulture)
                : kv.Value is float f ? "f\t" + f.ToString("R", CultureInfo.InvariantCulture) : "s\t" + Uri.EscapeDataString((string)kv.Value))));
        }

        public static void DeleteKey(string key)
        {
            Prefs.Remove(key);
        }

        public static bool HasKey(string key)
        {
            return Prefs.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return Prefs.TryGetValue(key, out object v) && v is int i ? i : 0;
        }

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
        }

        public static float GetFloat(string key)
        {
            return Prefs.TryGetValue(key, out object v) && v is float f ? f : 0;
        }

        public static void SetFloat(string key, float value)
        {
            Prefs[key] = value;
        }
    }

    // public and [SerializeField] fields, as Unity's serializer sees them
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(ToTree(obj));
        }

        public static T FromJson<T>(string json)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                    return (T)FromTree(typeof(T), doc.RootElement);
            }
            catch (JsonException)
            {
                throw new ArgumentException("JSON parse error: Invalid value.");
            }
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            return t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)));
        }

        static object ToTree(object v)
        {
            if (v == null || v is string || v.GetType().IsPrimitive)
                return v;
            if (v.GetType().IsEnum)
                return Convert.ToInt32(v);
            if (v is IList list)
                return list.Cast<object>().Select(ToTree).ToList();
            return Fields(v.GetType()).ToDictionary(f => f.Name, f => ToTree(f.GetValue(v)));
        }

        static object FromTree(Type t, JsonElement e)
        {
            if (t == typeof(string))
                return e.ValueKind == JsonValueKind.String ? e.GetString() : null;
            if (t.IsEnum)
                return Enum.ToObject(t, e.GetInt32());
            if (t == typeof(bool))
                return e.GetBoolean();
            if (t.IsPrimitive)
                return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().Select(x => FromTree(et, x)).ToList() : new List<object>();
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++)
                        a.SetValue(items[i], i);
                    return a;
                }
                var l = (IList)Activator.CreateInstance(t);
                foreach (object o in items)
                    l.Add(o);
                return l;
            }
            if (e.ValueKind != JsonValueKind.Object)
                throw new ArgumentException("JSON parse error: an object was expected");
            object obj = Activator.CreateInstance(t, true);
            foreach (FieldInfo f in Fields(t))
                if (e.TryGetProperty(f.Name, out JsonElement fe) && fe.ValueKind != JsonValueKind.Null)
                    f.SetValue(obj, FromTree(f.FieldType, fe));
            return obj;
        }
    }

    public enum ThreadPriority { BelowNormal = 1, High = 4 }

    public static class Application
    {
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        public static int targetFrameRate { get; set; } = -1;

        // a folder in the user's home, or the one named by GAME_DATA_PATH
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                return string.IsNullOrEmpty(p)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "yugoslavia-vhs") : p;
            }
        }

        public static void Quit()
        {
            Engine.Show("== quit ==");
            Engine.QuitRequested = true;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Three fixed modes, starting at the last, 1920 x 1080 at 60Hz, stand in for the display's
        /// list, where Unity reports the modes the monitor supports.
        /// </summary>
        static readonly Resolution[] modes =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        static Resolution current = modes[2];
        public static bool fullScreen { get; set; } = true;

        public static int width { get { return current.width; } }
        public static int height { get { return current.height; } }
        public static Resolution currentResolution { get { return current; } }
        public static Resolution[] resolutions { get { return (Resolution[])modes.Clone(); } }

        internal static void Reset()
        {
            current = modes[2];
            fullScreen = true;
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            if (width <= 0 || height <= 0)
                return;
            current = new Resolution { width = width, height = height, refreshRate = current.refreshRate };
            fullScreen = fullscreen;
            Engine.Show("[screen] " + width + " x " + height + (fullscreen ? " fullscreen" : " windowed"));
        }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects { get { return true; } }
    }

    public static class Graphics
    {
        // nothing is rendered
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type t)
        {
            m_Type0 = t;
        }
    }

    public class PropertyAttribute : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : PropertyAttribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public sealed class TextAreaAttribute : PropertyAttribute
    {
    }

    // placeholder assets: no picture or sound is produced
    public sealed class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Any name gives a new shader in this stub, unlike Unity, which returns null for a
            // shader it cannot find.
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material()
        {
        }

        public Material(Shader shader)
        {
            name = shader != null ? shader.name : "";
        }

        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out float v) ? v : 0;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 256;
        public virtual int height { get; set; } = 256;
    }

    public sealed class Texture2D : Texture
    {
        public static Texture2D whiteTexture { get; } = new Texture2D { name = "white" };
    }

    public class RenderTexture : Texture
    {
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; } = new Texture2D();

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture != null ? texture.name : "" };
        }
    }

    public enum AudioDataLoadState { Unloaded, Loaded }

    public sealed class AudioClip : Object
    {
        public float length { get; set; } = 2;
        public AudioDataLoadState loadState { get; private set; } = AudioDataLoadState.Unloaded;

        public bool LoadAudioData()
        {
            loadState = AudioDataLoadState.Loaded;
            return true;
        }
    }

    public static class Resources
    {
        // missing art and sound: blank placeholders named after their path
        public static Object Load(string path)
        {
            // A path under "Audio/" gives a blank AudioClip and any other path a blank Texture2D,
            // so a load never fails here, unlike Unity, which returns null when no asset is at the
            // path.
            Type t = path.StartsWith("Audio/") ? typeof(AudioClip) : typeof(Texture2D);
            return SceneStandIn.Blank(t, path);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Type t = typeof(T) == typeof(Texture) ? typeof(Texture2D) : typeof(T);
            // Always four blanks, named path/0 to path/3, where Unity returns the assets found
            // under the folder, or an empty array if there are none.
            return Enumerable.Range(0, 4).Select(i => (T)SceneStandIn.Blank(t, path + "/" + i)).ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // The operation is already done, with progress 1, when it is returned, where Unity
            // unloads asynchronously.
            return new AsyncOperation { isDone = true, progress = 1 };
        }
    }

    public sealed class Camera : Behaviour
    {
        public Color backgroundColor { get; set; } = Color.black;

        public static Camera main
        {
            // Any Camera in the scene is returned here, where Unity returns the first enabled
            // camera tagged MainCamera.
            get { return Object.FindObjectOfType<Camera>(); }
        }
    }

    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        float _alpha = 1;

        // a group that fades in shows its words; one that comes fully into view, its own image (a place)
        public float alpha
        {
            get { return _alpha; }
            set
            {
                bool appears = _alpha <= 0 && value > 0;
                UI.Image image = _alpha < 1 && value >= 1 && go != null ? go.GetComponents<UI.Image>().FirstOrDefault() : null;
                _alpha = value;
                if (image != null && image.enabled && go.activeInHierarchy)
                    Engine.Show("[image] " + go.name);
                if (appears && go != null)
                    foreach (UI.Text t in GetComponentsInChildren<UI.Text>())
                        if (t.text.Length > 0 && t.Shown)
                            t.Print();
            }
        }

        public bool blocksRaycasts { get; set; } = true;
        public bool interactable { get; set; } = true;
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float length { get; internal set; }

        public bool IsName(string name)
        {
            return state == name;
        }
    }

    // plays named states: each lasts a second, as no animation clip exists here
    public class Animator : Behaviour
    {
        readonly Dictionary<int, string> states = new Dictionary<int, string>();

        public void Play(string stateName)
        {
            Play(stateName, 0, 0);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            states[layer] = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // IsName matches only the exact state name given to Play, and a layer never played
            // reads as the empty name.
            return new AnimatorStateInfo { state = states.TryGetValue(layerIndex, out string s) ? s : "", length = 1 };
        }
    }

    public class Renderer : Component
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        Sprite _sprite;

        // a new picture in the world shows up, named as its asset
        public Sprite sprite
        {
            get { return _sprite; }
            set
            {
                if (value != null && value != _sprite && gameObject.activeInHierarchy)
                    Engine.Show("[sprite] " + gameObject.name + ": " + value.name);
                _sprite = value;
            }
        }
    }
}

// Stand-in for UnityEngine.SceneManagement and for the scenes themselves. No scene is written: the
// host's build list (build index -> root objects and their components) builds each one, and the
// scene answers for the rest as Unity's would: a path the scene would hold is a blank object, a blank
// object holds the engine component asked of it, and the inspector gives every serialized field a
// blank placeholder asset, the scene's object of that type, or a blank one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static int activeIndex = -1;
        static int pendingIndex = -1;
        static AsyncOperation pendingOp;

        // build index -> what builds that scene: Unity's build settings, filled by the host
        public static readonly Dictionary<int, Action> BuildList = new Dictionary<int, Action>();

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = activeIndex };
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            pendingIndex = sceneBuildIndex;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            pendingOp = new AsyncOperation { index = sceneBuildIndex, startFrame = Engine.Frame };
            return pendingOp;
        }

        internal static void Reset()
        {
            activeIndex = pendingIndex = -1;
            pendingOp = null;
        }

        internal static void EndOfFrame()
        {
            if (pendingOp != null && Engine.Frame > pendingOp.startFrame)
            {
                pendingOp.progress = 0.9f;
                if (pendingOp.allowSceneActivation)
                {
                    AsyncOperation op = pendingOp;
                    pendingOp = null;
                    Load(op.index);
                    op.progress = 1;
                    op.isDone = true;
                }
            }
            if (pendingIndex >= 0)
            {
                int index = pendingIndex;
                pendingIndex = -1;
                Load(index);
            }
        }

        // drops the scene's objects (not DontDestroyOnLoad ones) and builds the new scene
        public static void Load(int index)
        {
            if (!BuildList.TryGetValue(index, out Action build))
                throw new ArgumentException("Scene with build index " + index + " is not in the build settings");
            foreach (GameObject go in Engine.Roots())
                if (!go.kept)
                    Object.Destroy(go);
            activeIndex = index;
            Engine.Show("== scene " + index + " loaded ==");
            Engine.BuildingScene = true;
            try
            {
                build();
            }
            finally
            {
                Engine.BuildingScene = false;
            }
            Engine.SceneBuilt();
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SceneManagement;

    public class AsyncOperation : YieldInstruction
    {
        internal int index, startFrame;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.StandIn
{
    using UnityEngine.SceneManagement;

    public static class SceneStandIn
    {
        // array lengths the inspector gives, per component type and field, set by the host's build list
        static readonly Dictionary<(Type, string), int> lengths = new Dictionary<(Type, string), int>();
        public const int DefaultLength = 4;

        public static void Length<T>(string field, int length)
        {
            lengths[(typeof(T), field)] = length;
        }

        // fields the scene leaves empty (None in the inspector), set by the host's build list
        static readonly HashSet<(Type, string)> empty = new HashSet<(Type, string)>();

        public static void Empty<T>(string field)
        {
            empty.Add((typeof(T), field));
        }

        // a root object of the scene being built, with its components
        public static GameObject Root(string name, params Type[] components)
        {
            var go = new GameObject(name);
            foreach (Type t in components)
                go.AddComponent(t);
            return go;
        }

        public static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            GameObject go = Root(name, components);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        internal static bool Answers(Type type)
        {
            return type.Namespace != null && type.Namespace.StartsWith("UnityEngine") && !type.IsAbstract
                && typeof(Component).IsAssignableFrom(type) && type != typeof(Transform) && type != typeof(RectTransform);
        }

        internal static GameObject BlankAt(string path)
        {
            if (SceneManager.activeIndex < 0)
                return null;
            string[] parts = path.Trim('/').Split('/');
            GameObject root = Engine.Roots().FirstOrDefault(r => r.name == parts[0] && r.sceneObject && r.activeInHierarchy);
            if (root == null)
            {
                root = new GameObject(parts[0]);
                root.sceneObject = true;
            }
            return parts.Length == 1 ? root : root.transform.FindChild(string.Join("/", parts.Skip(1)), true).gameObject;
        }

        internal static Transform BlankChild(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.sceneObject = true;
            go.transform.SetParent(parent, false);
            return go.transform;
        }

        // the object of that name below the owner, as the build list laid it out, or a blank one in a
        // blank parent of its own (a field's array shares one), as UI objects sit in their panels; those
        // panels stand beside the owner, under a root of their own
        static Transform Named(Transform owner, string holder, string name)
        {
            Transform found = owner.Walk(true).Skip(1).FirstOrDefault(t => t.name == name);
            if (found != null)
                return found;
            string rootName = owner.name + " (fields)";
            Transform fields = owner.gameObject.fieldsRoot;
            if (fields == null)
            {
                fields = new GameObject(rootName) { sceneObject = true }.transform;
                owner.gameObject.fieldsRoot = fields;
            }
            Transform parent = fields.children.FirstOrDefault(t => t.name == holder) ?? BlankChild(fields, holder);
            return BlankChild(parent, name);
        }

        // the inspector's values for a component of the scene
        internal static void Fill(Component c)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                if (t.Namespace != null && t.Namespace.StartsWith("UnityEngine"))
                    break;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || empty.Contains((t, f.Name)))
                        continue;
                    object value = f.GetValue(c);
                    object filled = Value(f.FieldType, value, c, f.Name, f.Name + " (parent)", 0);
                    if (!ReferenceEquals(filled, value))
                        f.SetValue(c, filled);
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(HideInInspector), false))
                return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static object Value(Type type, object current, Component owner, string name, string holder, int depth)
        {
            if (type == typeof(string))
                return current ?? "";
            if (type.IsArray)
            {
                Type e = type.GetElementType();
                var array = (Array)current;
                if (array == null)
                {
                    int n = lengths.TryGetValue((owner.GetType(), name), out int l) ? l : DefaultLength;
                    array = Array.CreateInstance(e, n);
                }
                for (int i = 0; i < array.Length; i++)
                    array.SetValue(Value(e, array.GetValue(i), owner, name + i, name, depth + 1), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)(current ?? Activator.CreateInstance(type));
                Type e = type.GetGenericArguments()[0];
                if (current == null && lengths.TryGetValue((owner.GetType(), name), out int n))
                    for (int i = 0; i < n; i++)
                        list.Add(null);
                for (int i = 0; i < list.Count; i++)
                    list[i] = Value(e, list[i], owner, name + i, name, depth + 1);
                return list;
            }
            // a serializable struct: its fields filled in place, as for a class
            if (type.IsValueType && !type.IsPrimitive && type.IsDefined(typeof(SerializableAttribute), false) && depth < 3)
                return Fields(current, owner, name, depth);
            if (!(current == null || (current is Object o && !o)))
                return current;
            if (type == typeof(GameObject))
                return Named(owner.transform, holder, name).gameObject;
            if (typeof(Component).IsAssignableFrom(type))
                return SceneObject(type, owner, holder, name);
            if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
                return Blank(type, name);
            if (type == typeof(AnimationCurve))
                return new AnimationCurve();
            if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && depth < 3 && type.GetConstructor(Type.EmptyTypes) != null)
                return Fields(Activator.CreateInstance(type), owner, name, depth);
            return current;
        }

        // a serializable class or struct: each of its serialized fields filled
        static object Fields(object plain, Component owner, string name, int depth)
        {
            foreach (FieldInfo f in plain.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (Serialized(f))
                    f.SetValue(plain, Value(f.FieldType, f.GetValue(plain), owner, name + "." + f.Name, name + "." + f.Name + " (parent)", depth + 1));
            return plain;
        }

        // a game script or a third-party effect: the scene's one; an engine component: one of its own
        static Component SceneObject(Type type, Component owner, string holder, string name)
        {
            if (type.IsAbstract)
                return null;
            bool engine = type.Namespace != null && type.Namespace.StartsWith("UnityEngine");
            if (!engine)
            {
                var found = (Component)Object.FindObjectOfType(type);
                // the game's own scripts are where the build list puts them, or not in this scene
                if (found != null || type.Assembly != typeof(MonoBehaviour).Assembly)
                    return found;
            }
            GameObject go = Named(owner.transform, holder, name).gameObject;
            return type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type);
        }

        // a blank placeholder asset
        public static Object Blank(Type type, string name)
        {
            if (type == typeof(Texture))
                type = typeof(Texture2D);
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        // Instantiate: references inside the copied hierarchy point at the copies, and the copy's serialized
        // lists, arrays and serializable objects are its own, as Unity copies them
        internal static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Object).IsAssignableFrom(f.FieldType) && f.Name != "go" && f.GetValue(c) is Object o && map.TryGetValue(o, out Object copy))
                        f.SetValue(c, copy);
                    else if (Serialized(f) && !typeof(Object).IsAssignableFrom(f.FieldType))
                        f.SetValue(c, Copied(f.GetValue(c), map, 0));
        }

        static object Copied(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value == null || depth > 10)
                return value;
            Type type = value.GetType();
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Copied(copy.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    copy.Add(Copied(item, map, depth + 1));
                return copy;
            }
            if (type.Assembly == typeof(object).Assembly || !type.IsDefined(typeof(SerializableAttribute), false))
                return value;
            object plain = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (Serialized(f))
                    f.SetValue(plain, Copied(f.GetValue(plain), map, depth + 1));
            return plain;
        }
    }
}

// Stand-in for UnityEngine's object model: Object (fake null, Destroy, Instantiate, Find*), GameObject,
// Component, Behaviour, MonoBehaviour (coroutines, Invoke family) and the Transform hierarchy.
// Objects of a loaded scene answer for what the scene would hold (see SceneStandIn.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum HideFlags { DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        internal bool destroyed;
        string _name = "";

        public virtual string name
        {
            get { return _name; }
            set { _name = value ?? ""; }
        }

        public HideFlags hideFlags { get; set; }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
                return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        /// <summary>
        /// Destruction here takes effect at once, so the object reads as null and OnDisable and
        /// OnDestroy run before Destroy returns; Unity defers the destruction until after the
        /// current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
                return;
            if (obj is GameObject go)
                go.DestroyTree();
            else if (obj is Component c)
                c.DestroyComponent();
            else
                obj.destroyed = true;
        }

        public static void Destroy(Object obj, float t)
        {
            Engine.Later(t, () => Destroy(obj));
        }

        public static void DestroyImmediate(Object obj)
        {
            Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null)
                go.transform.root.gameObject.MarkKept();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.LiveComponents(type).FirstOrDefault();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.LiveComponents(type).ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go)
                return (T)(Object)go.Clone();
            if (original is Component c)
            {
                GameObject copy = c.gameObject.Clone();
                int index = c.gameObject.components.IndexOf(c);
                return (T)(Object)copy.components[index];
            }
            T asset = (T)original.MemberwiseClone();
            asset.destroyed = false;
            return asset;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        // true for objects of a loaded scene: they answer for the children and the engine
        // components that the scene would hold; objects the code creates itself don't.
        internal bool sceneObject;
        internal bool kept;
        internal Transform fieldsRoot;

        /// <summary>
        /// Every new object here gets a RectTransform as its first component, whereas Unity gives
        /// an ordinary GameObject a plain Transform.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            sceneObject = Engine.BuildingScene;
            AddComponent(typeof(RectTransform));
            Engine.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf)
                return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
                Engine.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null)
                    AddComponent(r.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        /// <summary>
        /// For a scene object, asking for a type that SceneStandIn answers for adds that component,
        /// so a lookup can create one; Unity's GetComponent never adds a component and gives null
        /// when none matches.
        /// </summary>
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c))
                    return c;
            if (sceneObject && !destroyed && SceneStandIn.Answers(type))
            {
                Component c = AddComponent(type);
                return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return transform.Walk(false).SelectMany(t => t.gameObject.GetComponents<T>()).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return transform.Walk(false).SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
        }

        /// <summary>
        /// Ancestors are searched whether they are active or not; Unity's GetComponentInParent
        /// without includeInactive returns components only from active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponents<T>().FirstOrDefault();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in Engine.Roots().Concat(Engine.All()))
            {
                if (root.name != parts[0] || !root.activeInHierarchy)
                    continue;
                Transform found = parts.Length == 1 ? root.transform : root.transform.FindChild(string.Join("/", parts.Skip(1)), false);
                if (found != null && found.gameObject.activeInHierarchy)
                    return found.gameObject;
            }
            // When no live object matches, the result comes from SceneStandIn.BlankAt instead of
            // Unity's plain null.
            return SceneStandIn.BlankAt(name);
        }

        internal void MarkKept()
        {
            foreach (Transform t in transform.Walk(true))
                t.gameObject.kept = true;
        }

        internal void DestroyTree()
        {
            foreach (Transform t in transform.Walk(true).Reverse().ToList())
            {
                foreach (Component c in t.gameObject.components.Skip(1).ToList())
                    c.DestroyComponent();
                t.destroyed = true;
                t.gameObject.destroyed = true;
            }
            if (transform.parent != null)
                transform.parent.children.Remove(transform);
            Engine.Unregister(this);
        }

        internal GameObject Clone()
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneInto(null, map);
            foreach (Object o in map.Values.ToList())
                if (o is Component c && !(c is Transform))
                    SceneStandIn.Remap(c, map);
            foreach (Object o in map.Values.ToList())
                if (o is Component c && !(c is Transform))
                    Engine.Added(c);
            return copy;
        }

        GameObject CloneInto(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(parent == null ? name + "(Clone)" : name);
            map[this] = copy;
            copy.sceneObject = sceneObject || Engine.BuildingScene;
            copy.activeSelf = activeSelf;
            Transform t = copy.transform;
            t.localPosition = transform.localPosition;
            t.localRotation = transform.localRotation;
            t.localScale = transform.localScale;
            map[transform] = t;
            if (parent != null)
                t.SetParent(parent, false);
            foreach (Component c in components.Skip(1))
            {
                Component cc = c.ShallowCopy();
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform.children.ToList())
                child.gameObject.CloneInto(t, map);
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
            internal set { go = value; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public override string name
        {
            get { return go != null ? go.name : base.name; }
            set { if (go != null) go.name = value; else base.name = value; }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return go.GetComponentsInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return go.GetComponentInParent<T>();
        }

        internal Component ShallowCopy()
        {
            var c = (Component)MemberwiseClone();
            c.destroyed = false;
            c.CopyReset();
            return c;
        }

        internal virtual void CopyReset()
        {
        }

        internal virtual void DestroyComponent()
        {
            if (destroyed)
                return;
            if (this is Transform && !go.destroyed)
            {
                Destroy(go);
                return;
            }
            Engine.Removing(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                Engine.EnabledChanged(this, value);
                Switched(value);
            }
        }

        // the code turned this behaviour on or off
        internal virtual void Switched(bool on)
        {
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && go != null && go.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines = new List<Coroutine>();
        internal bool awoken, started;

        internal override void CopyReset()
        {
            coroutines = new List<Coroutine>();
            awoken = started = false;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, value == null ? 0 : 1);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToList())
                if (c.root == routine)
                    c.Stop();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.ToList())
                if (c.methodName == methodName)
                    c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
                c.Stop();
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Invoke(this, methodName, time, -1);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.Invoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.CancelInvoke(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Engine.IsInvoking(this, methodName);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal override void CopyReset()
        {
            children = new List<Transform>();
            _parent = null;
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool wasActive = go.activeInHierarchy;
            if (_parent != null)
                _parent.children.Remove(this);
            _parent = p;
            if (p != null)
                p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            if (wasActive != go.activeInHierarchy)
                Engine.ActiveChanged(go, !wasActive);
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 s = localScale;
            return position + rotation * new Vector3(point.x * s.x, point.y * s.y, point.z * s.z);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = Quaternion.Inverse(rotation) * (point - position);
            Vector3 s = localScale;
            return new Vector3(s.x == 0 ? 0 : p.x / s.x, s.y == 0 ? 0 : p.y / s.y, s.z == 0 ? 0 : p.z / s.z);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            return _parent == null ? 0 : _parent.children.IndexOf(this);
        }

        /// <summary>
        /// Under a scene object, a missing name gets a blank child from SceneStandIn instead of
        /// null, which Unity returns when no child matches.
        /// </summary>
        public Transform Find(string n)
        {
            return FindChild(n, true);
        }

        internal Transform FindChild(string path, bool answerForScene)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.children.FirstOrDefault(c => c.name == part);
                if (next == null)
                {
                    if (!answerForScene || !t.go.sceneObject)
                        return null;
                    next = SceneStandIn.BlankChild(t, part);
                }
                t = next;
            }
            return t;
        }

        internal IEnumerable<Transform> Walk(bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
                yield break;
            yield return this;
            foreach (Transform c in children.ToList())
                foreach (Transform d in c.Walk(includeInactive))
                    yield return d;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Here the anchored position is simply the x and y of localPosition; in Unity it is the
        /// pivot's offset from the anchors' reference point.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
    }
}

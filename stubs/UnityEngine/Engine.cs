// Stand-in for the Unity player loop: simulated frames of a fixed step (never the wall clock), the
// MonoBehaviour messages sent by name, coroutines with their yield instructions, the Invoke family,
// Time, Debug and the console "screen" that shows what a player would see or hear change.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        /// <summary>
        /// Every frame advances by this fixed step, so Time.deltaTime is always Step times
        /// timeScale and simulated time never follows the wall clock, unlike Unity, where the step
        /// is the measured length of each frame.
        /// </summary>
        public const float Step = 1f / 30f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<Scheduled> invokes = new List<Scheduled>();
        static readonly List<Component> pendingAwake = new List<Component>();
        internal static bool BuildingScene;
        public static int Frame { get; private set; }
        public static bool QuitRequested { get; internal set; }
        public static Action<string> Output = Console.WriteLine;

        class Scheduled
        {
            public MonoBehaviour owner;
            public string method;
            public Action action;
            public float due, repeat;
        }

        // what the player sees or hears change
        public static void Show(string line)
        {
            Output?.Invoke(Time.unscaledTime.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture).PadLeft(7) + "  " + line);
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
                go.DestroyTree();
            objects.Clear();
            behaviours.Clear();
            running.Clear();
            invokes.Clear();
            pendingAwake.Clear();
            Frame = 0;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            SceneManager.Reset();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            objects.Remove(go);
        }

        internal static IEnumerable<GameObject> Roots()
        {
            return objects.Where(o => !o.destroyed && o.transform.parent == null).ToList();
        }

        internal static IEnumerable<GameObject> All()
        {
            return objects.Where(o => !o.destroyed).ToList();
        }

        internal static IEnumerable<Object> LiveComponents(Type type)
        {
            if (type == typeof(GameObject))
                return objects.Where(o => !o.destroyed && o.activeInHierarchy).Cast<Object>().ToList();
            return objects.Where(o => !o.destroyed && o.activeInHierarchy)
                .SelectMany(o => o.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).Cast<Object>().ToList();
        }

        internal static void Added(Component c)
        {
            if (BuildingScene)
            {
                pendingAwake.Add(c);
                return;
            }
            if (c.gameObject.sceneObject)
                SceneStandIn.Fill(c);
            Wake(c);
        }

        // the scene is built: the inspector's values go in, then Awake and OnEnable as Unity sends them
        internal static void SceneBuilt()
        {
            List<Component> list = pendingAwake.ToList();
            pendingAwake.Clear();
            foreach (Component c in list)
                SceneStandIn.Fill(c);
            foreach (Component c in list)
                Wake(c);
        }

        static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed)
                return;
            if (!behaviours.Contains(mb))
                behaviours.Add(mb);
            if (!mb.gameObject.activeInHierarchy)
                return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Send(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed)
                Messages.Send(mb, "OnEnable");
        }

        internal static void Removing(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy)
                    Messages.Send(mb, "OnDisable");
                foreach (Coroutine co in mb.coroutines.ToList())
                    co.Stop();
                CancelInvoke(mb, null);
                if (mb.awoken)
                    Messages.Send(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (b is MonoBehaviour mb && !BuildingScene && mb.gameObject != null && mb.gameObject.activeInHierarchy && mb.awoken)
                Messages.Send(mb, value ? "OnEnable" : "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (BuildingScene)
                return;
            foreach (Transform t in go.transform.Walk(true).ToList())
            {
                if (!t.gameObject.activeSelf && t.gameObject != go)
                    continue;
                foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (nowActive)
                    {
                        if (!mb.awoken || !behaviours.Contains(mb))
                            Wake(mb);
                        else if (mb.enabled)
                            Messages.Send(mb, "OnEnable");
                    }
                    else
                    {
                        foreach (Coroutine co in mb.coroutines.ToList())
                            co.Stop();
                        if (mb.enabled && mb.awoken)
                            Messages.Send(mb, "OnDisable");
                    }
                }
            }
        }

        static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy && mb.awoken;
        }

        // the application gains or loses the focus: every live behaviour hears of it, the pause message
        // after the focus one when losing it and before it when getting it back
        public static void SetFocus(bool focus)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (Live(mb))
                {
                    if (focus)
                        Messages.Send(mb, "OnApplicationPause", false);
                    Messages.Send(mb, "OnApplicationFocus", focus);
                    if (!focus)
                        Messages.Send(mb, "OnApplicationPause", true);
                }
        }

        // one frame of the player loop
        public static void Tick()
        {
            // Only Start, Update, LateUpdate, coroutines and the Invoke family run in this loop;
            // Unity's player loop also sends FixedUpdate and its physics and rendering messages,
            // which this stub never calls.
            Frame++;
            Time.Advance(Step);
            Input.NextFrame();
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (!Live(mb) || mb.started)
                    continue;
                mb.started = true;
                object r = Messages.Send(mb, "Start");
                if (r is IEnumerator e)
                    StartCoroutine(mb, e, "Start");
            }
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (Live(mb) && mb.started)
                    Messages.Send(mb, "Update");
            RunCoroutines(false);
            RunInvokes();
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (Live(mb) && mb.started)
                    Messages.Send(mb, "LateUpdate");
            RunCoroutines(true);
            SceneManager.EndOfFrame();
        }

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Step));
            for (int i = 0; i < frames && !QuitRequested; i++)
                Tick();
        }

        public static void RunUntil(Func<bool> done, float maxSeconds)
        {
            int frames = (int)(maxSeconds / Step);
            for (int i = 0; i < frames && !done() && !QuitRequested; i++)
                Tick();
        }

        // coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            running.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.Finish();
                    return;
                }
                if (co.done)
                    return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                        co.Finish();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = y;
                co.waitFrame = Frame;
                if (y is WaitForSeconds w)
                    co.waitUntilTime = Time.time + w.seconds;
                if (y is Coroutine other && other.done)
                    continue;
                if (y is AsyncOperation op && op.isDone)
                    continue;
                if (y is CustomYieldInstruction cy && !cy.keepWaiting)
                    continue;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object y = co.wait;
            if (y is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame)
                return false;
            if (y == null)
                return co.waitFrame < Frame;
            if (y is WaitForSeconds)
                return Time.time >= co.waitUntilTime;
            if (y is Coroutine other)
                return other.done;
            if (y is AsyncOperation op)
                return op.isDone;
            if (y is CustomYieldInstruction cy)
                return !cy.keepWaiting;
            return co.waitFrame < Frame;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in running.ToList())
            {
                if (co.done || !Ready(co, endOfFrame))
                    continue;
                Advance(co);
            }
            running.RemoveAll(c => c.done);
        }

        internal static void Finished(Coroutine co)
        {
            co.owner.coroutines.Remove(co);
        }

        // Invoke family, by method name, private methods included
        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new Scheduled { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        }

        internal static void Later(float time, Action action)
        {
            invokes.Add(new Scheduled { action = action, due = Time.time + time, repeat = -1 });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(s => s.owner == (object)owner && (method == null || s.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(s => s.owner == (object)owner && s.method == method);
        }

        static void RunInvokes()
        {
            foreach (Scheduled s in invokes.OrderBy(s => s.due).ToList())
            {
                if (s.due > Time.time || !invokes.Contains(s))
                    continue;
                if (s.action != null)
                {
                    invokes.Remove(s);
                    s.action();
                    continue;
                }
                if (s.owner.destroyed)
                {
                    invokes.Remove(s);
                    continue;
                }
                if (s.repeat > 0)
                    s.due += s.repeat;
                else
                    invokes.Remove(s);
                if (s.owner.gameObject.activeInHierarchy || s.repeat <= 0)
                    Messages.Send(s.owner, s.method);
            }
        }
    }

    // calls methods by name, as Unity sends its messages
    public static class Messages
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        public static MethodInfo Find(Type type, string name, int args)
        {
            if (cache.TryGetValue((type, name, args), out MethodInfo m))
                return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(All | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            cache[(type, name, args)] = m;
            return m;
        }

        public static object Send(object target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null)
                return null;
            try
            {
                return m.Invoke(target, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.StandIn;

    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// In this stub this is the simulated unscaled time, so it grows by exactly one Step per
        /// Tick; in Unity it is real time measured since startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            unscaledTime += step;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = unscaledTime = deltaTime = unscaledDeltaTime = 0;
            timeScale = 1;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal float waitUntilTime;
        internal bool done;

        internal void Finish()
        {
            done = true;
            Engine.Finished(this);
        }

        internal void Stop()
        {
            if (!done)
                Finish();
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until;

        public WaitForSecondsRealtime(float time)
        {
            until = Time.realtimeSinceStartup + time;
        }

        /// <summary>
        /// This ends by simulated unscaled time, since realtimeSinceStartup is simulated here,
        /// while Unity's version waits on real elapsed time; the 0.0001 slack lets a wait of whole
        /// steps end on the frame that reaches it despite float rounding.
        /// </summary>
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until - 0.0001f; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting { get { return predicate(); } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Show("[log] " + message);
        }

        public static void LogError(object message)
        {
            Engine.Show("[error] " + message);
        }

        public static void LogException(Exception e)
        {
            Engine.Show("[exception] " + e);
            Errors++;
        }

        public static int Errors { get; set; }

        /// <summary>
        /// This draws nothing in this stub; Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }
}

// Stand-in for the iTween asset (Hashtable API): each call adds an iTween component to its target that
// tweens position, scale, rotation, UI alpha, audio or a plain value over simulated frames with linear
// easing, sends "onupdate"/"oncomplete" by name as Unity's SendMessage does, and removes itself at the end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    enum Kind { Move, Scale, Rotate, Fade, Audio, ShakeScale, Value }

    const float Epsilon = 1e-5f;
    static readonly List<iTween> tweens = new List<iTween>();

    Kind kind;
    bool reverse;
    Hashtable args;
    string tweenName;
    float time, delayLeft, elapsed;
    bool ignoreTimeScale, isLocal, begun;

    // what a tween goes from and to
    Vector3 vectorFrom, vectorTo;
    object valueFrom, valueTo;
    readonly List<KeyValuePair<Graphic, float>> graphics = new List<KeyValuePair<Graphic, float>>();
    readonly List<KeyValuePair<CanvasGroup, float>> groups = new List<KeyValuePair<CanvasGroup, float>>();
    float alphaTo;
    AudioSource source;
    float volumeFrom, volumeTo, pitchFrom, pitchTo;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        if (args == null)
            return table;
        if (args.Length % 2 != 0)
            Debug.LogError("iTween.Hash needs an even number of arguments (name, value pairs), not " + args.Length);
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move, false);
    }

    public static void MoveFrom(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move, true);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale, false);
    }

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale, true);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Rotate, false);
    }

    public static void RotateFrom(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Rotate, true);
    }

    public static void FadeTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Fade, false);
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Value, false);
    }

    public static void AudioTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Audio, false);
    }

    public static void ShakeScale(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.ShakeScale, false);
    }

    public static void Stop(GameObject target)
    {
        if (target == null)
            return;
        foreach (iTween tween in target.GetComponents<iTween>())
            tween.Dispose();
    }

    public static void StopByName(string name)
    {
        tweens.RemoveAll(t => t == null);
        foreach (iTween tween in tweens.Where(t => t.tweenName == name).ToList())
            tween.Dispose();
    }

    static void Launch(GameObject target, Hashtable given, Kind kind, bool reverse)
    {
        if (target == null)
            throw new NullReferenceException("iTween: the target GameObject is null or destroyed");
        // iTween reads its keys whatever their case ("audioSource")
        var args = new Hashtable();
        if (given != null)
            foreach (DictionaryEntry e in given)
                args[e.Key.ToString().ToLowerInvariant()] = e.Value;

        // a new tween of a kind stops the one of that kind running on the target; the same tween asked
        // again (a script calling every frame) lets the running one go on
        if (kind != Kind.Value)
        {
            foreach (iTween other in target.GetComponents<iTween>())
            {
                if (other.kind != kind)
                    continue;
                if (other.reverse == reverse && SameArgs(other.args, args))
                    return;
                other.Dispose();
            }
        }

        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.reverse = reverse;
        tween.args = args;
        tween.tweenName = args["name"] as string;
        tween.time = args.ContainsKey("time") ? Mathf.Max(0, ToFloat(args["time"])) : 1f;
        tween.delayLeft = args.ContainsKey("delay") ? ToFloat(args["delay"]) : 0f;
        tween.ignoreTimeScale = args.ContainsKey("ignoretimescale") && Convert.ToBoolean(args["ignoretimescale"], CultureInfo.InvariantCulture);
        tween.isLocal = args.ContainsKey("islocal") && Convert.ToBoolean(args["islocal"], CultureInfo.InvariantCulture);
        tweens.RemoveAll(t => t == null);
        tweens.Add(tween);
        if (tween.delayLeft <= Epsilon)
            tween.Begin();
    }

    static bool SameArgs(Hashtable a, Hashtable b)
    {
        if (a.Count != b.Count)
            return false;
        foreach (DictionaryEntry e in a)
            if (!b.ContainsKey(e.Key) || !Equals(e.Value, b[e.Key]))
                return false;
        return true;
    }

    void Update()
    {
        if (args == null)
            return;
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!begun)
        {
            delayLeft -= dt;
            if (delayLeft > Epsilon)
                return;
            Begin();
            if (this == null)
                return;
            // the part of this frame after the delay
            dt = Mathf.Max(0, -delayLeft);
        }
        elapsed += dt;
        // The tween runs linearly: the "easetype" key is never read, whereas iTween applies an
        // easing curve and uses easeOutExpo when none is given.
        float t = time <= 0 ? 1 : elapsed / time;
        // A tween always ends after one run here: the "looptype" key is ignored, whereas iTween
        // can repeat a tween with loop or pingPong.
        if (t >= 1 - Epsilon)
        {
            Complete();
            return;
        }
        Apply(t);
        OnUpdate(t);
    }

    // where the tween goes from and to, taken from the target as it is when the tween starts
    void Begin()
    {
        begun = true;
        Transform tr = transform;
        switch (kind)
        {
            case Kind.Move:
            {
                Vector3 now = isLocal ? tr.localPosition : tr.position;
                Vector3 given = now;
                if (args["position"] is Transform at)
                    given = isLocal ? (tr.parent == null ? at.position : tr.parent.InverseTransformPoint(at.position)) : at.position;
                else if (args["position"] is Vector3 position)
                    given = position;
                else
                    given = Axes(now);
                Between(now, given);
                break;
            }
            case Kind.Scale:
            {
                Vector3 now = tr.localScale;
                Vector3 given = args["scale"] is Transform at ? at.localScale : args["scale"] is Vector3 scale ? scale : Axes(now);
                Between(now, given);
                break;
            }
            case Kind.Rotate:
            {
                Vector3 now = isLocal ? tr.localEulerAngles : tr.eulerAngles;
                Vector3 given = args["rotation"] is Transform at ? (isLocal ? at.localEulerAngles : at.eulerAngles)
                    : args["rotation"] is Vector3 rotation ? rotation : Axes(now);
                Between(now, given);
                // the short way round on each axis
                vectorTo = vectorFrom + new Vector3(Turn(vectorFrom.x, vectorTo.x), Turn(vectorFrom.y, vectorTo.y), Turn(vectorFrom.z, vectorTo.z));
                break;
            }
            case Kind.ShakeScale:
            {
                vectorFrom = tr.localScale;
                vectorTo = args["amount"] is Vector3 amount ? amount : Axes(Vector3.zero);
                break;
            }
            // This stub fades the alpha of uGUI Graphics and CanvasGroups. iTween's FadeTo fades
            // the colours of renderer materials, GUITexture, GUIText and lights instead, and those
            // are left unchanged here.
            case Kind.Fade:
            {
                object alpha = args.ContainsKey("alpha") ? args["alpha"] : args["amount"];
                bool children = !args.ContainsKey("includechildren") || Convert.ToBoolean(args["includechildren"], CultureInfo.InvariantCulture);
                graphics.Clear();
                groups.Clear();
                foreach (Transform t in Tree(tr, children))
                {
                    foreach (Graphic g in t.gameObject.GetComponents<Graphic>())
                        graphics.Add(new KeyValuePair<Graphic, float>(g, g.color.a));
                    foreach (CanvasGroup c in t.gameObject.GetComponents<CanvasGroup>())
                        groups.Add(new KeyValuePair<CanvasGroup, float>(c, c.alpha));
                }
                if (alpha == null)
                {
                    Debug.LogError("iTween.FadeTo on " + gameObject.name + " needs an \"alpha\" or \"amount\"");
                    Dispose();
                    return;
                }
                alphaTo = ToFloat(alpha);
                break;
            }
            case Kind.Audio:
            {
                source = args["audiosource"] as AudioSource;
                if (source == null)
                    source = GetComponent<AudioSource>();
                if (source == null)
                {
                    Debug.LogError("iTween.AudioTo: " + gameObject.name + " has no AudioSource and none was given");
                    Dispose();
                    return;
                }
                volumeFrom = source.volume;
                pitchFrom = source.pitch;
                volumeTo = args.ContainsKey("volume") ? ToFloat(args["volume"]) : volumeFrom;
                pitchTo = args.ContainsKey("pitch") ? ToFloat(args["pitch"]) : pitchFrom;
                break;
            }
            case Kind.Value:
            {
                valueFrom = ValueOf(args["from"]);
                valueTo = ValueOf(args["to"]);
                if (valueFrom != null && valueTo != null && valueFrom.GetType() != valueTo.GetType())
                    valueTo = valueFrom is Vector2 && valueTo is Vector3 v3 ? (Vector2)v3
                        : valueFrom is Vector3 && valueTo is Vector2 v2 ? (object)(Vector3)v2 : null;
                if (valueFrom == null || valueTo == null)
                {
                    Debug.LogError("iTween.ValueTo on " + gameObject.name + " needs \"from\" and \"to\" of the same type (float, Vector2, Vector3, Color or Rect)");
                    Dispose();
                    return;
                }
                break;
            }
        }
        // a From tween puts the target where it starts at once
        if (reverse)
            Apply(0);
    }

    // a To tween goes from now to what is given; a From tween the other way
    void Between(Vector3 now, Vector3 given)
    {
        vectorFrom = reverse ? given : now;
        vectorTo = reverse ? now : given;
    }

    // "x", "y", "z" replace those axes of a vector
    Vector3 Axes(Vector3 v)
    {
        if (args.ContainsKey("x"))
            v.x = ToFloat(args["x"]);
        if (args.ContainsKey("y"))
            v.y = ToFloat(args["y"]);
        if (args.ContainsKey("z"))
            v.z = ToFloat(args["z"]);
        return v;
    }

    static float Turn(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f)
            d -= 360f;
        else if (d < -180f)
            d += 360f;
        return d;
    }

    static IEnumerable<Transform> Tree(Transform root, bool children)
    {
        yield return root;
        if (!children)
            yield break;
        foreach (Transform child in root)
            foreach (Transform t in Tree(child, true))
                yield return t;
    }

    void Apply(float t)
    {
        // the end is exact, not a lerp's rounding of it
        bool end = t >= 1;
        switch (kind)
        {
            case Kind.Move:
                if (isLocal)
                    transform.localPosition = end ? vectorTo : Vector3.Lerp(vectorFrom, vectorTo, t);
                else
                    transform.position = end ? vectorTo : Vector3.Lerp(vectorFrom, vectorTo, t);
                break;
            case Kind.Scale:
                transform.localScale = end ? vectorTo : Vector3.Lerp(vectorFrom, vectorTo, t);
                break;
            case Kind.Rotate:
                if (isLocal)
                    transform.localEulerAngles = end ? vectorTo : Vector3.Lerp(vectorFrom, vectorTo, t);
                else
                    transform.eulerAngles = end ? vectorTo : Vector3.Lerp(vectorFrom, vectorTo, t);
                break;
            case Kind.ShakeScale:
                // random offsets within the amount, dying down, back at the start in the end
                float left = 1 - t;
                transform.localScale = end ? vectorFrom : vectorFrom + new Vector3(
                    UnityEngine.Random.Range(-vectorTo.x, vectorTo.x) * left,
                    UnityEngine.Random.Range(-vectorTo.y, vectorTo.y) * left,
                    UnityEngine.Random.Range(-vectorTo.z, vectorTo.z) * left);
                break;
            case Kind.Fade:
                foreach (KeyValuePair<Graphic, float> g in graphics)
                {
                    if (g.Key == null)
                        continue;
                    Color c = g.Key.color;
                    c.a = end ? alphaTo : Mathf.Lerp(g.Value, alphaTo, t);
                    g.Key.color = c;
                }
                foreach (KeyValuePair<CanvasGroup, float> c in groups)
                    if (c.Key != null)
                        c.Key.alpha = end ? alphaTo : Mathf.Lerp(c.Value, alphaTo, t);
                break;
            case Kind.Audio:
                if (source == null)
                    break;
                source.volume = end ? volumeTo : Mathf.Lerp(volumeFrom, volumeTo, t);
                source.pitch = end ? pitchTo : Mathf.Lerp(pitchFrom, pitchTo, t);
                break;
        }
    }

    void OnUpdate(float t)
    {
        if (!args.ContainsKey("onupdate"))
            return;
        if (kind == Kind.Value)
            Call("onupdate", true, Lerp(valueFrom, valueTo, t));
        else
            Call("onupdate", args.ContainsKey("onupdateparams"), args["onupdateparams"]);
    }

    // the exact end, the last onupdate, gone, then oncomplete
    void Complete()
    {
        Apply(1);
        OnUpdate(1);
        Dispose();
        Call("oncomplete", args.ContainsKey("oncompleteparams"), args["oncompleteparams"]);
    }

    void Dispose()
    {
        tweens.Remove(this);
        Destroy(this);
    }

    void OnDestroy()
    {
        tweens.Remove(this);
    }

    // "onupdate" / "oncomplete": a method name sent, as Unity's SendMessage sends it, to every behaviour of
    // "...target" (the tweened object unless given), with the value or "...params" when there is one
    void Call(string key, bool withValue, object value)
    {
        string method = args[key] as string;
        if (string.IsNullOrEmpty(method))
            return;
        GameObject receiver = args.ContainsKey(key + "target") ? args[key + "target"] as GameObject : gameObject;
        if (receiver == null)
            return;
        foreach (MonoBehaviour mb in receiver.GetComponents<MonoBehaviour>())
        {
            if (mb == null)
                continue;
            if (withValue && Messages.Find(mb.GetType(), method, 1) != null)
                Messages.Send(mb, method, value);
            else if (Messages.Find(mb.GetType(), method, 0) != null)
                Messages.Send(mb, method);
        }
    }

    static object ValueOf(object o)
    {
        if (o == null)
            return null;
        if (IsNumber(o))
            return ToFloat(o);
        if (o is Vector2 || o is Vector3 || o is Color || o is Rect)
            return o;
        return null;
    }

    static object Lerp(object from, object to, float t)
    {
        if (t >= 1)
            return to;
        switch (from)
        {
            case float a:
                return Mathf.Lerp(a, (float)to, t);
            case Vector2 a:
                return Vector2.Lerp(a, (Vector2)to, t);
            case Vector3 a:
                return Vector3.Lerp(a, (Vector3)to, t);
            case Color a:
                return Color.Lerp(a, (Color)to, t);
            case Rect a:
                var b = (Rect)to;
                return new Rect(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.width, b.width, t), Mathf.Lerp(a.height, b.height, t));
        }
        return to;
    }

    static bool IsNumber(object o)
    {
        return o is float || o is double || o is int || o is long || o is short || o is byte || o is decimal;
    }

    static float ToFloat(object o)
    {
        return Convert.ToSingle(o, CultureInfo.InvariantCulture);
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class UIExtensions
{
    // pending InvokeUnscaled calls of each behaviour
    private static Dictionary<MonoBehaviour, List<Coroutine>> _pendingInvokes = new Dictionary<MonoBehaviour, List<Coroutine>>();

    // fades a canvas group in real time (goes on while the tape is paused)
    public static IEnumerator FadeUnscaled(this CanvasGroup group, float alpha, float seconds)
    {
        return Tween(group.alpha, alpha, seconds, true, Mathf.Lerp, value => group.alpha = value);
    }

    public static IEnumerator FadeColor(Image image, Color color, float seconds)
    {
        return Tween(image.color, color, seconds, false, Color.Lerp, value => image.color = value);
    }

    public static IEnumerator RotateTo(RectTransform rectTransform, Vector3 euler, float seconds)
    {
        // the shorter way round
        return Tween(rectTransform.rotation, Quaternion.Euler(euler), seconds, false, Quaternion.Slerp, value => rectTransform.rotation = value);
    }

    public static IEnumerator MoveTo(RectTransform rectTransform, Vector2 anchoredPosition, float seconds, bool unscaled)
    {
        return Tween(rectTransform.anchoredPosition, anchoredPosition, seconds, unscaled, Vector2.Lerp, value => rectTransform.anchoredPosition = value);
    }

    public static IEnumerator FadePitch(this AudioSource source, float pitch, float seconds)
    {
        return Tween(source.pitch, pitch, seconds, false, Mathf.Lerp, value => source.pitch = value);
    }

    public static IEnumerator FadeVolume(this AudioSource source, float volume, float seconds)
    {
        return Tween(source.volume, volume, seconds, false, Mathf.Lerp, value => source.volume = value);
    }

    // linear, a step each frame, ending exactly on the target
    private static IEnumerator Tween<T>(T from, T to, float seconds, bool unscaled, Func<T, T, float, T> lerp, Action<T> apply)
    {
        // Time starts at 0, so the first frame applies the start value exactly. With seconds at 0
        // or below the loop never runs, and only the target is applied, with no division by zero.
        // Example: 0.5 s at 0.2 s frames applies fractions 0, 0.4 and 0.8, then the target.
        for (float time = 0f; time < seconds; time += unscaled ? Time.unscaledDeltaTime : Time.deltaTime)
        {
            apply(lerp(from, to, time / seconds));
            yield return null;
        }
        apply(to);
    }

    // calls the behaviour's parameterless method (private ones too) after a delay in real time
    public static void InvokeUnscaled(this MonoBehaviour behaviour, string methodName, float delay)
    {
        // the calls of behaviours destroyed before them never come: their routines stopped with them
        foreach (MonoBehaviour gone in _pendingInvokes.Keys.Where(b => b == null).ToList())
            _pendingInvokes.Remove(gone);
        List<Coroutine> pending;
        if (!_pendingInvokes.TryGetValue(behaviour, out pending))
        {
            pending = new List<Coroutine>();
            _pendingInvokes[behaviour] = pending;
        }
        // the routine gets its own handle through this box, to drop it from the list when it fires
        Coroutine[] handle = new Coroutine[1];
        // StartCoroutine runs InvokeAfter only up to its first yield, and handle[0] is read after
        // the wait. It is therefore set in time even with a delay of 0.
        handle[0] = behaviour.StartCoroutine(InvokeAfter(behaviour, methodName, delay, handle));
        pending.Add(handle[0]);
    }

    public static void CancelInvokeUnscaled(this MonoBehaviour behaviour)
    {
        List<Coroutine> pending;
        if (_pendingInvokes.TryGetValue(behaviour, out pending))
        {
            // Stops every call still pending for this behaviour; calls that already fired have
            // left the list.
            _pendingInvokes.Remove(behaviour);
            foreach (Coroutine coroutine in pending)
            {
                behaviour.StopCoroutine(coroutine);
            }
        }
    }

    private static IEnumerator InvokeAfter(MonoBehaviour behaviour, string methodName, float delay, Coroutine[] handle)
    {
        yield return new WaitForSecondsRealtime(delay);
        List<Coroutine> pending;
        // The call leaves the list before the method runs, so that method may itself call
        // InvokeUnscaled or CancelInvokeUnscaled.
        if (_pendingInvokes.TryGetValue(behaviour, out pending) && pending.Remove(handle[0]) && pending.Count == 0)
        {
            _pendingInvokes.Remove(behaviour);
        }
        // Searching each type with DeclaredOnly also finds private methods of base classes, which
        // one GetMethod on the derived type misses. The most derived declaration wins. A name that
        // matches nothing, or only methods with parameters, invokes nothing.
        for (Type type = behaviour.GetType(); type != null; type = type.BaseType)
        {
            MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(behaviour, null);
                yield break;
            }
        }
    }
}

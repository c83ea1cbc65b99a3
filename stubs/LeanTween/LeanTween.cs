// Stand-in for LeanTween (tween library): real tweens on the stand-in clock, ticked from StandIn.EngineLoop.PostUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType { linear, easeOutCubic, easeOutQuart }

public class LTDescr
{
    internal GameObject target;       // null for tweens not tied to an object (value, delayedCall)
    internal bool hasTarget, started, done, ignoreTimeScale;
    internal float time, delay, passed;
    internal LeanTweenType ease;
    internal Vector3 from, to;
    internal Func<Vector3> getFrom;   // reads the start value when the delay is over (null: from is given)
    internal Action<Vector3> apply;
    internal Action onComplete;
    internal Action<float> onUpdate;
    internal Action<Vector2> onUpdateVector2;

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setEaseOutCubic() { return setEase(LeanTweenType.easeOutCubic); }
    public LTDescr setEaseOutQuart() { return setEase(LeanTweenType.easeOutQuart); }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setOnUpdateVector2(Action<Vector2> onUpdate) { onUpdateVector2 = onUpdate; return this; }
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { ignoreTimeScale = useUnScaledTime; return this; }

    static float Ease(LeanTweenType e, float t)
    {
        float u = 1f - t;
        switch (e)
        {
            case LeanTweenType.easeOutCubic: return 1f - u * u * u;
            case LeanTweenType.easeOutQuart: return 1f - u * u * u * u;
            default: return t;
        }
    }

    // Advances by this frame's time; true when finished.
    internal bool Advance()
    {
        passed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (passed < delay) return false;
        if (!started) { started = true; if (getFrom != null) from = getFrom(); }
        float t = time <= 0f ? 1f : Math.Min(1f, (passed - delay) / time);
        Vector3 v = t >= 1f ? to : from + (to - from) * Ease(ease, t);
        apply?.Invoke(v);
        onUpdate?.Invoke(v.x);
        onUpdateVector2?.Invoke(new Vector2(v.x, v.y));
        return t >= 1f;
    }
}

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        StandIn.EngineLoop.PostUpdate += Tick;
        StandIn.EngineLoop.Resetting += () => tweens.Clear();
    }

    static void Tick()
    {
        foreach (var tw in tweens.ToArray())   // tweens started from callbacks run from the next frame
        {
            if (tw.done) continue;
            if (tw.hasTarget && tw.target == null) { tw.done = true; tweens.Remove(tw); continue; }
            if (!tw.Advance()) continue;
            tw.done = true;
            tweens.Remove(tw);
            tw.onComplete?.Invoke();
        }
    }

    static LTDescr Add(GameObject target, float time, Vector3 from, Vector3 to, Func<Vector3> getFrom, Action<Vector3> apply)
    {
        var tw = new LTDescr { target = target, hasTarget = target != null, time = time, from = from, to = to, getFrom = getFrom, apply = apply };
        tweens.Add(tw);
        return tw;
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(null, delayTime, Vector3.zero, Vector3.zero, null, null).setOnComplete(callback);
    }

    public static LTDescr value(float from, float to, float time)
    {
        return Add(null, time, new Vector3(from, 0, 0), new Vector3(to, 0, 0), null, null);
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        return Add(gameObject, time, new Vector3(from, 0, 0), new Vector3(to, 0, 0), null, null);
    }

    public static LTDescr value(GameObject gameObject, Vector2 from, Vector2 to, float time)
    {
        return Add(gameObject, time, from, to, null, null);
    }

    // Fades every Graphic on the rect and below it.
    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        Graphic[] graphics = rectTrans.GetComponentsInChildren<Graphic>();
        return Add(rectTrans.gameObject, time, Vector3.zero, new Vector3(to, 0, 0),
            () => new Vector3(graphics.Length > 0 ? graphics[0].color.a : 1f, 0, 0),
            v => { foreach (var g in graphics) { if (g == null) continue; Color c = g.color; c.a = v.x; g.color = c; } });
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        return Add(canvasGroup.gameObject, time, Vector3.zero, new Vector3(to, 0, 0),
            () => new Vector3(canvasGroup.alpha, 0, 0), v => canvasGroup.alpha = v.x);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, Vector3.zero, to, () => t.position, v => t.position = v);
    }

    // Moves the anchored position.
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        return Add(rectTrans.gameObject, time, Vector3.zero, to, () => rectTrans.anchoredPosition, v => rectTrans.anchoredPosition = v);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, Vector3.zero, to, () => t.localScale, v => t.localScale = v);
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        return scale(rectTrans.gameObject, to, time);
    }

    // Turns the euler angles to the target, each axis the short way round.
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        LTDescr tw = null;
        tw = Add(gameObject, time, Vector3.zero, to, () =>
        {
            Vector3 f = t.eulerAngles;
            tw.to = new Vector3(f.x + Mathf.DeltaAngle(f.x, to.x), f.y + Mathf.DeltaAngle(f.y, to.y), f.z + Mathf.DeltaAngle(f.z, to.z));
            return f;
        }, v => t.eulerAngles = v);
        return tw;
    }

    public static void cancel(GameObject gameObject) { cancel(gameObject, false); }

    public static void cancel(GameObject gameObject, bool callOnComplete)
    {
        foreach (var tw in tweens.ToArray())
        {
            if (tw.done || !tw.hasTarget || tw.target != gameObject) continue;
            tw.done = true;
            tweens.Remove(tw);
            if (callOnComplete) tw.onComplete?.Invoke();
        }
    }
}

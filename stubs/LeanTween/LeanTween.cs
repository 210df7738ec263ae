// Stand-in for the LeanTween package, written from its callers: each tween moves its property (canvas group
// alpha, position, local Y, scale, colour, rotation, a value callback) over its time with its ease, honours
// delay, loops, ping-pong, cancel and unscaled time, and calls setOnComplete when it ends. The stand-in's
// player loop advances it once per frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
    easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine,
    easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce,
    easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic,
    easeInOutElastic, easeSpring, easeShake, punch, once, clamp, pingPong, animationCurve
}

public class LTDescr
{
    static int nextId = 1;

    internal readonly int id = nextId++;
    internal GameObject target;
    internal bool hasTarget;
    internal float time;
    internal float delay;
    internal float passed;
    internal bool started;
    internal bool cancelled;
    internal bool useUnscaledTime;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal LeanTweenType loopType = LeanTweenType.once;
    internal int loopsLeft;
    internal bool reversed;

    // The tweened quantity as a vector (x only for scalars, r/g/b/a for colours).
    internal Func<Vector4> getFrom;
    internal Action<Vector4> apply;
    internal Vector4 from;
    internal Vector4 to;
    internal bool relativeTo;

    internal Action onComplete;
    internal Action<object> onCompleteParam;
    internal object onCompleteParamValue;
    internal Action<float> onUpdateFloat;
    internal Action<Vector3> onUpdateVector3;
    internal Action<Color> onUpdateColor;

    public int uniqueId => id;
    public GameObject gameObject => target;

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setOnComplete(Action<object> onComplete, object onCompleteParam)
    {
        this.onCompleteParam = onComplete;
        onCompleteParamValue = onCompleteParam;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        onUpdateFloat = onUpdate;
        return this;
    }

    public LTDescr setOnUpdate(Action<Vector3> onUpdate)
    {
        onUpdateVector3 = onUpdate;
        return this;
    }

    public LTDescr setOnUpdate(Action<Color> onUpdate)
    {
        onUpdateColor = onUpdate;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setTime(float time)
    {
        this.time = time;
        return this;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setEaseLinear() => setEase(LeanTweenType.linear);
    public LTDescr setEaseInCubic() => setEase(LeanTweenType.easeInCubic);
    public LTDescr setEaseOutCubic() => setEase(LeanTweenType.easeOutCubic);
    public LTDescr setEaseInOutCubic() => setEase(LeanTweenType.easeInOutCubic);
    public LTDescr setEaseInBack() => setEase(LeanTweenType.easeInBack);
    public LTDescr setEaseOutBack() => setEase(LeanTweenType.easeOutBack);
    public LTDescr setEaseOutBounce() => setEase(LeanTweenType.easeOutBounce);
    public LTDescr setEaseInOutSine() => setEase(LeanTweenType.easeInOutSine);
    public LTDescr setEaseOutQuad() => setEase(LeanTweenType.easeOutQuad);
    public LTDescr setEaseInQuad() => setEase(LeanTweenType.easeInQuad);
    public LTDescr setEaseShake() => setEase(LeanTweenType.easeShake);

    /// <summary>Back and forth; loops counts round trips, none or -1 for ever.</summary>
    public LTDescr setLoopPingPong(int loops = -1)
    {
        loopType = LeanTweenType.pingPong;
        loopsLeft = loops <= 0 ? -1 : loops * 2;
        return this;
    }

    /// <summary>Restarts from the start value each time; loops counts runs, none or -1 for ever.</summary>
    public LTDescr setLoopClamp(int loops = -1)
    {
        loopType = LeanTweenType.clamp;
        loopsLeft = loops <= 0 ? -1 : loops;
        return this;
    }

    public LTDescr setLoopOnce()
    {
        loopType = LeanTweenType.once;
        loopsLeft = 0;
        return this;
    }

    /// <summary>How many times the tween runs; with a loop type already set it bounds it.</summary>
    public LTDescr setRepeat(int repeat)
    {
        if (loopType == LeanTweenType.once)
            loopType = LeanTweenType.clamp;
        loopsLeft = repeat <= 0 ? -1 : loopType == LeanTweenType.pingPong ? repeat * 2 : repeat;
        return this;
    }

    public LTDescr setIgnoreTimeScale(bool useUnScaledTime)
    {
        useUnscaledTime = useUnScaledTime;
        return this;
    }

    public LTDescr setFrom(float from)
    {
        this.from = new Vector4(from, 0, 0, 0);
        getFrom = null;
        return this;
    }

    public LTDescr setFrom(Vector3 from)
    {
        this.from = from;
        getFrom = null;
        return this;
    }

    /// <summary>
    /// In this stub pause ends the tween for good: it is marked cancelled, Tick skips it, and
    /// nothing resumes it. LeanTween's pause, by contrast, can be undone with resume.
    /// </summary>
    public LTDescr pause()
    {
        cancelled = true;
        return this;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    // As LeanTween does, a frame first updates every tween, then removes the finished ones and calls their onComplete,
    // and a tween started there takes the finished one's slot: a chained step loop keeps its place before a tween
    // started later on the same property, and starts from the value that tween set this frame.
    static int reusedSlot = -1;

    static LTDescr Add(GameObject target, float time, Func<Vector4> getFrom, Vector4 to, Action<Vector4> apply)
    {
        var d = new LTDescr { target = target, hasTarget = target is not null, time = time, getFrom = getFrom, to = to, apply = apply };
        if (reusedSlot >= 0 && reusedSlot <= tweens.Count)
            tweens.Insert(reusedSlot++, d);
        else
            tweens.Add(d);
        return d;
    }

    static Vector4 V(float x) => new Vector4(x, 0, 0, 0);
    static Vector4 V(Color c) => new Vector4(c.r, c.g, c.b, c.a);
    static Color C(Vector4 v) => new Color(v.x, v.y, v.z, v.w);

    // ---- Tweens ----

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
        => Add(canvasGroup.gameObject, time, () => V(canvasGroup.alpha), V(to), v => canvasGroup.alpha = v.x);

    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        var group = gameObject.GetComponent<CanvasGroup>();
        if (group != null)
            return alphaCanvas(group, to, time);
        return Add(gameObject, time, () => V(GetColor(gameObject).a), V(to), v =>
        {
            Color c = GetColor(gameObject);
            SetColor(gameObject, new Color(c.r, c.g, c.b, v.x));
        });
    }

    public static LTDescr alpha(RectTransform rectTransform, float to, float time) => alpha(rectTransform.gameObject, to, time);

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
        => Add(gameObject, time, () => gameObject.transform.position, to, v => gameObject.transform.position = v);

    public static LTDescr move(GameObject gameObject, Vector2 to, float time)
        => move(gameObject, new Vector3(to.x, to.y, gameObject.transform.position.z), time);

    /// <summary>Moves towards a transform, following it if it moves meanwhile.</summary>
    public static LTDescr move(GameObject gameObject, Transform to, float time)
    {
        Vector3 start = Vector3.zero;
        return Add(gameObject, time, () =>
        {
            start = gameObject.transform.position;
            return V(0f);
        }, V(1f), v => gameObject.transform.position = to ? Vector3.LerpUnclamped(start, to.position, v.x) : gameObject.transform.position);
    }

    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
        => Add(rectTransform.gameObject, time, () => (Vector3)rectTransform.anchoredPosition3D, to, v => rectTransform.anchoredPosition3D = v);

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
        => Add(gameObject, time, () => gameObject.transform.localPosition, to, v => gameObject.transform.localPosition = v);

    public static LTDescr moveX(GameObject gameObject, float to, float time)
        => Add(gameObject, time, () => V(gameObject.transform.position.x), V(to), v =>
        {
            Vector3 p = gameObject.transform.position;
            gameObject.transform.position = new Vector3(v.x, p.y, p.z);
        });

    public static LTDescr moveY(GameObject gameObject, float to, float time)
        => Add(gameObject, time, () => V(gameObject.transform.position.y), V(to), v =>
        {
            Vector3 p = gameObject.transform.position;
            gameObject.transform.position = new Vector3(p.x, v.x, p.z);
        });

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
        => Add(gameObject, time, () => V(gameObject.transform.localPosition.x), V(to), v =>
        {
            Vector3 p = gameObject.transform.localPosition;
            gameObject.transform.localPosition = new Vector3(v.x, p.y, p.z);
        });

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
        => Add(gameObject, time, () => V(gameObject.transform.localPosition.y), V(to), v =>
        {
            Vector3 p = gameObject.transform.localPosition;
            gameObject.transform.localPosition = new Vector3(p.x, v.x, p.z);
        });

    public static LTDescr moveX(RectTransform rectTransform, float to, float time) => moveLocalX(rectTransform.gameObject, to, time);
    public static LTDescr moveY(RectTransform rectTransform, float to, float time) => moveLocalY(rectTransform.gameObject, to, time);

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
        => Add(gameObject, time, () => gameObject.transform.localScale, to, v => gameObject.transform.localScale = v);

    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time) => scale(rectTransform.gameObject, to, time);

    public static LTDescr rotateZ(GameObject gameObject, float to, float time) => RotateAxis(gameObject, 2, to, time);
    public static LTDescr rotateY(GameObject gameObject, float to, float time) => RotateAxis(gameObject, 1, to, time);
    public static LTDescr rotateX(GameObject gameObject, float to, float time) => RotateAxis(gameObject, 0, to, time);

    static LTDescr RotateAxis(GameObject gameObject, int axis, float to, float time)
        => Add(gameObject, time, () => V(Signed(gameObject.transform.localEulerAngles[axis])), V(to), v =>
        {
            Vector3 e = gameObject.transform.localEulerAngles;
            e[axis] = v.x;
            gameObject.transform.localEulerAngles = e;
        });

    static float Signed(float angle) => angle > 180f ? angle - 360f : angle;

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
        => Add(gameObject, time, () => gameObject.transform.localEulerAngles, to, v => gameObject.transform.localEulerAngles = v);

    public static LTDescr rotate(GameObject gameObject, float to, float time) => rotateZ(gameObject, to, time);

    public static LTDescr rotate(RectTransform rectTransform, float to, float time) => rotateZ(rectTransform.gameObject, to, time);

    /// <summary>Turns by "add" degrees about the axis through the object's own position.</summary>
    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        Quaternion start = Quaternion.identity;
        LTDescr d = null;
        d = Add(gameObject, time, () =>
        {
            start = gameObject.transform.localRotation;
            return V(0f);
        }, V(add), v => gameObject.transform.localRotation = start * Quaternion.AngleAxis(v.x, axis));
        return d;
    }

    public static LTDescr color(GameObject gameObject, Color to, float time)
        => Add(gameObject, time, () => V(GetColor(gameObject)), V(to), v => SetColor(gameObject, C(v)));

    public static LTDescr color(RectTransform rectTransform, Color to, float time) => color(rectTransform.gameObject, to, time);

    public static LTDescr colorText(RectTransform rectTransform, Color to, float time) => color(rectTransform.gameObject, to, time);

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
        => Add(gameObject, time, () => V(from), V(to), v => { });

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
        => Add(gameObject, time, () => V(from), V(to), v => callOnUpdate(v.x));

    public static LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time)
        => Add(gameObject, time, () => V(from), V(to), v => callOnUpdate(C(v)));

    public static LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time)
        => Add(gameObject, time, () => from, to, v => callOnUpdate(v));

    public static LTDescr value(GameObject gameObject, Action<Vector2> callOnUpdate, Vector2 from, Vector2 to, float time)
        => Add(gameObject, time, () => (Vector3)from, (Vector3)to, v => callOnUpdate(new Vector2(v.x, v.y)));

    public static LTDescr delayedCall(float delayTime, Action callback) => delayedCall(null, delayTime, callback);

    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
        => Add(gameObject, delayTime, () => V(0f), V(0f), v => { }).setOnComplete(callback);

    /// <summary>
    /// If the object has neither a UI Graphic nor a SpriteRenderer, its colour reads as white here
    /// and SetColor does nothing. LeanTween instead tweens the colour of the renderer's material.
    /// </summary>
    static Color GetColor(GameObject go)
    {
        if (go.GetComponent<Graphic>() is Graphic g)
            return g.color;
        if (go.GetComponent<SpriteRenderer>() is SpriteRenderer s)
            return s.color;
        return Color.white;
    }

    static void SetColor(GameObject go, Color c)
    {
        if (go.GetComponent<Graphic>() is Graphic g)
            g.color = c;
        else if (go.GetComponent<SpriteRenderer>() is SpriteRenderer s)
            s.color = c;
    }

    // ---- Control ----

    public static void cancel(GameObject gameObject) => cancel(gameObject, false);

    public static void cancel(GameObject gameObject, bool callOnComplete)
    {
        foreach (LTDescr d in tweens.ToArray())
            if (d.hasTarget && ReferenceEquals(d.target, gameObject) && !d.cancelled)
            {
                d.cancelled = true;
                tweens.Remove(d);
                if (callOnComplete)
                    d.onComplete?.Invoke();
            }
    }

    public static void cancel(RectTransform rectTransform) => cancel(rectTransform.gameObject);

    public static void cancel(int uniqueId)
    {
        foreach (LTDescr d in tweens.ToArray())
            if (d.id == uniqueId)
            {
                d.cancelled = true;
                tweens.Remove(d);
            }
    }

    public static void cancel(LTDescr descr)
    {
        if (descr != null)
            cancel(descr.id);
    }

    public static void cancelAll() => tweens.Clear();

    public static bool isTweening(GameObject gameObject) => tweens.Exists(d => d.hasTarget && ReferenceEquals(d.target, gameObject) && !d.cancelled);

    public static bool isTweening(int uniqueId) => tweens.Exists(d => d.id == uniqueId && !d.cancelled);

    public static void reset() => tweens.Clear();

    public static int tweensRunning => tweens.Count;

    internal static void ResetAll() => tweens.Clear();

    // ---- Player loop ----

    internal static void Tick()
    {
        var finished = new List<LTDescr>();
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.cancelled)
                continue;
            if (d.hasTarget && !d.target)
            {
                tweens.Remove(d);
                continue;
            }
            float dt = d.useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            if (d.delay > 0f)
            {
                d.delay -= dt;
                if (d.delay > 0f)
                    continue;
                dt = -d.delay;
                d.delay = 0f;
            }
            try
            {
                if (Advance(d, dt))
                    finished.Add(d);
            }
            catch (Exception e)
            {
                tweens.Remove(d);
                StandIn.Engine.LogException(e);
            }
        }
        foreach (LTDescr d in finished)
        {
            if (d.cancelled)
                continue;
            reusedSlot = tweens.IndexOf(d);
            tweens.Remove(d);
            try
            {
                d.onComplete?.Invoke();
                d.onCompleteParam?.Invoke(d.onCompleteParamValue);
            }
            catch (Exception e)
            {
                StandIn.Engine.LogException(e);
            }
            finally
            {
                reusedSlot = -1;
            }
        }
    }

    /// <summary>Moves a tween on by dt; true when it has ended and its onComplete is due.</summary>
    static bool Advance(LTDescr d, float dt)
    {
        if (!d.started)
        {
            d.started = true;
            if (d.getFrom != null)
                d.from = d.getFrom();
        }
        d.passed += dt;
        float ratio = d.time <= 0f ? 1f : Mathf.Clamp01(d.passed / d.time);
        ApplyAt(d, d.reversed ? 1f - ratio : ratio);
        if (ratio < 1f)
            return false;

        bool finite = d.loopsLeft > 0;
        if (d.loopType != LeanTweenType.once && (d.loopsLeft < 0 || --d.loopsLeft > 0))
        {
            d.passed = 0f;
            if (d.loopType == LeanTweenType.pingPong)
                d.reversed = !d.reversed;
            return false;
        }
        if (d.loopType != LeanTweenType.once && !finite)
        {
            tweens.Remove(d);
            return false;
        }
        return true;
    }

    static void ApplyAt(LTDescr d, float t)
    {
        float k = Ease(d.ease, t);
        Vector4 v = d.from + (d.to - d.from) * k;
        d.apply(v);
        d.onUpdateFloat?.Invoke(v.x);
        d.onUpdateVector3?.Invoke(v);
        d.onUpdateColor?.Invoke(C(v));
    }

    /// <summary>The ease curves, 0 at the start and 1 at the end (the shake and punch ones end back at 0).</summary>
    internal static float Ease(LeanTweenType ease, float t)
    {
        const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1f;
        const float c4 = 2f * Mathf.PI / 3f, c5 = 2f * Mathf.PI / 4.5f;
        switch (ease)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(-2f * t + 2f, 2f) / 2f;
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
            case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;
            case LeanTweenType.easeInQuart: return t * t * t * t;
            case LeanTweenType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
            case LeanTweenType.easeInOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 4f) / 2f;
            case LeanTweenType.easeInQuint: return t * t * t * t * t;
            case LeanTweenType.easeOutQuint: return 1f - Mathf.Pow(1f - t, 5f);
            case LeanTweenType.easeInOutQuint: return t < 0.5f ? 16f * t * t * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 5f) / 2f;
            case LeanTweenType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case LeanTweenType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case LeanTweenType.easeInOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
            case LeanTweenType.easeInExpo: return t == 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
            case LeanTweenType.easeOutExpo: return t == 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case LeanTweenType.easeInOutExpo: return t == 0f || t == 1f ? t : t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
            case LeanTweenType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
            case LeanTweenType.easeOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
            case LeanTweenType.easeInOutCirc: return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (Mathf.Sqrt(1f - Mathf.Pow(-2f * t + 2f, 2f)) + 1f) / 2f;
            case LeanTweenType.easeInBack: return c3 * t * t * t - c1 * t * t;
            case LeanTweenType.easeOutBack: return 1f + c3 * Mathf.Pow(t - 1f, 3f) + c1 * Mathf.Pow(t - 1f, 2f);
            case LeanTweenType.easeInOutBack: return t < 0.5f ? Mathf.Pow(2f * t, 2f) * ((c2 + 1f) * 2f * t - c2) / 2f : (Mathf.Pow(2f * t - 2f, 2f) * ((c2 + 1f) * (t * 2f - 2f) + c2) + 2f) / 2f;
            case LeanTweenType.easeInElastic: return t == 0f || t == 1f ? t : -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((t * 10f - 10.75f) * c4);
            case LeanTweenType.easeOutElastic: return t == 0f || t == 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * c4) + 1f;
            case LeanTweenType.easeInOutElastic:
                return t == 0f || t == 1f ? t : t < 0.5f ? -(Mathf.Pow(2f, 20f * t - 10f) * Mathf.Sin((20f * t - 11.125f) * c5)) / 2f : Mathf.Pow(2f, -20f * t + 10f) * Mathf.Sin((20f * t - 11.125f) * c5) / 2f + 1f;
            case LeanTweenType.easeInBounce: return 1f - Bounce(1f - t);
            case LeanTweenType.easeOutBounce: return Bounce(t);
            case LeanTweenType.easeInOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) / 2f : (1f + Bounce(2f * t - 1f)) / 2f;
            case LeanTweenType.easeSpring: return 1f + Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) * (1f - t) - (1f - t);
            case LeanTweenType.easeShake: return Mathf.Sin(t * Mathf.PI * 4f) * (1f - t);
            case LeanTweenType.punch: return Mathf.Sin(t * Mathf.PI) * (1f - t);
            default: return t;
        }
    }

    static float Bounce(float t)
    {
        const float n1 = 7.5625f, d1 = 2.75f;
        if (t < 1f / d1) return n1 * t * t;
        if (t < 2f / d1) return n1 * (t -= 1.5f / d1) * t + 0.75f;
        if (t < 2.5f / d1) return n1 * (t -= 2.25f / d1) * t + 0.9375f;
        return n1 * (t -= 2.625f / d1) * t + 0.984375f;
    }
}

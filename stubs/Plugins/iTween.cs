// Stand-in for the iTween tweening plug-in: one iTween component on the target object per tween,
// stepped by game time in Update.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        /// <summary>
        /// Only these curves exist here. iTween also has quart, quint, circ, elastic, spring and
        /// punch types, so Launch's Enum.Parse throws if one of those names is passed as a string.
        /// </summary>
        linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
        easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInBack, easeOutBack, easeInOutBack, easeInBounce, easeOutBounce, easeInOutBounce
    }

    enum Kind { Move, Scale, Rotate, Fade, Value, Shake }

    Kind kind;
    Hashtable args;
    float time = 1f, delay, elapsed, speed;
    EaseType ease = EaseType.easeOutExpo;
    bool begun, finished;
    Vector3 from, to, shakeAmount;
    float valueFrom, valueTo, alphaTo;
    List<Renderer> fadeRenderers;
    List<float> fadeAlphas;

    // ---- creation ----

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        // A trailing argument without a value is dropped silently, whereas iTween's Hash logs an
        // error and returns null when it gets an odd number of arguments.
        for (int i = 0; i + 1 < args.Length; i += 2)
            h[args[i] is string s ? s.ToLowerInvariant() : args[i]] = args[i + 1];
        return h;
    }

    static iTween Launch(GameObject target, Kind kind, Hashtable args)
    {
        var t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = args ?? new Hashtable();
        if (t.Has("time")) t.time = t.Num("time");
        if (t.Has("delay")) t.delay = t.Num("delay");
        if (t.Has("speed")) t.speed = t.Num("speed");
        object e = t.Arg("easetype");
        if (e is EaseType et) t.ease = et;
        else if (e is string es) t.ease = (EaseType)Enum.Parse(typeof(EaseType), es, true);
        return t;
    }

    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        // Jump to the given scale now and tween back to the current one.
        Transform tr = target.transform;
        Vector3 back = tr.localScale;
        var t = Launch(target, Kind.Scale, args == null ? null : (Hashtable)args.Clone());
        tr.localScale = t.Target(back);
        t.args.Remove("x"); t.args.Remove("y"); t.args.Remove("z");
        t.args["scale"] = back;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Launch(target, Kind.Move, Hash("position", position, "time", time));
    }

    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }

    public static void FadeTo(GameObject target, float alpha, float time)
    {
        Launch(target, Kind.Fade, Hash("time", time)).alphaTo = alpha;
    }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.Shake, Hash("time", time, "easetype", EaseType.linear)).shakeAmount = amount;
    }

    // ---- queries and stopping ----

    // Tweens on the object not yet finished or stopped (also those still in their delay).
    public static int Count(GameObject target)
    {
        if (target == null) return 0;
        int n = 0;
        foreach (var t in target.GetComponents<iTween>()) if (!t.finished) n++;
        return n;
    }

    public static void Stop(GameObject target) { Stop(target, false); }

    public static void Stop(GameObject target, bool includeChildren)
    {
        if (target == null) return;
        foreach (var t in target.GetComponents<iTween>()) t.Finish();
        if (includeChildren)
            for (int i = 0; i < target.transform.childCount; i++)
                Stop(target.transform.GetChild(i).gameObject, true);
    }

    void Finish()
    {
        if (finished) return;
        finished = true;
        Destroy(this);
    }

    // ---- running ----

    void Update()
    {
        if (finished) return;
        // Always game time: the "ignoretimescale" argument that iTween honours is ignored here.
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        if (!begun) Begin();
        if (finished) return;
        float p = time <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / time);
        if (p >= 1f)
        {
            Apply(1f, true);
            if (finished) return; // stopped by its own onupdate
            Finish();
            // Only the oncomplete message is sent, and with no argument. The looptype, onstart and
            // oncompleteparams arguments are ignored, unlike iTween, which loops or ping-pongs,
            // sends onstart and passes the params.
            string done = Arg("oncomplete") as string;
            if (!string.IsNullOrEmpty(done))
            {
                var receiver = Arg("oncompletetarget") as GameObject ?? gameObject;
                if (receiver != null) receiver.SendMessage(done);
            }
        }
        else Apply(Ease(ease, p), false);
    }

    void Begin()
    {
        begun = true;
        Transform tr = transform;
        if (kind != Kind.Value) // a newer tween of the same kind replaces the running one
            foreach (var t in GetComponents<iTween>())
                if (t != this && t.begun && t.kind == kind) t.Finish();
        switch (kind)
        {
            case Kind.Move:
                // Moves always use world position. The "islocal" argument is ignored, whereas
                // iTween moves localPosition when it is true.
                from = tr.position;
                to = Has("position") ? AsVector(Arg("position"), from) : Target(from);
                if (speed > 0f) time = Vector3.Distance(from, to) / speed;
                break;
            case Kind.Scale:
                from = tr.localScale;
                to = Target(from);
                break;
            case Kind.Rotate:
                from = tr.eulerAngles;
                to = Has("rotation") ? AsVector(Arg("rotation"), from) : Target(from);
                break;
            case Kind.Shake:
                from = tr.position;
                break;
            case Kind.Value:
                // Only numbers are read for from and to. iTween's ValueTo also tweens Vector2,
                // Vector3, Color and Rect values, which this stub does not.
                valueFrom = Num("from");
                valueTo = Num("to");
                break;
            case Kind.Fade:
                fadeRenderers = new List<Renderer>();
                fadeAlphas = new List<float>();
                CollectRenderers(tr);
                break;
        }
    }

    void CollectRenderers(Transform tr)
    {
        var r = tr.GetComponent<Renderer>();
        if (r != null && r.material != null)
        {
            fadeRenderers.Add(r);
            fadeAlphas.Add(r.material.color.a);
        }
        for (int i = 0; i < tr.childCount; i++) CollectRenderers(tr.GetChild(i));
    }

    void Apply(float e, bool last)
    {
        Transform tr = transform;
        switch (kind)
        {
            case Kind.Move:
                tr.position = last ? to : Vector3.LerpUnclamped(from, to, e);
                SendUpdate(tr.position);
                break;
            case Kind.Scale:
                tr.localScale = last ? to : Vector3.LerpUnclamped(from, to, e);
                SendUpdate(tr.localScale);
                break;
            case Kind.Rotate:
                tr.eulerAngles = last ? to : new Vector3(
                    from.x + Short(from.x, to.x) * e, from.y + Short(from.y, to.y) * e, from.z + Short(from.z, to.z) * e);
                SendUpdate(tr.eulerAngles);
                break;
            case Kind.Shake:
                if (last) tr.position = from;
                else
                {
                    float k = 1f - e; // shakes calm down towards the end
                    tr.position = from + new Vector3(
                        UnityEngine.Random.Range(-1f, 1f) * shakeAmount.x * k,
                        UnityEngine.Random.Range(-1f, 1f) * shakeAmount.y * k,
                        UnityEngine.Random.Range(-1f, 1f) * shakeAmount.z * k);
                }
                break;
            case Kind.Fade:
                for (int i = 0; i < fadeRenderers.Count; i++)
                {
                    var r = fadeRenderers[i];
                    if (r == null) continue;
                    Color c = r.material.color;
                    c.a = last ? alphaTo : fadeAlphas[i] + (alphaTo - fadeAlphas[i]) * e;
                    r.material.color = c;
                }
                break;
            case Kind.Value:
                SendUpdate(last ? valueTo : valueFrom + (valueTo - valueFrom) * e);
                break;
        }
    }

    void SendUpdate(object value)
    {
        string name = Arg("onupdate") as string;
        if (string.IsNullOrEmpty(name)) return;
        var target = Arg("onupdatetarget") as GameObject ?? gameObject;
        if (target != null) target.SendMessage(name, value);
    }

    // Signed angle from a to b the short way round.
    static float Short(float a, float b)
    {
        float d = (b - a) % 360f;
        if (d < -180f) d += 360f;
        else if (d > 180f) d -= 360f;
        return d;
    }

    // ---- argument helpers ----

    bool Has(string key) { return args.ContainsKey(key); }
    object Arg(string key) { return args.ContainsKey(key) ? args[key] : null; }
    float Num(string key) { return Convert.ToSingle(args[key]); }

    // The end value from "scale"/"position"/"rotation" style vectors or from "x", "y", "z".
    Vector3 Target(Vector3 current)
    {
        if (kind == Kind.Scale && Has("scale")) return AsVector(Arg("scale"), current);
        if (Has("x")) current.x = Num("x");
        if (Has("y")) current.y = Num("y");
        if (Has("z")) current.z = Num("z");
        return current;
    }

    Vector3 AsVector(object o, Vector3 fallback)
    {
        if (o is Vector3 v) return v;
        if (o is Vector2 v2) return new Vector3(v2.x, v2.y, fallback.z);
        if (o is Transform t)
            return kind == Kind.Scale ? t.localScale : kind == Kind.Rotate ? t.eulerAngles : t.position;
        return fallback;
    }

    // ---- easing curves (p from 0 to 1) ----

    static float Ease(EaseType type, float p)
    {
        const float s = 1.70158f;
        switch (type)
        {
            case EaseType.linear: return p;
            case EaseType.easeInQuad: return p * p;
            case EaseType.easeOutQuad: return 1f - (1f - p) * (1f - p);
            case EaseType.easeInOutQuad: return p < 0.5f ? 2f * p * p : 1f - 2f * (1f - p) * (1f - p);
            case EaseType.easeInCubic: return p * p * p;
            case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - p, 3f);
            case EaseType.easeInOutCubic: return p < 0.5f ? 4f * p * p * p : 1f - 4f * Mathf.Pow(1f - p, 3f);
            case EaseType.easeInSine: return 1f - Mathf.Cos(p * Mathf.PI / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(p * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return (1f - Mathf.Cos(p * Mathf.PI)) / 2f;
            case EaseType.easeInExpo: return p <= 0f ? 0f : Mathf.Pow(2f, 10f * (p - 1f));
            case EaseType.easeOutExpo: return p >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * p);
            case EaseType.easeInOutExpo:
                return p < 0.5f ? Ease(EaseType.easeInExpo, 2f * p) / 2f : 0.5f + Ease(EaseType.easeOutExpo, 2f * p - 1f) / 2f;
            case EaseType.easeInBack: return p * p * ((s + 1f) * p - s);
            case EaseType.easeOutBack: { float q = p - 1f; return q * q * ((s + 1f) * q + s) + 1f; }
            // Both halves reuse the plain back curve with s = 1.70158. iTween's easeInOutBack
            // first scales s by 1.525, so its overshoot is larger.
            case EaseType.easeInOutBack:
                return p < 0.5f ? Ease(EaseType.easeInBack, 2f * p) / 2f : 0.5f + Ease(EaseType.easeOutBack, 2f * p - 1f) / 2f;
            case EaseType.easeInBounce: return 1f - Bounce(1f - p);
            case EaseType.easeOutBounce: return Bounce(p);
            case EaseType.easeInOutBounce:
                return p < 0.5f ? (1f - Bounce(1f - 2f * p)) / 2f : 0.5f + Bounce(2f * p - 1f) / 2f;
        }
        return p;
    }

    static float Bounce(float p)
    {
        const float n = 7.5625f, d = 2.75f;
        if (p < 1f / d) return n * p * p;
        if (p < 2f / d) { p -= 1.5f / d; return n * p * p + 0.75f; }
        if (p < 2.5f / d) { p -= 2.25f / d; return n * p * p + 0.9375f; }
        p -= 2.625f / d;
        return n * p * p + 0.984375f;
    }
}

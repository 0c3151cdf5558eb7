// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (life cycle, coroutines,
// Invoke), yield instructions and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Component : Object
{
    [NonSerialized] internal GameObject go;
    public GameObject gameObject => go;
    public Transform transform => go?.transform;
    public override string name { get => go?.name; set => go.name = value; }

    public T GetComponent<T>() => go.GetComponent<T>();
    public Component GetComponent(Type type) => go.GetComponent(type);
    public T[] GetComponents<T>() => go.GetComponents<T>();
    public void SendMessage(string methodName) => go.SendMessage(methodName);
    public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
}

public class Behaviour : Component
{
    bool _enabled = true;
    public bool enabled
    {
        get => _enabled;
        set { if (_enabled == value) return; _enabled = value; (this as MonoBehaviour)?.Sync(); }
    }
}

public class MonoBehaviour : Behaviour
{
    [NonSerialized] internal bool awoken, live, started;
    [NonSerialized] internal List<Coroutine> routines;

    // Brings the callbacks in line with the object's state: Awake once when first active in
    // the hierarchy, OnEnable/OnDisable as (active and enabled) changes; coroutines end when
    // the object is inactive.
    internal void Sync()
    {
        if (go == null || destroyed) return;
        bool act = !dying && go.activeInHierarchy;
        if (act && !awoken)
        {
            awoken = true;
            EngineHost.Life(this, "Awake");
            act = !dying && !destroyed && go.activeInHierarchy;
        }
        bool want = act && enabled;
        if (want && !live) { live = true; EngineHost.Life(this, "OnEnable"); }
        else if (!want && live) { live = false; EngineHost.Life(this, "OnDisable"); }
        if (dying || !go.activeInHierarchy) StopAllCoroutines();
    }

    public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartRoutine(this, routine, null);
    public Coroutine StartCoroutine(string methodName)
    {
        var m = EngineHost.NoArg(GetType(), methodName);
        if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method"); return null; }
        return EngineHost.StartRoutine(this, EngineHost.Call(m, this, null) as IEnumerator, methodName);
    }

    public void StopCoroutine(string methodName) => Stop(c => c.method == methodName);
    public void StopAllCoroutines() => Stop(c => true);
    void Stop(Func<Coroutine, bool> which)
    {
        if (routines == null) return;
        foreach (var c in routines.Where(which).ToArray()) { c.done = true; routines.Remove(c); }
    }

    public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, 0f);
    public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);
    public void CancelInvoke() => EngineHost.CancelInvokes(this, null);
    public void CancelInvoke(string methodName) => EngineHost.CancelInvokes(this, methodName);
}

public class YieldInstruction { }

public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal string method;
    internal bool done;
    // what the routine waits for before it resumes
    internal int minFrame;
    internal double untilTime, untilReal;
    internal WWW www;
    internal Coroutine inner;
    internal Coroutine() { }
}

// Game time.
public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

// Wall-clock time.
public sealed class WaitForSecondsRealtime
{
    /// <summary>
    /// Unlike Unity, where WaitForSecondsRealtime derives from CustomYieldInstruction and reports
    /// through keepWaiting whether the wall-clock wait is still running, this stub derives from
    /// nothing and holds only the wait time.
    /// </summary>
    public float waitTime;
    public WaitForSecondsRealtime(float time) { waitTime = time; }
}

/// <summary>
/// Unity's RequireComponent has constructors for one, two or three types, while this stub takes any
/// number of types through params.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public sealed class RequireComponent : Attribute
{
    internal readonly Type[] types;
    public RequireComponent(params Type[] types) { this.types = types; }
}

[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

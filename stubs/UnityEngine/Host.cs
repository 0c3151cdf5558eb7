// Stand-in for the Unity engine: the player loop (EngineHost, a stand-in-only entry for the host
// and tests), Time, Input, Debug, Application and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class EngineHost
{
    internal static readonly List<GameObject> scene = new();
    static readonly List<Coroutine> routines = new();
    static readonly List<Inv> invokes = new();
    static readonly List<(Object obj, double due)> doomed = new();
    internal static double now;
    internal static string dataDir;
    const double Eps = 1e-5;

    class Inv { public MonoBehaviour owner; public string method; public double due; public float rate; public int minFrame; public bool over; }

    public static bool QuitRequested { get; set; }
    public static int FrameCount { get; private set; }
    // Exceptions thrown by game callbacks (logged and swallowed, as the engine does).
    public static readonly List<Exception> Exceptions = new();
    // Scene objects in creation order.
    public static GameObject[] SceneObjects => scene.ToArray();

    // Drops every scene object and prefab without callbacks and starts a fresh world.
    public static void Reset()
    {
        foreach (var g in scene.Concat(Resources.prefabs.Values.SelectMany(Subtree)).ToArray())
        {
            g.destroyed = true;
            foreach (var c in g.comps) c.destroyed = true;
        }
        scene.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear(); Exceptions.Clear();
        Resources.Clear();
        FrameCount = 0; now = 0;
        Input.Clear();
        QuitRequested = false;
        RenderTexture.active = null;
        GUIUtility.systemCopyBuffer = "";
        dataDir = ReadDataDir();
        PlayerPrefs.Load();
    }

    internal static string ReadDataDir()
    {
        string d = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        if (string.IsNullOrEmpty(d))
            d = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".hexgame");
        Directory.CreateDirectory(d);
        return d;
    }

    // A prefab is an asset: out of the scene, never in frames; Instantiate makes live copies.
    public static void RegisterPrefab(string path, GameObject prefab)
    {
        foreach (var g in Subtree(prefab))
        {
            g.isAsset = true;
            foreach (var mb in g.comps.OfType<MonoBehaviour>()) mb.live = false;
        }
        scene.RemoveAll(g => g.isAsset);
        prefab.transform.Attach(null);
        prefab.active = true;
        Resources.prefabs[path] = prefab;
    }

    // One frame of 1/60 s.
    public static void Step()
    {
        // While a request is in flight a frame lasts as long as on a device, so the reply comes in time.
        if (WWW.inFlight > 0) System.Threading.Thread.Sleep(1000 / 60);
        FrameCount++;
        now = FrameCount / 60.0;
        foreach (var mb in Live())
            if (mb.live && !mb.started) { mb.started = true; Life(mb, "Start"); }
        foreach (var mb in Live())
            if (mb.live && mb.started && !mb.destroyed) Life(mb, "Update");
        RunInvokes();
        RunRoutines();
        RunDestroys();
        Input.EndFrame();
    }

    public static void Run(float seconds)
    {
        int n = (int)Math.Ceiling(seconds * 60.0 - 1e-6);
        for (int i = 0; i < n; i++) Step();
    }

    static List<MonoBehaviour> Live()
    {
        var list = new List<MonoBehaviour>();
        foreach (var g in scene.ToArray())
            foreach (var c in g.comps)
                if (c is MonoBehaviour mb && mb.live) list.Add(mb);
        return list;
    }

    internal static List<GameObject> Subtree(GameObject g)
    {
        var list = new List<GameObject> { g };
        for (int i = 0; i < list.Count; i++)
            foreach (var k in list[i].transform.kids) list.Add(k.gameObject);
        return list;
    }

    // Runs Awake/OnEnable/OnDisable as needed on the object and everything under it.
    internal static void Refresh(GameObject g, bool deep = true)
    {
        foreach (var c in g.comps.ToArray()) (c as MonoBehaviour)?.Sync();
        if (deep) foreach (var k in g.transform.kids.ToArray()) Refresh(k.gameObject);
    }

    static readonly Dictionary<(Type, string), MethodInfo[]> methods = new();

    // Methods of that name, whatever their access, most derived first.
    internal static MethodInfo[] Methods(Type type, string name)
    {
        if (methods.TryGetValue((type, name), out var ms)) return ms;
        var list = new List<MethodInfo>();
        for (Type t = type; t != null; t = t.BaseType)
            list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(m => m.Name == name && !m.IsGenericMethodDefinition));
        return methods[(type, name)] = list.ToArray();
    }
    static readonly Dictionary<(Type, string), MethodInfo> noArg = new();
    internal static MethodInfo NoArg(Type type, string name) => noArg.TryGetValue((type, name), out var m) ? m
        : noArg[(type, name)] = Methods(type, name).FirstOrDefault(x => x.GetParameters().Length == 0);
    internal static void Life(MonoBehaviour mb, string name) { var m = NoArg(mb.GetType(), name); if (m != null) Call(m, mb, null); }

    internal static object Call(MethodInfo m, object target, object[] args)
    {
        try { return m.Invoke(target, args); }
        catch (TargetInvocationException e) { Report(e.InnerException ?? e); return null; }
    }
    static void Report(Exception e) { Exceptions.Add(e); Debug.LogError(e.ToString()); }

    internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method)
    {
        if (routine == null) return null;
        if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
        {
            Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
            return null;
        }
        var co = new Coroutine { owner = owner, routine = routine, method = method };
        (owner.routines ??= new List<Coroutine>()).Add(co);
        routines.Add(co);
        Advance(co);
        return co;
    }

    // Runs the routine up to its next yield and notes what it waits for.
    static void Advance(Coroutine co)
    {
        bool more;
        try { more = co.routine.MoveNext(); }
        catch (Exception e) { Report(e); more = false; }
        if (co.done) return;
        if (!more) { co.done = true; co.owner.routines?.Remove(co); return; }
        co.minFrame = FrameCount + 1;
        co.untilTime = co.untilReal = 0; co.www = null; co.inner = null;
        switch (co.routine.Current)
        {
            case WaitForSeconds w: co.untilTime = now + w.seconds; break;
            case WaitForSecondsRealtime r: co.untilReal = Time.Real + r.waitTime; break;
            case WWW w: co.www = w; break;
            case Coroutine c: co.inner = c; break;
            case IEnumerator e: co.inner = StartRoutine(co.owner, e, null); break;
        }
    }

    static bool Ready(Coroutine c) =>
        FrameCount >= c.minFrame && now + Eps >= c.untilTime && (c.untilReal == 0 || Time.Real >= c.untilReal)
        && (c.www == null || c.www.isDone) && (c.inner == null || c.inner.done);

    static void RunRoutines()
    {
        foreach (var c in routines.ToArray())
        {
            if (c.done) continue;
            if (c.owner.destroyed || c.owner.gameObject == null || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
            if (Ready(c)) Advance(c);
        }
        routines.RemoveAll(c => c.done);
    }

    internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate) =>
        invokes.Add(new Inv { owner = mb, method = method, due = now + time, rate = rate, minFrame = FrameCount + 1 });
    internal static void CancelInvokes(MonoBehaviour mb, string method)
    {
        foreach (var i in invokes) if (i.owner == mb && (method == null || i.method == method)) i.over = true;
    }

    // Invokes fire in game time even while the object is inactive.
    static void RunInvokes()
    {
        foreach (var i in invokes.ToArray())
        {
            if (i.over) continue;
            if (i.owner.destroyed || i.owner.gameObject == null || i.owner.gameObject.isAsset) { i.over = true; continue; }
            if (FrameCount < i.minFrame || now + Eps < i.due) continue;
            if (i.rate > 0f) { i.due += i.rate; i.minFrame = FrameCount + 1; } else i.over = true;
            var m = NoArg(i.owner.GetType(), i.method);
            if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            else Call(m, i.owner, null);
        }
        invokes.RemoveAll(i => i.over);
    }

    internal static void QueueDestroy(Object obj, float t) => doomed.Add((obj, now + t));

    static void RunDestroys()
    {
        while (true)
        {
            var due = doomed.Where(d => d.due <= now + Eps).ToList();
            if (due.Count == 0) break;
            doomed.RemoveAll(d => d.due <= now + Eps);
            foreach (var d in due) DestroyNow(d.obj);
        }
        scene.RemoveAll(g => g.destroyed);
    }

    static void DestroyNow(Object obj)
    {
        if (obj.destroyed) return;
        switch (obj)
        {
            case GameObject g:
                var all = Subtree(g);
                foreach (var x in all) x.dying = true;
                foreach (var x in all) Refresh(x, false);
                foreach (var x in all)
                    foreach (var mb in x.comps.OfType<MonoBehaviour>().ToArray()) if (mb.awoken) Life(mb, "OnDestroy");
                g.transform.Attach(null);
                foreach (var x in all) { x.destroyed = true; foreach (var c in x.comps) c.destroyed = true; }
                break;
            case Transform t:
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
                break;
            case Component c:
                c.dying = true;
                if (c is MonoBehaviour m) { m.Sync(); if (m.awoken) Life(m, "OnDestroy"); }
                c.gameObject?.comps.Remove(c);
                c.destroyed = true;
                break;
            default:
                obj.destroyed = true;
                break;
        }
    }
}

public static class Time
{
    static readonly Stopwatch clock = Stopwatch.StartNew();
    internal static double Real => clock.Elapsed.TotalSeconds;
    /// <summary>
    /// Both deltaTime and time assume every frame lasts exactly 1/60 s, so time is the frame count
    /// divided by 60; in Unity both follow the measured length of each frame.
    /// </summary>
    public static float deltaTime => 1f / 60f;
    public static float time => (float)EngineHost.now;
    public static float realtimeSinceStartup => (float)Real;
}

public static class Input
{
    static Vector3 mouse;
    static bool held, down;
    static readonly HashSet<KeyCode> keys = new();

    public static Vector3 mousePosition => mouse;
    /// <summary>
    /// Only button 0 can ever read as pressed here, and only as fed through SetMouse; in Unity the
    /// right and middle buttons (1 and 2) are reported as well.
    /// </summary>
    public static bool GetMouseButton(int button) => button == 0 && held;
    public static bool GetMouseButtonDown(int button) => button == 0 && down;
    /// <summary>
    /// True only for keys handed to PressKey before this Step, whereas Unity reads the real
    /// keyboard.
    /// </summary>
    public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

    // Host feeding (stand-in only): the pointer in screen pixels and whether button 0 is held;
    // a press shows as Down during the next Step.
    public static void SetMouse(Vector3 screenPosition, bool isHeld)
    {
        mouse = screenPosition;
        if (isHeld && !held) down = true;
        held = isHeld;
    }
    // Host feeding: the key is down during the next Step only.
    public static void PressKey(KeyCode key) => keys.Add(key);

    internal static void EndFrame() { down = false; keys.Clear(); }
    internal static void Clear() { EndFrame(); held = false; mouse = Vector3.zero; }
}

// Logs go to standard error.
public static class Debug
{
    public static void Log(object message) => Console.Error.WriteLine(message);
    public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
    public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
}

public static class Application
{
    /// <summary>
    /// Gives the GAME_DATA_DIR variable, or else a .hexgame folder under the user profile, creating
    /// it if absent; Unity instead returns its own per-platform folder for the application.
    /// </summary>
    public static string persistentDataPath => EngineHost.dataDir ??= EngineHost.ReadDataDir();
    /// <summary>
    /// Only raises QuitRequested for the host to act on, where in a built Unity player the call
    /// ends the application.
    /// </summary>
    public static void Quit() => EngineHost.QuitRequested = true;
}

public static class Resources
{
    internal static readonly Dictionary<string, GameObject> prefabs = new();
    static readonly Dictionary<string, TextAsset> texts = new();

    internal static void Clear() { prefabs.Clear(); texts.Clear(); }

    // A registered prefab, else Resources/<path>.txt beside the game's assembly, else null.
    public static Object Load(string path)
    {
        if (prefabs.TryGetValue(path, out var g)) return g;
        if (texts.TryGetValue(path, out var t)) return t;
        string f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
        if (!File.Exists(f)) return null;
        return texts[path] = new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
    }

    public static T Load<T>(string path) where T : Object
    {
        Object o = Load(path);
        if (o is GameObject g && typeof(Component).IsAssignableFrom(typeof(T))) return g.GetComponent(typeof(T)) as T;
        return o as T;
    }
}

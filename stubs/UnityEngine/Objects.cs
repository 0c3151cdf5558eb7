// Stand-in for the Unity engine: the base Object (null semantics, Instantiate, Destroy) and
// GameObject (activation, components, Find, SendMessage).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    [NonSerialized] string _name = "";
    [NonSerialized] internal bool destroyed, dying;

    public virtual string name { get => _name; set => _name = value; }
    public override string ToString() => name + " (" + GetType().Name + ")";

    // A destroyed object counts as null.
    static bool Gone(Object o) => ReferenceEquals(o, null) || o.destroyed;
    public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : !Gone(b) && ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !Gone(o);
    public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
    public override int GetHashCode() => base.GetHashCode();

    public static Object Instantiate(Object original) => Copy(original, false, default, default);
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Copy(original, true, position, rotation);
    public static T Instantiate<T>(T original) where T : Object => (T)Copy(original, false, default, default);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Copy(original, true, position, rotation);

    public static void Destroy(Object obj) => Destroy(obj, 0f);
    public static void Destroy(Object obj, float t)
    {
        if (Gone(obj)) return;
        if ((obj as GameObject ?? (obj as Component)?.go)?.isAsset == true)
            Debug.LogError("Destroying assets is not permitted: " + obj.name);
        else EngineHost.QueueDestroy(obj, t);
    }

    // ---- copying ----

    static Object Copy(Object original, bool place, Vector3 pos, Quaternion rot)
    {
        if (Gone(original)) throw new ArgumentException("The Object you want to instantiate is null.");
        GameObject src = original as GameObject ?? (original as Component)?.gameObject;
        if (src == null)
        {
            var o = (Object)original.MemberwiseClone();
            o.destroyed = o.dying = false;
            o.name = original.name + "(Clone)";
            return o;
        }
        var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        GameObject root = CopyTree(src, map);
        foreach (var kv in map.ToArray())
            if (kv.Key is Component c && !(c is Transform))
                foreach (var f in CopiedFields(c.GetType()))
                    f.SetValue(kv.Value, Remap(f.GetValue(c), map));
        root.name = src.name + "(Clone)";
        Transform t = root.transform;
        t.localPosition = place ? pos : src.transform.position;
        t.localRotation = place ? rot : src.transform.rotation;
        EngineHost.Refresh(root);
        return original is GameObject ? root : (Object)map[original];
    }

    static GameObject CopyTree(GameObject s, Dictionary<object, object> map)
    {
        var g = new GameObject(s.name) { active = s.active };
        Transform st = s.transform, gt = g.transform;
        map[s] = g; map[st] = gt;
        gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale;
        foreach (var c in s.comps)
        {
            if (c is Transform) continue;
            var n = (Component)Activator.CreateInstance(c.GetType(), true);
            n.go = g; g.comps.Add(n); map[c] = n;
        }
        foreach (Transform ch in st.kids.ToArray())
            CopyTree(ch.gameObject, map).transform.Attach(gt);
        return g;
    }

    // References into the copied tree point at the copies; arrays and lists are new collections.
    static object Remap(object v, Dictionary<object, object> map)
    {
        switch (v)
        {
            case null: return null;
            case Object o: return map.TryGetValue(o, out var c) ? c : o;
            case UI.InputField.SubmitEvent e: return e.Copy();
            case Array a when a.Rank == 1:
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                return na;
            case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) nl.Add(Remap(x, map));
                return nl;
            default: return v;
        }
    }

    static readonly Dictionary<Type, FieldInfo[]> fieldCache = new();

    // Engine and plug-in types: every instance field not marked [NonSerialized].
    // Game types: public or [SerializeField] fields, except delegates and non-List generics.
    static FieldInfo[] CopiedFields(Type type)
    {
        if (fieldCache.TryGetValue(type, out var fs)) return fs;
        var list = new List<FieldInfo>();
        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
        {
            bool engine = IsEngine(t.Assembly);
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                if (!engine)
                {
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    Type ft = f.FieldType;
                    if (typeof(Delegate).IsAssignableFrom(ft)) continue;
                    if (ft.IsGenericType && ft.GetGenericTypeDefinition() != typeof(List<>)) continue;
                }
                list.Add(f);
            }
        }
        return fieldCache[type] = list.ToArray();
    }

    static bool IsEngine(Assembly a) => a == typeof(Object).Assembly || a.GetName().Name == "Plugins";
}

public sealed class GameObject : Object
{
    [NonSerialized] internal readonly List<Component> comps = new();
    [NonSerialized] internal bool active = true, isAsset;
    [NonSerialized] readonly Transform tr;

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, Type.EmptyTypes) { }
    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        tr = new Transform { go = this };
        comps.Add(tr);
        EngineHost.scene.Add(this);
        foreach (var t in components) AddComponent(t);
    }

    public Transform transform => tr;
    public GameObject gameObject => this;
    public bool activeSelf => active;
    public bool activeInHierarchy => active && !destroyed && !dying && !isAsset && (tr.parent is null || tr.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        if (active == value || destroyed) return;
        active = value;
        EngineHost.Refresh(this);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    {
        if (type == typeof(Transform)) return tr;
        if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
        {
            Debug.LogError("AddComponent: " + type + " is not a component type");
            return null;
        }
        foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            foreach (var need in rc.types)
                if (need != null && GetComponent(need) is null) AddComponent(need);
        var c = (Component)Activator.CreateInstance(type, true);
        c.go = this;
        comps.Add(c);
        (c as MonoBehaviour)?.Sync();
        return c;
    }

    public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
    public Component GetComponent(Type type) => comps.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
    public T[] GetComponents<T>() => comps.Where(c => !c.destroyed).OfType<T>().ToArray();

    // Active objects of the scene, by name.
    public static GameObject Find(string name) => EngineHost.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

    public void SendMessage(string methodName) => SendMessage(methodName, null);

    // Calls the method, whatever its access, on every MonoBehaviour here: with the value if it
    // takes one parameter, without it if it takes none.
    public void SendMessage(string methodName, object value)
    {
        bool found = false;
        foreach (var mb in comps.OfType<MonoBehaviour>().ToArray())
        {
            if (mb.destroyed) continue;
            var ms = EngineHost.Methods(mb.GetType(), methodName);
            var m = ms.FirstOrDefault(x => x.GetParameters().Length == (value == null ? 0 : 1))
                    ?? ms.FirstOrDefault(x => x.GetParameters().Length <= 1);
            if (m == null) continue;
            found = true;
            var ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                object a = value;
                if (a == null) a = pt.IsValueType ? Activator.CreateInstance(pt) : null;
                else if (!pt.IsInstanceOfType(a) && a is IConvertible && pt.IsPrimitive) a = Convert.ChangeType(a, pt);
                args = new[] { a };
            }
            EngineHost.Call(m, mb, args);
        }
        // A missing receiver only logs a warning here, whereas Unity's default SendMessage, which
        // requires a receiver, logs an error.
        if (!found)
            Debug.LogWarning("SendMessage " + methodName + " has no receiver on " + name);
    }
}

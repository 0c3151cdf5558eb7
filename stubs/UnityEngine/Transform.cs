// Stand-in for the Unity engine: Transform (hierarchy and local/world position, rotation, scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
    Transform _parent;
    internal readonly List<Transform> kids = new();
    Vector3 lp, ls = Vector3.one;
    Quaternion lr = Quaternion.identity;

    internal Transform() { }

    public Vector3 localPosition { get => lp; set => lp = value; }
    public Quaternion localRotation { get => lr; set => lr = value; }
    public Vector3 localScale { get => ls; set => ls = value; }
    public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

    // World values compose the parents' translation, rotation and scale.
    public Vector3 position
    {
        get => _parent is null ? lp : _parent.TransformPoint(lp);
        set => lp = _parent is null ? value : _parent.InverseTransformPoint(value);
    }
    public Quaternion rotation
    {
        get => _parent is null ? lr : _parent.rotation * lr;
        set => lr = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    /// <summary>
    /// This multiplies the scales axis by axis and ignores any rotation between levels, unlike
    /// Unity, which takes lossyScale from the world matrix, so the two differ under a rotated
    /// parent with non-uniform scale.
    /// </summary>
    public Vector3 lossyScale => _parent is null ? ls : Vector3.Scale(_parent.lossyScale, ls);

    public Vector3 TransformPoint(Vector3 p)
    {
        Vector3 v = lp + lr * Vector3.Scale(ls, p);
        return _parent is null ? v : _parent.TransformPoint(v);
    }
    public Vector3 InverseTransformPoint(Vector3 p)
    {
        if (!(_parent is null)) p = _parent.InverseTransformPoint(p);
        return Div(Quaternion.Inverse(lr) * (p - lp), ls);
    }
    static float Div(float a, float b) => b == 0f ? 0f : a / b;
    static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));

    // Space.Self moves along the object's own axes.
    public void Translate(Vector3 v) => Translate(v, Space.Self);
    public void Translate(Vector3 v, Space relativeTo) => position += relativeTo == Space.World ? v : rotation * v;
    // Local axes.
    public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z);
    public void Rotate(float x, float y, float z) => lr = (lr * Quaternion.Euler(x, y, z)).normalized;

    // ---- hierarchy ----

    public Transform parent { get => _parent; set => SetParent(value, true); }
    public void SetParent(Transform p) => SetParent(p, true);
    public void SetParent(Transform p, bool worldPositionStays)
    {
        if (ReferenceEquals(p, _parent)) return;
        Vector3 wp = position, ws = lossyScale;
        Quaternion wr = rotation;
        Attach(p);
        if (worldPositionStays)
        {
            position = wp;
            rotation = wr;
            ls = p is null ? ws : Div(ws, p.lossyScale);
        }
        EngineHost.Refresh(gameObject);
    }
    // Re-links without keeping world values or running callbacks.
    internal void Attach(Transform p)
    {
        _parent?.kids.Remove(this);
        _parent = p;
        p?.kids.Add(this);
    }

    public int childCount => kids.Count;
    public Transform GetChild(int index) => kids[index];
    /// <summary>
    /// This walks a copy of the children, so reparenting during a foreach skips none, unlike Unity,
    /// which walks the live list by index.
    /// </summary>
    public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

    // "a/b/c": direct children by name at each step, inactive ones included.
    public Transform Find(string path)
    {
        Transform t = this;
        foreach (var part in path.Split('/'))
        {
            t = t.kids.Find(k => k.name == part);
            if (t is null) return null;
        }
        return t;
    }
}

// Stand-in for 2D Toolkit's UI: buttons (tk2dUIItem) sending messages on down, up and click, the
// UI manager with its per-frame input event and the host's touch entry, a scroll area and a mask.
using System;
using UnityEngine;

public struct tk2dUITouch
{
    public Vector2 position;
}

public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnDownMethodName;
    public string SendMessageOnUpMethodName;
    public string SendMessageOnClickMethodName;

    internal tk2dUITouch touch;

    public tk2dUITouch Touch { get { return touch; } }

    internal void Send(string method)
    {
        if (string.IsNullOrEmpty(method)) return;
        GameObject target = sendMessageTarget != null ? sendMessageTarget : gameObject;
        target.SendMessage(method, this);
    }
}

public class tk2dUIManager : MonoBehaviour
{
    public static tk2dUIManager Instance;

    [field: NonSerialized] public event Action OnInputUpdate;

    static tk2dUIItem pressed;
    static Vector2 touchPos;

    void Awake() { Instance = this; }

    void Update()
    {
        if (OnInputUpdate != null) OnInputUpdate();
    }

    // Host: put a finger down on a button. False (nothing sent) when its object is not active in
    // the hierarchy or its collider is disabled. A touch still held is released first.
    public static bool Press(tk2dUIItem item, Vector2 screenPos)
    {
        if (pressed != null) Release();
        if (item == null || !item.gameObject.activeInHierarchy) return false;
        var col = item.GetComponent<Collider>();
        if (col != null && !col.enabled) return false;
        pressed = item;
        touchPos = screenPos;
        item.touch.position = screenPos;
        Input.SetMouse(new Vector3(screenPos.x, screenPos.y, 0), true);
        item.Send(item.SendMessageOnDownMethodName);
        return true;
    }

    // Host: move the held finger.
    public static void Move(Vector2 screenPos)
    {
        touchPos = screenPos;
        if (pressed != null) pressed.touch.position = screenPos;
        Input.SetMouse(new Vector3(screenPos.x, screenPos.y, 0), pressed != null);
    }

    // Host: lift the finger; the held button gets up, then click.
    public static void Release()
    {
        Input.SetMouse(new Vector3(touchPos.x, touchPos.y, 0), false);
        tk2dUIItem item = pressed;
        pressed = null;
        if (item == null || !item.gameObject.activeInHierarchy) return;
        item.Send(item.SendMessageOnUpMethodName);
        item.Send(item.SendMessageOnClickMethodName);
    }

}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public float Value { get; set; }
    public float ContentLength { get; set; }
}

public class tk2dUIMask : MonoBehaviour
{
    public Vector2 size = new Vector2(1, 1);
    public void Build() { }
}

// Stand-in for the Unity engine's UI module (namespace UnityEngine.UI): text, image, input field,
// mask and canvas group, holding values only.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI;

public class Graphic : Behaviour
{
    public Color color { get; set; } = Color.white;
}

public class Text : Graphic
{
    public string text { get; set; } = "";
}

public class Image : Graphic
{
    public Sprite sprite { get; set; }
    Sprite _override;
    // Shows the override when set, else the sprite.
    public Sprite overrideSprite { get => _override ? _override : sprite; set => _override = value; }
    float fill = 1f;
    public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
}

public class Mask : Behaviour { }

public class CanvasGroup : Behaviour
{
    public float alpha { get; set; } = 1f;
}

public class InputField : Behaviour
{
    string _text = "";
    public string text { get => _text; set => _text = value ?? ""; }
    public SubmitEvent onEndEdit = new SubmitEvent();

    // Listeners called with the text when an edit ends (the host fires it).
    public class SubmitEvent
    {
        readonly List<Action<string>> listeners = new();
        public void AddListener(Action<string> call) => listeners.Add(call);
        public void RemoveListener(Action<string> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(string value) { foreach (var l in listeners.ToArray()) l(value); }
        internal SubmitEvent Copy() { var e = new SubmitEvent(); e.listeners.AddRange(listeners); return e; }
    }
}

/*
 * Drives the game from outside: Start resets the engine, loads the views and runs a tenth of a
 * second, and every method that looks at screens walks what OpenScreens yields, the screens in
 * GameManager.SceneList from the top down. Tap, Drop, Type and Key feed a press, drag, text or key
 * into the engine and step it so the game reacts before the next command. Show reads the same
 * screens back as text, with popups, the loading state, the tip, the board and the piece. Start
 * must run before any screen lookup, since those go through UICamera.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads the game's views as Unity would load the first scene, runs frames and turns
/// commands into taps, drags, typed text and keys; tells what the open screens show.
/// </summary>
public static class Host
{
    public static GameObject UICamera;

    public static void Start()
    {
        EngineHost.Reset();
        UICamera = Views.Load();
        // A tenth of a second of frames lets the loaded objects wake before the first command.
        EngineHost.Run(0.1f);
    }

    static IEnumerable<Transform> OpenScreens()
    {
        // Counts down so the screen opened last, the top one, comes first; Tap's first match and
        // Show's order both follow from this.
        for (int i = GameManager.SceneList.Count - 1; i >= 0; i--)
        {
            yield return UICamera.transform.Find(GameManager.SceneList[i].ToString());
        }
    }

    /// <summary>
    /// The active components under t; what is scaled to nothing is not seen.
    /// </summary>
    static List<T> Find<T>(Transform t, List<T> found) where T : Component
    {
        // A hidden node, or one with x or y scale 0, cuts off its whole subtree because the
        // recursion below never runs; a zero z scale still counts as seen.
        if (!t.gameObject.activeInHierarchy || t.localScale.x == 0 || t.localScale.y == 0) return found;
        T c = t.GetComponent<T>();
        if (c != null) found.Add(c);
        foreach (Transform child in t) Find(child, found);
        return found;
    }

    public static List<T> InScreens<T>() where T : Component
    {
        List<T> found = new List<T>();
        foreach (Transform screen in OpenScreens()) Find(screen, found);
        return found;
    }

    static Vector2 ScreenPoint(Vector3 world)
    {
        return GameManager.Instance.UICamera.WorldToScreenPoint(world);
    }

    /// <summary>
    /// Presses and releases the button so named in the open screens, top first.
    /// </summary>
    public static bool Tap(string name)
    {
        foreach (tk2dUIItem item in InScreens<tk2dUIItem>())
        {
            // If Press refuses, the loop goes on to the next button of that name, lower down or in
            // a lower screen.
            if (item.name == name && tk2dUIManager.Press(item, ScreenPoint(item.transform.position)))
            {
                // A step between press and release gives the press its own frame; the 0.1 s run
                // after lets the screen react.
                EngineHost.Step();
                tk2dUIManager.Release();
                EngineHost.Run(0.1f);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Drags the current piece so that its first hex lands on MapArray[row][col], then lets go.
    /// The touch lands on the topmost button over the piece, as a finger would.
    /// </summary>
    public static bool Drop(int row, int col, float settle = 1f)
    {
        RandomHex rh = UIEvents.UICtrl;
        if (rh == null || !rh.gameObject.activeInHierarchy) return false;
        tk2dUIItem top = null;
        foreach (tk2dUIItem item in InScreens<tk2dUIItem>())
        {
            // Takes the enabled collider whose box, centred on the item, holds the piece centre: a
            // 2 by 2 box accepts an offset of (0.9, 0.5) but not (1.1, 0); of several, the
            // smallest z wins.
            Vector3 d = item.transform.position - rh.transform.position;
            BoxCollider box = item.GetComponent<BoxCollider>();
            if (box != null && box.enabled && Mathf.Abs(d.x) < box.size.x / 2 && Mathf.Abs(d.y) < box.size.y / 2
                && (top == null || item.transform.position.z < top.transform.position.z))
            {
                top = item;
            }
        }
        if (top == null || !tk2dUIManager.Press(top, ScreenPoint(rh.transform.position))) return false;
        EngineHost.Step();
        // Shifts the aim so hex 0 rather than the piece centre meets the cell: a cell at (1, 2)
        // with hex 0 lying 0.4 left of the centre gives (1.4, 2).
        Vector3 target = GameManager.MapArray[row][col].transform.position - (rh.mHex[0].transform.position - rh.transform.position);
        tk2dUIManager.Move(ScreenPoint(target - new Vector3(0, 1.5f, 0)));
        // The 0.75 s of moving lets each Hexagon pick its nearest open cell before the release;
        // settle then covers the placing and any merge chain, which pauses 0.25 s per step.
        EngineHost.Run(0.75f);
        tk2dUIManager.Release();
        EngineHost.Run(settle);
        return true;
    }

    public static bool Type(string name, string text)
    {
        foreach (InputField input in InScreens<InputField>())
        {
            if (input.name == name && input.enabled)
            {
                // Setting text does not raise onEndEdit, so it is invoked by hand as if editing
                // ended; only the first enabled field of that name is filled.
                input.text = text;
                input.onEndEdit.Invoke(text);
                EngineHost.Step();
                return true;
            }
        }
        return false;
    }

    public static void Key(KeyCode key)
    {
        Input.PressKey(key);
        // One step so scripts that poll GetKeyDown, such as GameManager.Update for Escape, can see
        // the key.
        EngineHost.Step();
    }

    /// <summary>
    /// The open screens top first with their texts and buttons, the toast, the board and the piece.
    /// </summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        foreach (Transform screen in OpenScreens())
        {
            sb.AppendLine("[" + screen.name + "]");
            foreach (TextMesh tm in Find(screen, new List<TextMesh>()))
            {
                // Empty and fully transparent labels are left out; line breaks become spaces so
                // each label keeps to one output line.
                if (!string.IsNullOrEmpty(tm.text) && tm.color.a > 0) sb.AppendLine("  " + tm.name + ": " + tm.text.Replace("\n", " "));
            }
            foreach (Text t in Find(screen, new List<Text>()))
            {
                if (!string.IsNullOrEmpty(t.text)) sb.AppendLine("  " + t.name + ": " + t.text.Replace("\n", " "));
            }
            foreach (InputField input in Find(screen, new List<InputField>()))
            {
                sb.AppendLine("  " + input.name + ": [" + input.text + "]");
            }
            List<string> buttons = new List<string>();
            foreach (tk2dUIItem item in Find(screen, new List<tk2dUIItem>()))
            {
                BoxCollider box = item.GetComponent<BoxCollider>();
                // A button with no collider is listed; one whose collider is disabled is not.
                if (box == null || box.enabled) buttons.Add(item.name);
            }
            sb.AppendLine("  buttons: " + string.Join(" ", buttons));
        }
        List<string> popups = new List<string>();
        foreach (GameObject go in EngineHost.SceneObjects)
        {
            AddScore a = go.GetComponent<AddScore>();
            if (a == null || !go.activeInHierarchy) continue;
            // A combo shows its sprite name from the sixth character on; otherwise the badge's
            // text, if any.
            if (a.ComboSp.enabled) popups.Add("combo " + a.ComboSp.sprite.name.Substring(5));
            else if (!string.IsNullOrEmpty(a.gt.text)) popups.Add(a.gt.text);
        }
        if (popups.Count > 0) sb.AppendLine("popups: " + string.Join(" ", popups));
        if (GameManager.Instance.Loading.activeSelf) sb.AppendLine("Loading...");
        Text toast = GameManager.Instance.Tips.t;
        if (toast.gameObject.activeInHierarchy) sb.AppendLine("Tips: " + toast.text.Replace("\n", " "));
        // Board and piece are shown only while Classic or Battle is open.
        if (GameManager.SceneList.Contains(GameManager.SceneName.Classic) || GameManager.SceneList.Contains(GameManager.SceneName.Battle))
        {
            sb.AppendLine("board:");
            for (int j = 0; j < GameManager.MapArray.Length; j++)
            {
                // Pads by 7 minus the row length: with Length 4 the rows hold 4, 5, 6, 7, 6, 5, 4
                // cells, so the shortest rows get 3 spaces and the hex shape shows.
                sb.Append(' ', 7 - GameManager.MapArray[j].Length);
                foreach (SixMap.Map m in GameManager.MapArray[j]) sb.Append(m.Num + " ");
                sb.AppendLine();
            }
            RandomHex rh = UIEvents.UICtrl;
            if (rh != null && rh.gameObject.activeInHierarchy)
            {
                sb.Append("piece: style " + rh.CurrentStyle + ", " + rh.mHex[0].Num);
                if (rh.CurrentNum == 2) sb.Append(" " + rh.mHex[1].Num);
                sb.AppendLine(rh.transform.eulerAngles.z > 90 && rh.transform.eulerAngles.z < 270 ? " (turned)" : "");
            }
        }
        return sb.ToString();
    }
}

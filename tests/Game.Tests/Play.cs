using System.Linq;
using UnityEngine;
using SixMap;
using Xunit;

/// <summary>
/// A player's hands for the tests: starts the game from its views and plays it through the host.
/// </summary>
public static class Play
{
    /// <summary>
    /// Starts as a returning player (the tutorial and its round done: revive on) unless asked for a new one.
    /// </summary>
    public static void Start(bool newPlayer = false)
    {
        if (!newPlayer)
        {
            PlayerPrefs.SetInt("isnew", 0);
            PlayerPrefs.SetInt("Resurrection", 1);
        }
        Host.Start();
        Assert.True(Host.Tap("StartGame"));
    }

    public static void Tap(string name)
    {
        Assert.True(Host.Tap(name), "no button " + name);
    }

    public static void Wait(float seconds)
    {
        EngineHost.Run(seconds);
    }

    public static bool IsOpen(GameManager.SceneName sn)
    {
        return GameManager.SceneList.Contains(sn);
    }

    /// <summary>
    /// The tip on screen, or null.
    /// </summary>
    public static string Tip
    {
        get { return GameManager.Instance.Tips.t.gameObject.activeInHierarchy ? GameManager.Instance.Tips.t.text : null; }
    }

    /// <summary>
    /// The text of the label so named in the open screens, top first.
    /// </summary>
    public static string Text(string name)
    {
        return Host.InScreens<TextMesh>().First(t => t.name == name).text;
    }

    public static Map Cell(int row, int col)
    {
        return GameManager.MapArray[row][col];
    }

    /// <summary>
    /// Lays numbers on the board: "row,col=num" items.
    /// </summary>
    public static void Board(params string[] cells)
    {
        foreach (string c in cells)
        {
            string[] p = c.Split(',', '=');
            Cell(int.Parse(p[0]), int.Parse(p[1])).Num = int.Parse(p[2]);
        }
    }

    /// <summary>
    /// Deals the given piece to the player, as RandomHex would.
    /// </summary>
    public static RandomHex Piece(int style, int n0, int n1 = -1)
    {
        GameManager.MaxNum = 8;
        UIEvents.UICtrl.CheckAllowStyle();
        UIEvents.UICtrl.Appear(style, n0, n1);
        EngineHost.Run(0.2f);
        return UIEvents.UICtrl;
    }

    public static void Drop(int row, int col, float settle = 1f)
    {
        Assert.True(Host.Drop(row, col, settle), "could not drag the piece");
    }

    public static void NoErrors()
    {
        Assert.Empty(EngineHost.Exceptions);
    }
}

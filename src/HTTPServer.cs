using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// Requests to the game's server; the address comes from GAME_SERVER.
/// </summary>
public static class HTTPServer
{
    public const string DefaultServer = "http://127.0.0.1:8790";
    public const int ShareID = 9;
    public const int WinRankID = 10;

    /// <summary>
    /// Paths by id; the share page carries a query string, DataManager.GetShareUrl appends to it.
    /// </summary>
    private static readonly Dictionary<int, string> Paths = new Dictionary<int, string>
    {
        { ShareID, "/share?game=hexagon" },
        { WinRankID, "/winrank" },
    };

    public static string Server
    {
        get
        {
            string s = Environment.GetEnvironmentVariable("GAME_SERVER");
            return (string.IsNullOrEmpty(s) ? DefaultServer : s).TrimEnd('/');
        }
    }

    public static string GetUrl(int id)
    {
        return Server + Paths[id];
    }

    /// <summary>
    /// Win rank: the top rows into Ranks, the player's place into dataPlayer.wincountrank.
    /// </summary>
    public static void RequestWinRank(Action<DataArgs> callback)
    {
        string url = GetUrl(WinRankID) + "?accountid=" + WWW.EscapeURL(GameManager.LocalAccountID ?? string.Empty)
            + "&wincount=" + GameManager.BattleWin;
        GameManager.Instance.StartCoroutine(Request(url, callback));
    }

    /// <summary>
    /// Coroutine: shows Loading while waiting; on an error shows the network tip and does not call back.
    /// </summary>
    private static IEnumerator Request(string url, Action<DataArgs> callback)
    {
        GameManager.Instance.Loading.SetActive(true);
        WWW www = new WWW(url);
        yield return www;
        GameManager.Instance.Loading.SetActive(false);
        if (www.error != null)
        {
            Debug.Log(url + " " + www.error);
            GameManager.Instance.Tips.SetText(5);
            yield break;
        }
        callback(Read(www.text));
    }

    /// <summary>
    /// The whole reply into Data, each row of "ranks" into Ranks, "player" into dataPlayer.
    /// </summary>
    private static DataArgs Read(string json)
    {
        JObject reply = JObject.Parse(json);
        DataArgs da = ToArgs(reply);
        JArray ranks = reply["ranks"] as JArray;
        if (ranks != null)
        {
            foreach (JToken row in ranks)
                da.Ranks.Add(ToPlayer(row as JObject));
        }
        da.dataPlayer = ToPlayer(reply["player"] as JObject);
        return da;
    }

    private static DataArgs ToArgs(JObject jo)
    {
        DataArgs da = new DataArgs();
        da.Data = jo.ToObject<Dictionary<string, object>>();
        return da;
    }

    private static Player ToPlayer(JObject jo)
    {
        Player p = new Player();
        if (jo != null)
            p.SetData(ToArgs(jo));
        return p;
    }
}

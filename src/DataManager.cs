/*
 * Loads a name list, a sensitive-word list and two player tables from Resources into static lists.
 * It then uses those lists to hand out random names, filter names and build a share link. Init
 * must run before GetRandomName or CheckName, because both read only the lists it fills. Calling
 * Init a second time appends every entry again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class DataManager : MonoBehaviour
{
    public static List<string> Names = new List<string>();
    public static List<string> Sensitive = new List<string>();
    public static List<Player> CPList = new List<Player>();
    public static List<Player> BPList = new List<Player>();

    public static void Init()
    {
        string[] PlayerNames = Resources.Load<TextAsset>("PlayerName").text.Split('\n');
        foreach (string t in PlayerNames)
        {
            // Keeps only lines of 1 to 7 characters, so an empty line left by a trailing newline
            // is dropped.
            if (t.Length > 0 && t.Length < 8)
            {
                Names.Add(t);
            }
        }

        string[] SensitiveList = Resources.Load<TextAsset>("Sensitive").text.Split(',');
        foreach (string t in SensitiveList)
        {
            // Empty entries must be skipped: Contains with an empty string is always true, so a
            // single empty entry would make CheckName reject every name.
            if (t.Length > 0)
            {
                Sensitive.Add(t);
            }
        }


        TextAsset t1 = Resources.Load("CPData") as TextAsset;
        string[] datas1 = t1.text.Split("\n"[0]);
        // Row 0 is skipped as a header and rows 1 to 500 are read, so the asset needs at least 501
        // lines. Columns are tab-separated: column 1 is the nickname, column 2 the gender (read
        // only for the first 50 rows) and column 3 the score.
        for (int i = 1; i <= 500; i++)
        {
            Player player = new Player();
            string[] strData = datas1[i].Replace("\\n", "\n").Split('\t');
            player.nickname = strData[1];
            if (i <= 50)
            {
                player.gender = (Player.GenderType)int.Parse(strData[2]);
            }
            player.score = int.Parse(strData[3]);
            CPList.Add(player);
        }
        // BPData has the same layout, but column 3 fills PKscore instead of score.
        TextAsset t2 = Resources.Load("BPData") as TextAsset;
        string[] datas2 = t2.text.Split("\n"[0]);
        for (int i = 1; i <= 500; i++)
        {
            Player player = new Player();
            string[] strData = datas2[i].Replace("\\n", "\n").Split('\t');
            player.nickname = strData[1];
            if (i <= 50)
            {
                player.gender = (Player.GenderType)int.Parse(strData[2]);
            }
            player.PKscore = int.Parse(strData[3]);
            BPList.Add(player);
        }
    }

    public static string GetRandomName()
    {
        // The int overload of Random.Range excludes its maximum, so indices run from 0 to Count-1,
        // and Names must not be empty.
        return Names[UnityEngine.Random.Range(0, Names.Count)];
    }

    public static bool CheckName(string name)
    {
        foreach (string item in Sensitive)
        {
            if (name.Contains(item))
            {
                Debug.Log(item + " " + name);
                return false;
            }
        }
        return true;
    }

    public static string GetShareUrl()
    {
        string url = HTTPServer.GetUrl(HTTPServer.ShareID) + "&accountid=" + GameManager.LocalAccountID;

        string[] strs = url.Split('?');

        // The text after the first '?' is UTF-8 encoded to Base64 and sent as the single parameter
        // x, so the account id appended above travels inside it.
        url = strs[0] + "?x=" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(strs[1]));

        return url;
    }

}

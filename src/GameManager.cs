/*
 * Holds the game's shared state as statics and switches screens: OpenScene and CloseScene keep
 * SceneList as a stack, last on top, and toggle the child named after each SceneName, while
 * ChangeTo clears everything and leaves one screen. The score and star properties raise
 * GameEventManager.TriggerCheckData with their DataID, and in Battle a rising score takes the
 * difference off the other side's HP. The player's lasting figures go through PlayerPrefs on each
 * access. Awake sets up DataManager, gives a player without an account an eight-digit id and a
 * random name, and applies any stored PK change; CreatMap lays a hex board and stores it as
 * MapArray or AIMapArray.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SixMap;

/// <summary>
/// The start of the game, on UICamera: opens and closes the screens under it, lays the board and
/// keeps every game figure; the player's lasting figures live in PlayerPrefs.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; Host and HTTPServer reach the camera, Tips and Loading through it.
    /// </summary>
    public static GameManager Instance;
    public Camera UICamera;
    public TipsCtrl Tips;
    public GameObject Loading;
    /// <summary>
    /// One sprite collection per skin, indexed by SkinID.
    /// </summary>
    public tk2dSpriteCollectionData[] Skins;
    public Map MapPrefab;

    /// <summary>
    /// Each name must match a child of this object, as screens are found by sn.ToString();
    /// Btn_OpenScene parses button names into it.
    /// </summary>
    public enum SceneName
    {
        Login, Title, Classic, Battle, Rank, Skin, DataScene, ShareUrl, Shop, Exchange, Finish, GiftDetail, VersionInfo, Exit, ReLogin
    }

    /// <summary>
    /// Cast to int these are the ids TriggerCheckData sends, so the order fixes each id.
    /// </summary>
    public enum DataID
    {
        CurrentScore, RubbishNum, ClassicRecord, OpponentScore, ClassisStarNum, CurrentStarNum, CoinNum, MyName, MyCity,
        BattleRecord, BattleWin, ClassicRank, BattleRank, HeadImage, MyGender, PKScore, PKWinCount, PKRank, MyAge
    }

    /// <summary>
    /// Open screens, the last one on top.
    /// </summary>
    public static List<SceneName> SceneList = new List<SceneName>();
    /// <summary>
    /// Kept at its old value when the last screen closes, until OpenScene sets it.
    /// </summary>
    public static SceneName CurrentScene;

    #region 棋盘
    /// <summary>
    /// Cells on each edge of the board; 4 gives 7 rows and 37 cells.
    /// </summary>
    public static int Length = 4;
    /// <summary>
    /// Distance between the centres of two neighbouring cells.
    /// </summary>
    public static float Clearance = 0.8f;
    public static Map[][] MapArray;
    /// <summary>
    /// The opponent's board, which cells with bo_AI search for neighbours.
    /// </summary>
    public static Map[][] AIMapArray;
    #endregion

    #region 本局数据
    /// <summary>
    /// Map.Compose raises this to n+2 when a merge makes n+1 at or above it: three 3s merged while
    /// MaxNum is 3 make it 5.
    /// </summary>
    public static int MaxNum = 3;
    public static int BuyRubbishNum;
    public static Sprite HeadImage;
    public static int SkinTrialID;
    public static int ShareReward = 20;

    static int currentScore, opponentScore, currentStarNum;
    /// <summary>
    /// In Battle the points one side scores come off the other side's HP.
    /// </summary>
    public static int CurrentScore
    {
        get { return currentScore; }
        set
        {
            // Only a rise costs HP: 10 to 25 takes 15 off P2Hp, while a drop such as a reset to 0
            // costs nothing.
            if (value > currentScore && SceneList.Contains(SceneName.Battle)) BattleCtrl.Instance.P2Hp -= value - currentScore;
            currentScore = value;
            GameEventManager.TriggerCheckData((int)DataID.CurrentScore);
        }
    }
    public static int OpponentScore
    {
        get { return opponentScore; }
        set
        {
            if (value > opponentScore && SceneList.Contains(SceneName.Battle)) BattleCtrl.Instance.P1Hp -= value - opponentScore;
            opponentScore = value;
            GameEventManager.TriggerCheckData((int)DataID.OpponentScore);
        }
    }
    public static int CurrentStarNum
    {
        get { return currentStarNum; }
        set { currentStarNum = value; GameEventManager.TriggerCheckData((int)DataID.CurrentStarNum); }
    }
    #endregion

    #region 玩家数据（PlayerPrefs）
    public static int RubbishNum { get { return PlayerPrefs.GetInt("ClassicRubbishNum", 3); } set { Save("ClassicRubbishNum", value, DataID.RubbishNum); } }
    public static int CoinNum { get { return PlayerPrefs.GetInt("coinnum", 0); } set { Save("coinnum", value, DataID.CoinNum); } }
    public static int ClassicRecord { get { return PlayerPrefs.GetInt("classicrecord", 0); } set { Save("classicrecord", value, DataID.ClassicRecord); GameEventManager.TriggerCheckData((int)DataID.ClassicRank); } }
    public static int ClassisStarNum { get { return PlayerPrefs.GetInt("classisstarnum", 0); } set { Save("classisstarnum", value, DataID.ClassisStarNum); } }
    /// <summary>
    /// Changing the score also signals PKRank, which is derived from it.
    /// </summary>
    public static int PKScore { get { return PlayerPrefs.GetInt("pkscore", 1000); } set { Save("pkscore", value, DataID.PKScore); GameEventManager.TriggerCheckData((int)DataID.PKRank); } }
    public static int PKWinCount { get { return PlayerPrefs.GetInt("pkwincount", 0); } set { Save("pkwincount", value, DataID.PKWinCount); } }
    public static int BattleRank { get { return PlayerPrefs.GetInt("battlerank", 0); } set { Save("battlerank", value, DataID.BattleRank); } }
    public static int BattleRecord { get { return PlayerPrefs.GetInt("battlerecord", 0); } }
    /// <summary>
    /// The wins that the server ranks are the Battle wins.
    /// </summary>
    public static int BattleWin { get { return PKWinCount; } }
    public static int MyGender { get { return PlayerPrefs.GetInt("mygender", 0); } set { Save("mygender", value, DataID.MyGender); } }
    public static int MyAge { get { return PlayerPrefs.GetInt("myage", 18); } set { Save("myage", value, DataID.MyAge); } }
    public static string MyName
    {
        get { return PlayerPrefs.GetString("myname"); }
        set { PlayerPrefs.SetString("myname", value); GameEventManager.TriggerCheckData((int)DataID.MyName); }
    }
    public static string MyCity { get { return PlayerPrefs.GetString("mycity"); } }
    public static string LocalAccountID { get { return PlayerPrefs.GetString("accountid"); } }
    public static int DailyGiftNum { get { return PlayerPrefs.GetInt("dailygiftnum", 0); } set { PlayerPrefs.SetInt("dailygiftnum", value); } }
    public static int DailyGiftTime { get { return PlayerPrefs.GetInt("dailygifttime", 0); } set { PlayerPrefs.SetInt("dailygifttime", value); } }
    public static int AdTimes { get { return PlayerPrefs.GetInt("adtimes", 0); } set { PlayerPrefs.SetInt("adtimes", value); } }
    public static bool IsNoAd { get { return PlayerPrefs.GetInt("isnoad", 0) == 1; } set { PlayerPrefs.SetInt("isnoad", value ? 1 : 0); } }
    public static bool isNew { get { return PlayerPrefs.GetInt("isnew", 1) == 1; } set { PlayerPrefs.SetInt("isnew", value ? 1 : 0); } }
    /// <summary>
    /// The selected skin as a power of two; MySkinList holds the owned ones as bits, skin 0 from the start.
    /// </summary>
    public static int MySelectSkin { get { return PlayerPrefs.GetInt("myselectskin", 1); } set { PlayerPrefs.SetInt("myselectskin", value); } }
    public static int MySkinList { get { return PlayerPrefs.GetInt("myskinlist", 1); } set { PlayerPrefs.SetInt("myskinlist", value); } }
    /// <summary>
    /// Log base 2 of the selected bit: MySelectSkin 4 gives skin 2.
    /// </summary>
    public static int SkinID { get { return (int)Mathf.Log(MySelectSkin, 2); } }

    /// <summary>
    /// Place among the rivals' classic scores.
    /// </summary>
    public static int ClassicRank { get { return DataManager.CPList.FindAll(p => p.score > ClassicRecord).Count + 1; } }
    /// <summary>
    /// One plus the rivals strictly ahead, so ties share a place: rivals at 900, 800 and 800 put a
    /// score of 800 second.
    /// </summary>
    public static int PKRank { get { return DataManager.BPList.FindAll(p => p.PKscore > PKScore).Count + 1; } }

    static void Save(string key, int value, DataID id)
    {
        PlayerPrefs.SetInt(key, value);
        GameEventManager.TriggerCheckData((int)id);
    }
    #endregion

    public static bool IsGame()
    {
        // Only the exact string "false" makes this false; a missing key counts as true.
        return PlayerPrefs.GetString("isgame") != "false";
    }

    #region 头像缓存
    static Dictionary<string, Sprite> HeadImages = new Dictionary<string, Sprite>();

    public static Sprite Get(string url)
    {
        Sprite sp;
        HeadImages.TryGetValue(url, out sp);
        return sp;
    }

    public static void Set(string url, Sprite sp)
    {
        HeadImages[url] = sp;
    }

    public void GetHeadImage(Player p, string size)
    {
        StartCoroutine(p.getHeadImage(size));
    }
    #endregion

    void Awake()
    {
        Instance = this;
        DataManager.Init();
        if (!PlayerPrefs.HasKey("accountid"))
        {
            // Eight digits, 10000000 to 99999999, since Range's int upper bound is excluded; the
            // id and a random name are written only once.
            PlayerPrefs.SetString("accountid", UnityEngine.Random.Range(10000000, 100000000).ToString());
            PlayerPrefs.SetString("myname", DataManager.GetRandomName());
        }
        // 上次对战没有打完：存下的积分变化补记一次
        if (PlayerPrefs.HasKey("PKPunish"))
        {
            // The stored change may be positive or negative, and deleting the key makes it apply
            // once; the setter also signals PKScore and PKRank.
            PKScore += PlayerPrefs.GetInt("PKPunish");
            PlayerPrefs.DeleteKey("PKPunish");
        }
    }

    void Start()
    {
        GameAddSet.instance.SetInit();
        // Start runs after Awake, so DataManager and the account exist when Login opens.
        OpenScene(SceneName.Login);
    }

    void Update()
    {
        // 返回键
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OpenScene(SceneName.Exit);
        }
    }

    public tk2dSpriteCollectionData GetSkin()
    {
        // Skins needs an entry for every SkinID a player can select.
        return Skins[SkinID];
    }

    #region 场景
    /// <summary>
    /// The screen is listed before it wakes, so its OnEnable already sees itself in SceneList.
    /// </summary>
    public void OpenScene(SceneName sn)
    {
        // Removing first moves an already open screen to the top instead of listing it twice.
        SceneList.Remove(sn);
        SceneList.Add(sn);
        CurrentScene = sn;
        transform.Find(sn.ToString()).gameObject.SetActive(true);
    }

    public void CloseScene(SceneName sn)
    {
        SceneList.Remove(sn);
        transform.Find(sn.ToString()).gameObject.SetActive(false);
        if (SceneList.Count > 0)
        {
            CurrentScene = SceneList[SceneList.Count - 1];
        }
    }

    public void ChangeTo(SceneName sn)
    {
        // ClearAll goes out first, and each Map cell destroys itself on it; ToArray copies the
        // list because CloseScene removes from it inside the loop.
        GameEventManager.TriggerClearAll();
        foreach (SceneName s in SceneList.ToArray())
        {
            CloseScene(s);
        }
        OpenScene(sn);
    }

    /// <summary>
    /// For the buttons named after the screen they open.
    /// </summary>
    void Btn_OpenScene(tk2dUIItem ui)
    {
        // A button name that is no SceneName makes Enum.Parse throw.
        OpenScene((SceneName)Enum.Parse(typeof(SceneName), ui.name));
    }
    #endregion

    /// <summary>
    /// Lays the cells as ShareCtrl.Awake lays its copy: rows of Length to 2*Length-1 cells around V.
    /// The Classic board comes back from PlayerPrefs when ClassicCtrl reads the record.
    /// </summary>
    public void CreatMap(Vector3 V, RandomHex rh, Transform parent, bool isAI)
    {
        Map[][] maps = new Map[Length * 2 - 1][];
        // V0 is the first cell of row 0: (Length-1)/2 cells left of V and Length-1 row heights of
        // Clearance/2*1.71 up; Length 4 and Clearance 0.8 give V + (-1.2, 2.052).
        Vector3 V0 = V + new Vector3(-(Length - 1) / 2f * Clearance, (Clearance / 2f * 1.71f) * (Length - 1), 0);
        Vector3 target2 = V0;
        for (int j = 0; j < Length * 2 - 1; j++)
        {
            // Rows grow from Length to 2*Length-1 cells and shrink back: 4, 5, 6, 7, 6, 5, 4.
            maps[j] = new Map[j < Length ? Length + j : 3 * Length - 2 - j];
            for (int i = 0; i < maps[j].Length; i++)
            {
                Vector3 target;
                if (j < Length)
                {
                    // Each upper row starts half a cell further left and one row height lower; the
                    // middle row's first cell is kept as the anchor for the rows below.
                    target = new Vector3(V0.x - (Clearance / 2f) * j + Clearance * i, V0.y - j * Clearance / 2f * 1.71f, V0.z);
                    if (j == Length - 1 && i == 0)
                    {
                        target2 = target;
                    }
                }
                else
                {
                    // Below the middle each row starts half a cell further right, so the board
                    // narrows again.
                    target = new Vector3(target2.x + (Clearance / 2f) * (j + 1 - Length) + Clearance * i, target2.y - (j + 1 - Length) * Clearance / 2f * 1.71f, V0.z);
                }
                maps[j][i] = Instantiate(MapPrefab, target, Quaternion.identity);
                maps[j][i].transform.parent = parent;
                DateSetting.SetLocalPositionZ(maps[j][i].transform, 0);
                // Map.Neighbour compares these laid positions, not the live transforms, to find
                // touching cells.
                maps[j][i].Pos = target;
                maps[j][i].bo_AI = isAI;
                // 新手教学：格子由 TeachCtrl 逐个开放
                if (isNew && CurrentScene == SceneName.Classic && !isAI)
                {
                    // With its collider off a cell is not Bo_Open, so no Hexagon picks it.
                    maps[j][i].GetComponent<Collider>().enabled = false;
                    maps[j][i].tk2dsp.GetComponent<Renderer>().enabled = false;
                }
            }
        }
        if (isAI)
        {
            AIMapArray = maps;
            // The opponent board is stored and never restored from the record.
            return;
        }
        MapArray = maps;
        // MapArray is set first because ReadRecord walks it; each cell it fills writes the record
        // back, since a Classic cell saves on every Num change.
        if (CurrentScene == SceneName.Classic && ClassicCtrl.bo_readRecord && PlayerPrefs.HasKey(Map.RecordKey))
        {
            Map.ReadRecord();
        }
    }
}

/*
 * Builds and shows 50-row classic and battle leaderboards, plus a summary line with the local
 * player's rank and score. Opening the panel shows the classic tab. Each tab method resets the
 * scroll area, switches which container and tab button are live, and merges the local player into
 * the cached ranking list. It then starts a coroutine that spawns one row per frame into the
 * visible container. That coroutine ends once its container is hidden, so switching tabs halts a
 * half-filled list. ShowBattleRank2 instead fills the battle tab from an HTTP win-count ranking
 * callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using BelviNia.TJAndroid.Ads;

/// <summary>
/// 排行榜控制器
/// </summary>
public class RankCtrl : MonoBehaviour
{

    /// <summary>
    /// Scroll area shared by both lists; every tab switch resets its Value to 0 and sets its
    /// ContentLength from the row count.
    /// </summary>
    public tk2dUIScrollableArea ull;
    /// <summary>
    /// 第一个名次的位置
    /// </summary>
    public static float StartHeight = -0.0625f;
    /// <summary>
    /// 相邻两个名次之间的垂直距离
    /// </summary>
    public static float ClearanceHeight = -0.125f;
    /// <summary>
    /// 排行榜玩家预制体
    /// </summary>
    public RankPlayer rp;


    /// <summary>
    /// 经典模式玩家容器
    /// </summary>
    public Transform ClassicContent;
    /// <summary>
    /// 巅峰对决玩家容器
    /// </summary>
    public Transform BattleContent;

    /// <summary>
    /// 排行
    /// </summary>
    public TextMesh MyRank;
    /// <summary>
    /// 积分
    /// </summary>
    public TextMesh MyScore;

    /// <summary>
    /// 经典排行榜按钮
    /// </summary>
    public tk2dSprite Btn_showC;
    /// <summary>
    /// 巅峰排行榜按钮
    /// </summary>
    public tk2dSprite Btn_showB;


    /// <summary>
    /// Tab highlight marker, moved to x -1.589 for the classic tab and 1.655 for the battle tab.
    /// </summary>
    public Transform choose;

    private void OnEnable()
    {
        ShowClassicRank();
    }


    private void ShowClassicRank()
    {
        TJSDKBase.Instance.AnalyzeEvent("Rank_normal");
        MyRank.text = "-----";
        MyScore.text = "----";
        StopCoroutine("AddPlayer");
        StopCoroutine("SetHeadIm");
        // Raises the clear-all event before the new list is built.
        GameEventManager.TriggerClearAll();
        DateSetting.SetLocalPositionX(choose, -1.589f);
        // The active tab's button collider is turned off so it cannot be pressed again, and the
        // other tab's is turned on.
        Btn_showC.GetComponent<Collider>().enabled = false;
        Btn_showB.GetComponent<Collider>().enabled = true;
        ull.Value = 0;
        ClassicContent.gameObject.SetActive(true);
        BattleContent.gameObject.SetActive(false);
        DataArgs da = new DataArgs();
        // Slot i+1 takes CPList[i] above the player's rank, the local player at the rank itself,
        // and CPList[i-1] below it, so entries from the rank on shift down one place. With
        // ClassicRank 3: slots 1–2 are CPList[0–1], slot 3 is the player, slot 4 is CPList[2] and
        // slot 50 is CPList[48]. ClassicRank must be at least 1. CPList must hold 49 entries, or
        // 50 when the rank is past 50.
        for (int i = 0; i < 50; i++)
        {
            Player player = new Player();

            if (i + 1 < GameManager.ClassicRank)
            {
                player.scorerank = (i + 1);
                player.score = DataManager.CPList[i].score;
                player.gender = DataManager.CPList[i].gender;
                player.nickname = DataManager.CPList[i].nickname;

            }

            else if ((i + 1) == GameManager.ClassicRank)
            {
                player.scorerank =  (i + 1);
                player.score = GameManager.ClassicRecord;
                player.gender = (Player.GenderType)GameManager.MyGender;
                player.nickname = GameManager.MyName;
            }

            else
            {
                 player.scorerank =  (i+1);

                player.score = DataManager.CPList[i - 1].score;
                player.gender = DataManager.CPList[i-1].gender;
                player.nickname = DataManager.CPList[i - 1].nickname;
               
            }
           
            da.Ranks.Add(player);
        }
        // The coroutine is started only while this object is active, because Unity cannot start a
        // coroutine on an inactive GameObject.
        if (this.gameObject.activeSelf)
        {
            StartCoroutine(AddCPlayer(da));
            // Content length is row count times row spacing: 50 rows × 0.125 = 6.25 units.
            ull.ContentLength = -da.Ranks.Count * ClearanceHeight;
            // A record below this fixed threshold shows "500+" instead of the merged rank.
            if (GameManager.ClassicRecord < 144814)
            {
                MyRank.text ="500+";
            }
            else
            {
                MyRank.text = GameManager.ClassicRank.ToString();
            }

            MyScore.text = GameManager.ClassicRecord.ToString();
        }
    }

 
    /// <summary>
    /// Battle-tab counterpart of ShowClassicRank with the same steps. It merges DataManager.BPList
    /// with GameManager.PKRank and PKScore, and shows "500+" for a PK score below its own
    /// threshold.
    /// </summary>
    private void ShowBattleRank()
    {
        TJSDKBase.Instance.AnalyzeEvent("Rank_PK");
        MyRank.text = "-----";
        MyScore.text = "----";
        StopCoroutine("AddCPlayer");
        StopCoroutine("SetHeadIm");
        GameEventManager.TriggerClearAll();
        DateSetting.SetLocalPositionX(choose, 1.655f);
        Btn_showC.GetComponent<Collider>().enabled = true;
        Btn_showB.GetComponent<Collider>().enabled = false;
        ull.Value = 0;
        ClassicContent.gameObject.SetActive(false);
        BattleContent.gameObject.SetActive(true);
        DataArgs da = new DataArgs();
        for (int i = 0; i < 50; i++)
        {
            Player player = new Player();

            if (i + 1 < GameManager.PKRank)
            {
                player.PKrank = (i + 1);
                player.PKscore = DataManager.BPList[i].PKscore;
                player.gender = DataManager.BPList[i].gender;
                player.nickname = DataManager.BPList[i].nickname;

            }

            else if ((i + 1) == GameManager.PKRank)
            {
                player.PKrank = (i + 1);
                player.PKscore = GameManager.PKScore;
                player.gender = (Player.GenderType)GameManager.MyGender;
                player.nickname = GameManager.MyName;
            }

            else
            {
                player.PKrank = (i + 1);

                player.PKscore = DataManager.BPList[i - 1].PKscore;
                player.gender = DataManager.BPList[i-1].gender;
                player.nickname = DataManager.BPList[i - 1].nickname;

            }

            da.Ranks.Add(player);
        }
        if (this.gameObject.activeSelf)
        {
            StartCoroutine(AddBPlayer(da));
            ull.ContentLength = -da.Ranks.Count * ClearanceHeight;
            if (GameManager.PKScore < 756)
            {
                MyRank.text = "500+";
            }
            else
            {
                MyRank.text = GameManager.PKRank.ToString();
            }

            MyScore.text = GameManager.PKScore.ToString();
        }
    }




    /// <summary>
    /// Alternative battle-tab fill that takes its rows from the server's win-count ranking instead
    /// of BPList; the summary shows the local win count.
    /// </summary>
    private void ShowBattleRank2()
    {
        MyRank.text = "-----";
        MyScore.text = "----";
        StopCoroutine("AddCPlayer");
        StopCoroutine("SetHeadIm");
        GameEventManager.TriggerClearAll();
        DateSetting.SetLocalPositionX(choose, 1.655f);
        Btn_showC.GetComponent<Collider>().enabled = true;
        Btn_showB.GetComponent<Collider>().enabled = false;
        ull.Value = 0;
        ClassicContent.gameObject.SetActive(false);
        BattleContent.gameObject.SetActive(true);

        // The callback can arrive after the panel has closed, so it rechecks activeSelf before
        // touching rows or text. The returned rank is stored in GameManager.BattleRank. A rank
        // above 9999 shows "9999+", -1 shows "not logged in", and any other value is shown as the
        // number.
        HTTPServer.RequestWinRank((DataArgs da) =>
        {
            if (this.gameObject.activeSelf)
            {
                StartCoroutine(AddBPlayer(da));
                ull.ContentLength = -da.Ranks.Count * ClearanceHeight;
                GameManager.BattleRank = da.dataPlayer.wincountrank;
                if (GameManager.BattleRank>9999)
                {
                    MyRank.text = "9999+";
                }
                else if (GameManager.BattleRank == -1)
                {
                    MyRank.text = "未登录";
                }
                else
                {
                    MyRank.text = GameManager.BattleRank.ToString();
                }

                MyScore.text = GameManager.BattleWin.ToString();
            }
        });
    }

    /// <summary>
    /// 经典模式不断添加玩家
    /// </summary>
    /// <param name="da"></param>
    /// <returns></returns>
    IEnumerator AddCPlayer(DataArgs da)
    {
        
        // Spawns one RankPlayer row per frame (yield return 1 waits a frame) so 50 rows are not
        // built in a single frame. The loop ends as soon as the classic container is hidden, which
        // is how a tab switch stops it.
        foreach (Player player in da.Ranks)
        {
            if (!ClassicContent.gameObject.activeSelf)
                break;
            // Each row is created at (0,-20,0), then parented under the active container before
            // Set fills in rank, gender, name and score.
            RankPlayer _rp = Instantiate(rp, new Vector3(0, -20, 0), Quaternion.identity);
            if (_rp != null)
            {
                if (ClassicContent.gameObject.activeSelf)
                {
                    _rp.transform.parent = ClassicContent;
                    _rp.Set(player.scorerank, (int)player.gender, player.nickname, player.score);
                }
                else
                {
                    _rp.transform.parent = BattleContent;
                    _rp.Set(player.PKrank, (int)player.gender, player.nickname, player.PKscore);
                }
            }
            yield return 1;
        }
    }
    /// <summary>
    /// 巅峰对决模式 不断添加玩家
    /// </summary>
    /// <param name="da"></param>
    /// <returns></returns>
    IEnumerator AddBPlayer(DataArgs da)
    {

        // Battle-tab version of AddCPlayer. It ends once BattleContent is hidden and, while
        // ClassicContent stays hidden, uses the PK rank and PK score fields.
        foreach (Player player in da.Ranks)
        {
            if (!BattleContent.gameObject.activeSelf)
                break;
            RankPlayer _rp = Instantiate(rp, new Vector3(0, -20, 0), Quaternion.identity);
            if (_rp != null)
            {
                if (ClassicContent.gameObject.activeSelf)
                {
                    _rp.transform.parent = ClassicContent;
                    _rp.Set(player.scorerank, (int)player.gender, player.nickname, player.score);
                }
                else
                {
                    _rp.transform.parent = BattleContent;
                    _rp.Set(player.PKrank, (int)player.gender, player.nickname, player.PKscore);
                }
            }
            yield return 1;
        }
    }

    /// <summary>
    /// Polls once per frame until the player's head image is set, then applies it if the row still
    /// exists. In Unity a destroyed RankPlayer compares equal to null, so a row removed in the
    /// meantime is skipped.
    /// </summary>
    IEnumerator SetHeadIm(Player p, RankPlayer rp)
    {
        while (p.headImage == null)
            yield return 1;
        if (rp != null)
        {
            rp.SetHeadIm(p.headImage);
        }
    }

    private void OnDisable()
    {
        StopCoroutine("AddCPlayer");
        StopCoroutine("AddBPlayer");
        StopCoroutine("SetHeadIm");
    }
    
    void BtnDown()
    {
        MusicCtrl.Instance.Play(9, false);
    }
    
    /// <summary>
    /// Raises the clear-all event, then closes whichever scene GameManager reports as current.
    /// </summary>
    void Close()
    {
        GameEventManager.TriggerClearAll();
        GameManager.Instance.CloseScene(GameManager.CurrentScene);
    }
}

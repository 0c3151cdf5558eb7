/*
 * Runs one two-player match: it holds both players' health, alternates timed turns, and ends the
 * match with a win or a loss before opening the finish scene. Enabling the object builds the map
 * and background and resets health and counters, and half a second later Begin picks who moves
 * first at random. Setting bo_MyTurn restarts the ReadTime coroutine, which enables the player's
 * controls or calls BP.Action, counts down, and on timeout costs the mover health and passes the
 * turn. The health setters redraw the bars and call GameOver at zero while bo_Start is true;
 * GameOver clears bo_Start, which stops later turn changes and countdowns.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 对战模式控制中心
/// </summary>
public class BattleCtrl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; RandomHex uses it to stop the countdown and to pass the turn.
    /// </summary>
    public static BattleCtrl Instance;
    /// <summary>
    /// Also scales the health bars and the timeout penalty of InitHP / 5, which is 20 at 100.
    /// </summary>
    public static int InitHP = 100;//初始血量
    public static float InitReadTime = 15;//每回合最长时间

    public Transform Player1;
    public Transform Player2;
    public Image P1HeadIm;

    public TextMesh T_P1hp;
    public int P1Hp
    {
        get { return p1hp; }
        set
        {
            // Clamped at zero, so a hit of 30 at 20 health leaves 0. At 80 health the front bar's
            // clip width is 80 / 100 = 0.8.
            p1hp = Mathf.Max(value, 0);
            T_P1hp.text = p1hp.ToString();
            HpClipped1[0].ClipRect = new Rect(0, 0, (float)p1hp / InitHP, 1);

            // The trailing bar catches up 0.3 s after the last change. Cancelling first means
            // several quick hits start one tween rather than one each.
            CancelInvoke("CheckHP");
            Invoke("CheckHP", 0.3f);

            // Only a running match can end here, so Initial can reset health without ending
            // anything.
            if (p1hp == 0 && bo_Start)
            {
                GameOver(false);
            }
        }
    }
    public TextMesh T_P2hp;
    public int P2Hp
    {
        get { return p2hp; }
        set
        {
            p2hp = Mathf.Max(value, 0);
            T_P2hp.text = p2hp.ToString();
            // Player 2's bar shrinks from the left by moving the clip start instead: at 80 health
            // x is 1 - 0.8 = 0.2.
            HpClipped2[0].ClipRect = new Rect(1 - (float)p2hp / InitHP, 0, 1, 1);

            CancelInvoke("CheckHP");
            Invoke("CheckHP", 0.3f);

            if (p2hp == 0 && bo_Start)
            {
                GameOver(true);
            }
        }
    }

    public tk2dClippedSprite[] HpClipped1;
    public tk2dClippedSprite[] HpClipped2;

    public int p1hp;
    public int p2hp;

    /// <summary>
    /// Tweens each bar's trailing sprite [1] over 0.5 s from its current extent to the front sprite
    /// [0]'s. iTween calls CheckHp1 or CheckHp2 by name with each value in between. A bar whose two
    /// sprites already match is left alone.
    /// </summary>
    private void CheckHP()
    {
        if (HpClipped1[1].ClipRect.width != HpClipped1[0].ClipRect.width)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", HpClipped1[1].ClipRect.width, "to", HpClipped1[0].ClipRect.width, "time", 0.5f,
                "onupdate", "CheckHp1"));
        }
        if (HpClipped2[1].ClipRect.x != HpClipped2[0].ClipRect.x)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", HpClipped2[1].ClipRect.x, "to", HpClipped2[0].ClipRect.x, "time", 0.5f,
                "onupdate", "CheckHp2"));
        }
    }

    private void CheckHp1(float value)
    {
        HpClipped1[1].ClipRect = new Rect(0, 0, value, 1);
    }

    private void CheckHp2(float value)
    {
        HpClipped2[1].ClipRect = new Rect(value, 0, 1, 1);
    }

    public BattlePlayer BP;
    public RandomHex rh;
    public RandomHex rh2;

    public GameObject HexCircle;
    public GameObject HexCircle2;

    public Transform MapCollection;

    public static int TurnNum = 0;
    public static float LeftConnectTime;

    public TextMesh TLCT;

    public float lefttime;
    public TextMesh T_lefttime;
    /// <summary>
    /// Backing field, true while the local player moves. Writing it directly skips the countdown
    /// restart that bo_MyTurn performs.
    /// </summary>
    public bool bo_turn = true;
    public bool bo_MyTurn
    {
        get
        {
            return bo_turn;
        }
        set
        {
            bo_turn = value;
            // Every assignment restarts the countdown, even one with the same value, but only once
            // bo_Start is set. Stopping by name first keeps a single ReadTime running.
            if (bo_Start)
            {
                StopCoroutine("ReadTime");
                StartCoroutine("ReadTime");
            }
        }
    }
    public float LeftTime
    {
        get
        {
            return lefttime;
        }
        set
        {
            lefttime = value;
            // Truncated to whole seconds with two digits, so 14.7 shows "14" and 5.2 shows "05".
            T_lefttime.text = ((int)lefttime).ToString("00");
        }
    }
    public static bool bo_Start = false;
    /// <summary>
    /// Seconds since the last ChangeTurn while the match runs; Update ends the match as a win when
    /// it reaches 20.
    /// </summary>
    private float SuccessTime = 0;

    public void StopReadTime()
    {
        StopCoroutine("ReadTime");
    }

    IEnumerator ReadTime()
    {
        rh.BtnCtrl.SetActive(false);
        iTween.ScaleTo(T_lefttime.gameObject, iTween.Hash(
            "y", 0, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
        // The 0.6 s wait lets the 0.5 s shrink finish before the label jumps to the mover's side.
        yield return new WaitForSeconds(0.6f);
        LeftTime = InitReadTime;
        if (bo_MyTurn)
        {
            T_lefttime.transform.position = new Vector3(-2.3f, -3.73f, 0);
            rh.BtnCtrl.SetActive(true);
        }
        else
        {
            T_lefttime.transform.position = new Vector3(2.7f, 3.73f, 0);
            BP.Action();
        }
        iTween.ScaleTo(T_lefttime.gameObject, iTween.Hash(
            "y", 1, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        yield return new WaitForSeconds(1);
        while (LeftTime > 0)
        {
            LeftTime -= Time.deltaTime;
            // Any non-null yield resumes on the next frame, so LeftTime drops by one frame's time
            // per step.
            yield return 1;
        }
        if (bo_MyTurn)
        {
            UIEvents.Instance.Cancel();
            UIEvents.UICtrl.CheckStyle(true);
            MusicCtrl.Instance.Play(10);
            P1Hp -= InitHP / 5;
            Shake(Player1);
        }
        else
        {
            BattlePlayer.Instance.Battlerh.CheckStyle(true);
            MusicCtrl.Instance.Play(10);
            P2Hp -= InitHP / 5;
            Shake(Player2);
        }
        GameManager.Instance.Tips.SetText(10);
        // If the penalty ended the match, GameOver has already cleared bo_Start, so ChangeTurn
        // does nothing.
        ChangeTurn();
    }

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        // Paired with the removal in OnDisable, so enabling the match again does not subscribe
        // twice.
        GameEventManager.GameOver += Finish;
        GameManager.Instance.CreatMap(new Vector3(0, 0, 0), rh, MapCollection, false);
        Initial();
    }

    void OnDisable()
    {
        MusicCtrl.Instance.StopBGM();
        GameEventManager.GameOver -= Finish;
        DateSetting.SetLocalScaleY(T_lefttime.transform, 0);
        SuccessTime = 0;
        bo_Start = false;
    }

    void Initial()
    {
        TurnNum = 0;
        CreatBG();
        // Recorded as a loss up front; only GameOver(true) replaces it with a positive value.
        PlayerPrefs.SetInt("PKPunish", -30);
        LeftConnectTime = 60;
        P1HeadIm.color = Color.white;
        GameManager.CurrentScore = 0;
        GameManager.OpponentScore = 0;
        GameManager.BuyRubbishNum = 0;
        NeedGold.text = "消耗" + Mathf.Pow(2, GameManager.BuyRubbishNum).ToString();
        // bo_Start is still false here, so restoring full health cannot trigger GameOver.
        P1Hp = InitHP;
        P2Hp = InitHP;
        BP.Init();
        PlayerInit();
        Invoke("Begin", 0.5f);
    }

    void Begin()
    {
        // bo_Start must be true before bo_MyTurn is assigned, or the setter would not start the
        // countdown.
        bo_Start = true;
        if (Random.value < 0.5f)
        {
            bo_MyTurn = true;
            GameManager.Instance.Tips.SetText(12);
        }
        else
        {
            bo_MyTurn = false;
            GameManager.Instance.Tips.SetText(11);
        }
    }

    void PlayerInit()
    {
        rh.BtnCtrl.SetActive(false);
        DateSetting.SetPositionZ(rh.transform, 0);
        rh.gameObject.SetActive(true);
    }

    void Finish()
    {
    }

    public void GameOver(bool success)
    {
        TJSDKBase.Instance.AnalyzeEventEnd("PK_mode");
        bo_Start = false;
        rh.BtnCtrl.SetActive(false);
        StopCoroutine("ReadTime");
        BattleBoard.bo_success = success;

        if (success)
        {
            // Integer Range excludes its upper bound, so a win stores a value from 20 to 29.
            PlayerPrefs.SetInt("PKPunish", Random.Range(20, 30));
        }
        else
        {
            PlayerPrefs.SetInt("PKPunish", -30);
        }

        StartCoroutine(MyFunction.DelayDo(() =>
        {
            GameManager.Instance.OpenScene(GameManager.SceneName.Finish);
        }, 1f));
    }

    void Update()
    {
        // The keys end a running match only, so a finished one keeps its result.
        if (bo_Start && Input.GetKeyDown(KeyCode.S))
        {
            GameOver(true);
        }

        if (bo_Start && Input.GetKeyDown(KeyCode.D))
        {
            GameOver(false);
        }

        // If 20 s pass without ChangeTurn resetting the clock, player 1 wins. A timed-out turn
        // reaches ChangeTurn after 0.6 + 1 + 15 = 16.6 s, which is inside the limit.
        if (bo_Start)
        {
            if (SuccessTime < 20)
            {
                SuccessTime += Time.deltaTime;
            }
            else
            {
                GameManager.Instance.Tips.SetText(13);
                SuccessTime = 0;
                GameOver(true);
            }
        }

        // Both circles turn clockwise at 90° per second, whether or not a match is running.
        HexCircle.transform.Rotate(0, 0, -90 * Time.deltaTime);
        HexCircle2.transform.Rotate(0, 0, -90 * Time.deltaTime);
    }

    public void Shake(Transform p)
    {
        // Skipped while any iTween runs on the player, so repeated hits do not stack shakes.
        if (iTween.Count(p.gameObject) == 0)
        {
            iTween.ShakePosition(p.gameObject, new Vector3(0.15f, 0.15f, 0), 0.2f);
        }
    }

    public void ChangeTurn()
    {
        if (bo_Start)
        {
            TurnNum++;
            SuccessTime = 0;
            bo_MyTurn = !bo_MyTurn;
        }
    }

    void CreatBG()
    {
        // Loads the prefab named after the skin, so SkinID 2 loads "BG/BG2". A new copy is made on
        // every Initial.
        Instantiate(Resources.Load("BG/BG" + GameManager.SkinID), transform.position, Quaternion.identity);
    }

    public TextMesh NeedGold; //下一次垃圾消耗
    static System.Action gv;

    void Btn_Rubbish()
    {
        TJSDKBase.Instance.AnalyzeEvent("Next", null);
        if (UIEvents.bo_move)
        {
            return;
        }

        int rubnum = (int)Mathf.Pow(2, GameManager.BuyRubbishNum);
        if (GameManager.CoinNum >= rubnum)
        {
            TJSDKBase.Instance.AnalyzeEconomy("battle模式垃圾桶", "1", "" + rubnum);
            GameEggsCtrl.instance.AddRubbishNum();
            GameManager.BuyRubbishNum++;
            GameManager.CoinNum -= rubnum;
            NeedGold.text = "消耗" + Mathf.Pow(2, GameManager.BuyRubbishNum).ToString();

            UIEvents.UICtrl.CheckStyle(true);
        }
        else
        {
            GameManager.Instance.Tips.SetText(4);
        }
    }

    void Btn_Back()
    {
        GameManager.Instance.ChangeTo(GameManager.SceneName.Title);
    }

    void BtnDown()
    {
        MusicCtrl.Instance.Play(9);
    }
}

/*
 * Runs the timed free-coin gift, allowing up to eight claims per calendar day. After each claim,
 * `GiftWaitTime` seconds are stored in `GameManager.DailyGiftTime`, and `ReduceGiftTime`, started
 * through `InvokeRepeating`, counts them down once a second. `OnEnable` resets the counters when
 * the stored date differs from today and otherwise resumes through `CheckGift`. Labels here, in
 * the shop and in `GiftDetailCtrl` are written together, and `Update` replays the gift animation
 * while a claim is ready. A separate ad-reward count in PlayerPrefs allows five rewards per
 * day-long window.
 */
using System;
using UnityEngine;

public class DailyGift : MonoBehaviour
{
    private tk2dSpriteAnimator tk2dAnim;
    public TextMesh LeftTime, shopLeftTime;
    /// <summary>
    /// Static, so the values are shared by every instance. `bo_readtime` is set while a countdown
    /// invoke is meant to be running, and `bo_get` while a claim is available.
    /// </summary>
    public static bool bo_readtime, bo_get = false;
    private int freeCoinTime;
    /// <summary>
    /// Seconds since the last animation pair; starting at 2 lets the first `Update` play it at
    /// once.
    /// </summary>
    private float cd = 2;
    /// <summary>
    /// The reward for the next claim, indexed by the current `DailyGiftNum`, and read by
    /// `RefreshTips`.
    /// </summary>
    private int[] coin_list = new int[] {10, 15, 20, 25, 35, 45, 65, 85};
    /// <summary>
    /// Seconds to wait after a claim before the next gift.
    /// </summary>
    public static int GiftWaitTime = 300;

    void Awake()
    {
        tk2dAnim = GetComponent<tk2dSpriteAnimator>();
    }

    void OnEnable()
    {
        if (PlayerPrefs.HasKey("freecoinstarttime"))
        {
            // The ad-coin count resets one day after the stored start time.
            if ((long.Parse(FreeCoinStartTime) + TimeSpan.TicksPerDay - DateTime.Now.Ticks) <= 0)
            {
                FreeCoinTime = 0;
                PlayerPrefs.DeleteKey("freecoinstarttime");
            }
        }
        // 新的一天重新计数
        string today = DateTime.Now.ToString("yyyyMMdd");
        // Any stored date other than today's starts a fresh day.
        if (PlayerPrefs.GetString("giftday") != today)
        {
            PlayerPrefs.SetString("giftday", today);
            CheckDailyGift();
        }
        else
        {
            CheckGift();
        }
    }

    void CheckDailyGift()
    {
        bo_get = false;

        // A wait time of 0 makes the first gift of the day claimable immediately.
        GameManager.DailyGiftNum = 0;
        GameManager.DailyGiftTime = 0;
        CheckGift();
        if (GameManager.DailyGiftNum < 8)
        {
            GetComponent<Renderer>().enabled = true;

            if (GameManager.DailyGiftTime == 0)
            {
                bo_get = true;
                LeftTime.text = "免费金币";
                shopLeftTime.text = "免费金币";
                GiftDetailCtrl.leftTime = "免费金币";
            }
            else if (!bo_readtime)
            {
                bo_readtime = true;
            }
        }
        else
        {
            CancelInvoke("ReduceGiftTime");
            LeftTime.text = "免费金币";
            shopLeftTime.text = "免费金币";
            GiftDetailCtrl.leftTime = "免费金币";
        }
    }

    void CheckGift()
    {
        bo_get = false;
        if (GameManager.DailyGiftNum < 8)
        {
            GetComponent<Renderer>().enabled = true;

            if (GameManager.DailyGiftTime == 0)
            {
                bo_get = true;
                LeftTime.text = "免费金币";
                shopLeftTime.text = "免费金币";
                GiftDetailCtrl.leftTime = "免费金币";
            }
            else if (!bo_readtime)
            {
                bo_readtime = true;
                // Cancelling first keeps a second repeating timer from running alongside an old
                // one.
                CancelInvoke("ReduceGiftTime");
                InvokeRepeating("ReduceGiftTime", 0, 1);
            }
        }
        else
        {
            CancelInvoke("ReduceGiftTime");
            LeftTime.text = "明日领取";
            shopLeftTime.text = "明日领取";
            GiftDetailCtrl.leftTime = "明日领取";
        }
    }

    void ReduceGiftTime()
    {
        if (GameManager.DailyGiftTime == 0)
        {
            bo_get = true;
            LeftTime.text = "免费金币";
            shopLeftTime.text = "免费金币";
            GiftDetailCtrl.leftTime = "免费金币";
            bo_readtime = false;
            CancelInvoke("ReduceGiftTime");
        }
        else
        {
            // Counts down one second and formats the result as mm:ss. For example, 300 becomes
            // 299, giving min 4 and sec 299−240 = 59, shown as "04:59".
            GameManager.DailyGiftTime -= 1;
            int min = GameManager.DailyGiftTime / 60;
            int sec = GameManager.DailyGiftTime - min*60;

            LeftTime.text = min.ToString("00") + ":" + sec.ToString("00");
            shopLeftTime.text = min.ToString("00") + ":" + sec.ToString("00");
            GiftDetailCtrl.leftTime = min.ToString("00") + ":" + sec.ToString("00");

            RefreshTips();
        }
    }

    void Update()
    {
        if (GameManager.DailyGiftNum >= 8)
            return;
        // When the animation is idle and 2 s have passed, the sprite is mirrored and replayed.
        // `cd` resets only after the flip to negative scale, so a flip back plays as soon as that
        // animation ends, and then the 2 s pause follows.
        if (bo_get)
        {
            if (!tk2dAnim.IsPlaying("Gift"))
            {
                if (cd < 2)
                {
                    cd += Time.deltaTime;
                }
                else
                {
                    transform.SetLocalScaleX(transform.localScale.x*-1);
                    tk2dAnim.Play("Gift");
                    if (transform.localScale.x < 0)
                        cd = 0;
                }
            }
        }
    }

    public void GetGiftBtn()
    {
        if (!bo_get)
        {
            if (GetComponent<Renderer>().enabled)
                GameManager.Instance.Tips.SetText(16);
        }
        else
        {
            int num = 0;
            bo_get = false;
            cd = 2;
            // The claim is counted before the switch, so the first claim of the day pays 10 and
            // the eighth pays 85.
            GameManager.DailyGiftNum++;
            GameManager.DailyGiftTime = GiftWaitTime;
            // The gift is counted first, so these amounts match coin_list one index lower.
            switch (GameManager.DailyGiftNum)
            {
                case 1:
                    num = 10;
                    break;
                case 2:
                    num = 15;
                    break;
                case 3:
                    num = 20;
                    break;
                case 4:
                    num = 25;
                    break;
                case 5:
                    num = 35;
                    break;
                case 6:
                    num = 45;
                    break;
                case 7:
                    num = 65;
                    break;
                case 8:
                    num = 85;
                    break;
            }
            if (num != 0)
            {
                GameManager.CoinNum += num;
                GameManager.Instance.Tips.SetText(1, num);
            }

            // After the eighth claim the timer stops and no further countdown starts until a new
            // day resets the count.
            if (GameManager.DailyGiftNum < 8)
            {
                GetComponent<Renderer>().enabled = true;

                if (!bo_readtime)
                {
                    bo_readtime = true;
                    InvokeRepeating("ReduceGiftTime", 0, 1);
                }
            }
            else
            {
                CancelInvoke("ReduceGiftTime");
                LeftTime.text = "明日领取";
                shopLeftTime.text = "明日领取";
                GiftDetailCtrl.leftTime = "明日领取";
            }
        }

        // The gift detail scene closes whether or not a coin was paid.
        GameManager.Instance.CloseScene(GameManager.SceneName.GiftDetail);
    }

    public void RefreshTips()
    {
        // The bounds check keeps `coin_list` from being indexed past its eight entries.
        if (GameManager.DailyGiftNum >= 0 && GameManager.DailyGiftNum < 8)
            GiftDetailCtrl.coinNum_text = coin_list[GameManager.DailyGiftNum].ToString();
        else
            GiftDetailCtrl.coinNum_text = "0";

        if (GameManager.DailyGiftNum >= 8)
        {
            GiftDetailCtrl.tips_text = "明天继续送金币!不见不散哦!";
            return;
        }
        else if (LeftTime.text.Equals("免费金币")||LeftTime.text.Equals("00:00"))
            GiftDetailCtrl.tips_text = "点击领取免费金币";
        else
            GiftDetailCtrl.tips_text = LeftTime.text + "分钟之后可领取" + coin_list[GameManager.DailyGiftNum] + "金币";

        GiftDetailCtrl.RefreshTips2();
    }

    private void GetDailyGift()
    {
        // Shows a rewarded ad through the SDK while fewer than five rewards have been earned. On
        // success it credits 50 coins, and it records the start time only for the first reward,
        // which anchors the day window checked in `OnEnable`.
        if (FreeCoinTime < 5)
        {
            TJSDKBase.Instance.AnalyzeEvent("ad_open_show");
            TJSDKBase.Instance.ShowIncent((result) =>
            {
                if (result)
                {
                    GameManager.Instance.Tips.SetText(1, 50);
                    GameManager.CoinNum += 50;
                    FreeCoinTime += 1;
                    if (!PlayerPrefs.HasKey("freecoinstarttime")) FreeCoinStartTime = DateTime.Now.Ticks.ToString();
                    TJSDKBase.Instance.AnalyzeEvent("ad_open_click");
                }
            });
        }
        else
        {
            GameManager.Instance.Tips.SetText(24);
        }
    }

    public int FreeCoinTime
    {
        // Reads PlayerPrefs on every get, so the count survives restarts; the backing field only
        // mirrors the last value read or written.
        get
        {
            freeCoinTime = PlayerPrefs.GetInt("freecointime", 0);
            return freeCoinTime;
        }
        set
        {
            freeCoinTime = value;
            PlayerPrefs.SetInt("freecointime", freeCoinTime);
        }
    }
    private string freeCoinStartTime = string.Empty;
    public string FreeCoinStartTime
    {
        // Holds the start time as a string of `DateTime` ticks; `OnEnable` parses it with
        // `long.Parse`.
        get
        {
            freeCoinStartTime = PlayerPrefs.GetString("freecoinstarttime");
            return freeCoinStartTime;
        }
        set
        {
            freeCoinStartTime = value;
            PlayerPrefs.SetString("freecoinstarttime", freeCoinStartTime);
        }
    }

    private void BtnDown()
    {
        if (GetComponent<Renderer>().enabled)
            MusicCtrl.Instance.Play(9);
    }

    private void Close()
    {
        GameManager.Instance.CloseScene(GameManager.SceneName.GiftDetail);
    }
}

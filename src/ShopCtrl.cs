/*
 * Coin shop panel: opening it scales the board in and waits for the ad location to become
 * available before showing the second gift button. Each buy button starts a payment, and a
 * successful payment grants coins. The first successful purchase of each pack grants double coins,
 * tracked per pack in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using BelviNia.TJAndroid.PayCenter;
using BelviNia.TJAndroid.Ads;
using System;
using BelviNia.TJAndroid.Analytics;

public class ShopCtrl : MonoBehaviour
{
    public static ShopCtrl Instance;
    public GameObject board;
    public GameObject tip;

    public DailyGift[] Bt_Gift;

    int state = -1;

    void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        iTween.ScaleTo(board, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        StartCoroutine("Adv_Btn");
    }

    /// <summary>
    /// Polls every 0.1 s while the ad state is UnInit or Close, then shows Bt_Gift[1]; it keeps
    /// waiting as long as the state stays that way.
    /// </summary>
    IEnumerator Adv_Btn()
    {
        while (TJSDKBase.Instance.GetAdLocState() == BelviNia.TJAndroid.Ads.AdLocation.AdLocState.UnInit ||
            TJSDKBase.Instance.GetAdLocState() == BelviNia.TJAndroid.Ads.AdLocation.AdLocState.Close)
            yield return new WaitForSeconds(0.1f);
        Bt_Gift[1].gameObject.SetActive(true);
    }

    private void OnDisable()
    {
        tip.SetActive(false);
        board.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// The button object's name is its price in yuan and must parse as an integer; the same name is
    /// used as the payment product ID.
    /// </summary>
    void Btn_Buy(tk2dUIItem ui)
    {

        switch (int.Parse(ui.name))
        {
            case 6:
                TJSDKBase.Instance.AnalyzeEvent("6_yuan");
                break;
            case 12:
                TJSDKBase.Instance.AnalyzeEvent("12_yuan");
                break;
            case 18:
                TJSDKBase.Instance.AnalyzeEvent("18_yuan");
                break;
            case 30:
                TJSDKBase.Instance.AnalyzeEvent("30_yuan");
                break;
            case 98:
                TJSDKBase.Instance.AnalyzeEvent("98_yuan");
                break;
        }


        int BuyGold = 0;
        Debug.Log(ui.name+ "游戏币");
        TJSDKBase.Instance.PayAndroid(ui.name, ui.name + "游戏币", ui.name + "游戏币", (bool result) =>
        {
            if (result)
            {
                {
                    // Without the PlayerPrefs flag the multiplier is 2 and the flag is then set,
                    // so only the first purchase of a pack is doubled. A first 12-yuan buy grants
                    // 1500 × 2 = 3000 coins, and later ones grant 1500. A name outside the five
                    // packs leaves BuyGold at 0 and grants nothing.
                    int times;
                    if (HasBought(ui.name+"游戏币"))
                    {
                        times = 1;
                    }
                    else
                    {
                        times = 2;
                        SetBought(ui.name + "游戏币");
                    }
                    switch (int.Parse(ui.name)) 
                    {
                        case 6:
                            BuyGold = 600;
                            TJSDKBase.Instance.AnalyzePay("6", "600游戏币", "600");
                            break;
                        case 12:
                            BuyGold = 1500;
                            TJSDKBase.Instance.AnalyzePay("12", "1500游戏币", "1500");
                            break;
                        case 18:
                            BuyGold = 2500;
                            TJSDKBase.Instance.AnalyzePay("18", "2500游戏币", "2500");
                            break;
                        case 30:
                            BuyGold = 4000;
                            TJSDKBase.Instance.AnalyzePay("30", "4000游戏币", "4000");
                            break;
                        case 98:
                            BuyGold = 13500;
                            TJSDKBase.Instance.AnalyzePay("98", "13500游戏币", "13500");
                            break;
                    }

                    GameManager.CoinNum +=  BuyGold * times;
                    GameManager.Instance.Tips.SetText(1, BuyGold * times, 0);
                }
            }
            else
            {
                // A failed payment shows tip 25 and grants no coins.
                GameManager.Instance.Tips.SetText(25, 0, 0);
            }
        });
    }

    void SetBought(string str)
    {
        PlayerPrefs.SetString(str, "true");
    }

    /// <summary>
    /// GetString returns an empty string for a missing key, which counts as not bought.
    /// </summary>
    bool HasBought(string str)
    {
        return PlayerPrefs.GetString(str).Equals("true");
    }
    void Close()
    {
        GameManager.Instance.CloseScene(GameManager.SceneName.Shop);
    }

    /// <summary>
    /// Shows the confirm tip and stores the state passed by the caller.
    /// </summary>
    public void OpenTip(int state)
    {
        tip.SetActive(true);
        this.state = state;
    }

    void Yes()
    {
       
    }
    void BtnDown()
    {
        MusicCtrl.Instance.Play(9, false);
    }
}

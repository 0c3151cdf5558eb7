/*
 * Drives the title menu. On enable it starts the tutorial for a new player, goes straight into
 * matching if bo_Matching was set, and polls the ad SDK to show or hide the gift button. Each
 * button handler logs an analytics event and then changes or opens a scene through GameManager.
 */
using UnityEngine;

using System.Collections;
using BelviNia.TJAndroid.Ads;
using BelviNia.TJAndroid.Details;
using System.Collections.Generic;
using BelviNia.TJAndroid.Api;
using BelviNia.TJAndroid.Login;

public class TitleCtrl : MonoBehaviour
{
    public TeachCtrl Teach;
    public GameObject MatchScene;
    public GameObject gift;
    public GameObject ShowTrial;
    /// <summary>
    /// Static flag read on enable to resume matching and cleared on every disable.
    /// </summary>
    public static bool bo_Matching = false;
    /// <summary>
    /// Seconds the match screen shows before the battle begins.
    /// </summary>
    public static float MatchTime = 2f;

    void OnEnable()
    {
        if(GameManager.isNew)
        {
            // Stage is reset before activation so the tutorial begins at its first step.
            TeachCtrl.Stage = 0;
            Teach.gameObject.SetActive(true);
        }
        GameEventManager.NewPlayer += NewPlayer;
        if (bo_Matching)
        { 
            BattleClick(); 
        }
        NewPlayer();
        StartCoroutine("ChangeAdv");
    }

    IEnumerator ChangeAdv()
    {
        // Polls every 0.1 s while the ad location is uninitialised or loading; after that Open
        // shows the gift, Close hides it, and any other state leaves it as it was.
        while (TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.UnInit
            || TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.Loading)
        {
            yield return new WaitForSeconds(0.1f);
        }
        if (TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.Open)
        {
            gift.gameObject.SetActive(true);
            Debug.Log("礼物开启");
        }
        if (TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.Close)
        {
            gift.gameObject.SetActive(false);
            Debug.Log("礼物关闭");
        }
    }

    void OnDisable()
    {
        GameEventManager.NewPlayer -= NewPlayer;
        bo_Matching = false;
    }

    void NewPlayer()
    {
        CheckTrialSkin();
    }

    /// <summary>
    /// ShowTrial is hidden on every enable and on each NewPlayer event.
    /// </summary>
    void CheckTrialSkin()
    {
        ShowTrial.SetActive(false);
    }

    void BtnDown()
    {
        MusicCtrl.Instance.Play(9, false);
    }

    void BattleClick()
    {
        TJSDKBase.Instance.AnalyzeEvent("PK", null);
        MatchScene.SetActive(true);
        // The match screen stays up for MatchTime, 2 s by default, before it is hidden and the
        // battle scene loads.
        StartCoroutine(MyFunction.DelayDo(() =>
        {
            MatchScene.SetActive(false);
            TJSDKBase.Instance.AnalyzeEventBegin("PK_mode");
            GameManager.Instance.ChangeTo(GameManager.SceneName.Battle);
        }, MatchTime));
    }

    void ClassicClick()
    {
        TJSDKBase.Instance.AnalyzeEvent("Normal", null);
        // Close freezes the tutorial finger before leaving for the classic scene.
        if(Teach.gameObject.activeSelf)
        {
            Teach.Close();
        }
        GameManager.Instance.ChangeTo(GameManager.SceneName.Classic);
        TJSDKBase.Instance.AnalyzeEventBegin("normal_mode");
    }

    void OpenRank()
    {
        TJSDKBase.Instance.AnalyzeEvent("Rank", null);
        GameManager.Instance.OpenScene(GameManager.SceneName.Rank);
    }

    void OpenSkin()
    {
        TJSDKBase.Instance.AnalyzeEvent("Skin", null);
        GameManager.Instance.ChangeTo(GameManager.SceneName.Skin);
    }

    void OpenData()
    {
        TJSDKBase.Instance.AnalyzeEvent("personal", null);
        GameManager.Instance.OpenScene(GameManager.SceneName.DataScene);
    }

    void OpenShareUrl()
    {
        GameManager.Instance.OpenScene(GameManager.SceneName.ShareUrl);
    }

    void OpenShop()
    {
        TJSDKBase.Instance.AnalyzeEvent("Shop", null);
        GameManager.Instance.OpenScene(GameManager.SceneName.Shop);
    }

    void OpenExchange()
    {
        Debug.Log("打开兑换界面");
        GameManager.Instance.OpenScene(GameManager.SceneName.Exchange);
    }

    void ShowVideo()
    {

    }
}

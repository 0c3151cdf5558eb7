/*
 * Game-over screen. On enable it shows an interstitial, clears the "adtimes" key, hides the cover,
 * board and text, and starts Appear. Appear fades the cover in, grows the board and fades the
 * title in. After 1.8 s it shows the share panel in classic mode or BattleBoard otherwise. It then
 * reverses the three tweens over 0.5 s, and AnimComplete marks the animation done. ReStart closes
 * this scene and fires GameRestart, and the other two buttons return to Title, Btn_Again also
 * asking for matching.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SixMap;
using BelviNia.TJAndroid.Ads;
 

public class FinishCtrl : MonoBehaviour {
	
	/// <summary>
	/// False while the screen animates and after it is disabled; set true only by the last tween's
	/// oncomplete.
	/// </summary>
	public static bool animFinished = false;
	public GameObject board;
	public TextMesh tm;
	public  GameObject cover;
    public ShareCtrl ShareTexture;
    public GameObject BattleBoard;

    private int showcount = 0;
	private List<Map> MapList = new List<Map>();


	void OnEnable () {

        TJSDKBase.Instance.ShowInsert(delegate ( bool result) {
            TJSDKBase.Instance.AnalyzeEvent("ad_Game_over");
        }, (BelviNia.TJIOS.CallBackInfo)null);
        //清除广告播报次数
        PlayerPrefs.DeleteKey("adtimes");
		animFinished = false;
        //经典模式播放音效
        if (GameManager.SceneList.Contains(GameManager.SceneName.Classic)) MusicCtrl.Instance.Play(0, false);
		// Stops tweens left from an earlier showing before the start values are reset.
		iTween.Stop(this.gameObject,true);
		cover.GetComponent<Renderer>().material.color = new Color(0,0,0,0);
		DateSetting.SetLocalScaleY(board.transform,0f);
		tm.color = new Color(1f,1f,1f,0f);
		StartCoroutine(Appear());
	}
	void OnDisable () {
		animFinished = false;
	}
	IEnumerator Appear () {
		tm.text = "游 戏 结 束";
		
		iTween.FadeTo(cover,1f,1f);
		iTween.ScaleTo(board,iTween.Hash("y",0.46f,
		                                 "time",1f,
		                                 "easetype",iTween.EaseType.linear));
		yield return new WaitForSeconds(0.3f);
        if (GameManager.SceneList.Contains(GameManager.SceneName.Classic)) {
            ShareTexture.gameObject.SetActive(true);
            // The share panel is reparented under this screen and placed at z 0 so it appears
            // here.
            ShareTexture.transform.parent = transform;
            DateSetting.SetLocalPositionZ(ShareTexture.transform, 0);
        }
        // iTween calls TextFade by name with values from 0 to 1, which become the text alpha.
        iTween.ValueTo(this.gameObject,iTween.Hash("from",0,
		                                           "to",1,
		                                           "time",1.3f,
		                                           "easetype",iTween.EaseType.linear,
		                                           "onupdate","TextFade"));
		yield return new WaitForSeconds(1.5f);
		ShowBoard();
		iTween.FadeTo(cover,0f,0.5f);
		// Fades out over 0.5 s together with the cover and text, and AnimComplete runs when the
		// text fade ends.
		iTween.ScaleTo(board,iTween.Hash("y",0,
		                                 "time",0.5f,
		                                 "easetype",iTween.EaseType.linear));
		iTween.ValueTo(this.gameObject,iTween.Hash("from",1,
		                                           "to",0,
		                                           "time",0.5f,
		                                           "easetype",iTween.EaseType.linear,
		                                           "onupdate","TextFade",
		                                           "oncomplete","AnimComplete"));
    }   
	
	void ShowBoard(){
		if (GameManager.SceneList.Contains(GameManager.SceneName.Classic))
        {               
                ShareTexture.Appear();
        }
        else{
            BattleBoard.SetActive(true);
        }
        showcount++;
		// The count runs 1, 2, 3 and returns to 0 on the fourth showing.
		if(showcount == 4) showcount = 0;
	}
	void TextFade (float value) {
		tm.color = new Color(0.8f,0.8f,0.8f,value);
	}
	void AnimComplete () {
		animFinished = true;
	}
	void ReStart () {
        TJSDKBase.Instance.AnalyzeEvent("restart");
        // Closes Finish before the restart event, so handlers such as ClassicCtrl.GameRestart run
        // with this screen already closed.
        GameManager.Instance.CloseScene(GameManager.SceneName.Finish);
		GameEventManager.TriggerGameRestart();
	}
	void Btn_Again () {
        TJSDKBase.Instance.AnalyzeEvent("restart");
        //匹配
        TitleCtrl.bo_Matching = true;
        GameManager.Instance.ChangeTo(GameManager.SceneName.Title);
    }
	void Btn_Back () {
        TJSDKBase.Instance.AnalyzeEvent("Restart");
		GameManager.Instance.ChangeTo(GameManager.SceneName.Title);
	}

	void BtnDown () {
		MusicCtrl.Instance.Play(9, false);
	}

	void Btn_Close()
	{
		ShareTexture.rateGo.SetActive(false);
	}

    void Btn_Rate()
    {
        TJSDKBase.Instance.RateGame(BelviNia.Rate.RateApp.Channel.qihoo);
        ShareTexture.rateGo.SetActive(false);
        PlayerPrefs.SetString("isgame", "false");
        // GetInt returns 0 when "RateState" is missing, so WaitRateStart also starts when the key
        // was never set.
        if (PlayerPrefs.GetInt("RateState") == 0)
        {
            GameAddSet.instance.WaitRateStart();
        }
    } 

}

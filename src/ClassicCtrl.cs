/*
 * Runs the classic mode scene. On enable it shows a banner unless ads were removed, hooks the
 * GameOver, GameRestart and Resurrection events, builds a board and a skin background, and loads
 * the round counters from PlayerPrefs. At game over the "Resurrection" pref decides whether a
 * revive board with a 5-second countdown appears or the Finish scene opens directly. A revive paid
 * for by a rewarded ad clears 19 random cells and fires Resurrection, whose handler saves the
 * round to PlayerPrefs and turns revive off. The reshuffle button spends RubbishNum, refilling it
 * by 5 through a rewarded ad first and payment later, and CheckRBicon redraws the button after
 * each change.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SixMap;
using BelviNia.TJAndroid.Ads;
using DG.Tweening;

public class ClassicCtrl : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake, so the most recently awakened controller is the one reached through it.
	/// </summary>
	public static ClassicCtrl Instance = null;
	public RandomHex rh;
	public GameObject HexCircle;
	public Transform MapCollection;
	public TeachCtrl Teach;
	public GameObject StarEx;
	public GameObject RBAnim;
	public tk2dSprite RBicon;
	public GameObject[] RBObj;
	public static bool bo_readRecord = false;
	/// <summary>
	/// Set by GameOver from the "Resurrection" pref just before GameFinish reads it.
	/// </summary>
	public static bool bo_Resurrection = false;	//是否可复活

	public GameObject removeAD;

	public GameObject ResurrectionBoard;		
	public TextMesh TRt;
	public TextMesh TRB;
	public Image Circle;
	/// <summary>
	/// Seconds left on the revive countdown, counted from 5 down to 0 by ResurrectionReadTime.
	/// </summary>
	private float Rt;
	/// <summary>
	/// Scratch list refilled on each successful revive, so random cell picks never repeat within
	/// one revive.
	/// </summary>
	private List<Map> MapList = new List<Map>();

	void Awake(){
		Instance = this;
	}

	/// <summary>
	/// Opens a payment request; only a successful result hides the banner, sets IsNoAd, removes ads
	/// and hides this button, while a failure only shows tip 25.
	/// </summary>
	public void RemoveAD(){
		TJSDKBase.Instance.PayAndroid("2", "2元去广告", "2元去广告", delegate(bool result) {
			//调起计费弹框回调结果成功
			if (result) {
				Debug.Log("removeAD");
				TJSDKBase.Instance.CloseBanner();
				GameManager.IsNoAd = true;
				//去除广告
				TJSDKBase.Instance.RemoveAd();
				//面板的按钮消失
				removeAD.SetActive (false);
			}
			else
			{
				//调起计费弹框回调结果失败
				GameManager.Instance.Tips.SetText(25, 0);
			}
		});
	}

	void OnEnable () {
		if (TJSDKBase.Instance.GetAdLocState () == AdLocation.AdLocState.Open) {
			if (!GameManager.IsNoAd) {
				TJSDKBase.Instance.ShowBanner(delegate ( bool result) {
					TJSDKBase.Instance.AnalyzeEvent("ad_Banner");
					if(result){
						
					}
				});
			}
		}
		MusicCtrl.Instance.PlayBGM (0);
		// Each subscription is removed in OnDisable, so enabling the scene again does not register
		// a second handler.
		GameEventManager.GameOver += GameOver;
		GameEventManager.GameRestart += GameRestart;
		GameEventManager.Resurrection += Resurrection;

		// New players get one reshuffle, MaxNum 4 and the revive flag reset; the reshuffle count
		// and MaxNum are kept in PlayerPrefs, so Initial reads them back.
		if(GameManager.isNew)
		{
			//新手默认1垃圾桶
			GameManager.RubbishNum = 1;
			GameManager.MaxNum = 4;
			PlayerPrefs.SetInt("ClassicMaxNum",GameManager.MaxNum);
			//开启复活
			PlayerPrefs.SetInt("Resurrection",1);
			bo_readRecord = false;
			GameManager.BuyRubbishNum = 0;
			GameManager.CurrentStarNum = 0;
			GameManager.CurrentScore = 0;
			PlayerPrefs.SetString("ClassicAccountID",GameManager.LocalAccountID);
		}
		else
		{
			bo_readRecord = true;
		}
		//生成一个新的棋盘在地图集合仓库
		GameManager.Instance.CreatMap(new Vector3(0,1.5f,0),rh,MapCollection,false);

		CreatBG();
		// Loads the five counters with defaults MaxNum 3, RubbishNum 3 and 0 for the rest, so a
		// round saved by Resurrection continues with its numbers.
		Initial();
		
		DateSetting.SetPositionZ(rh.transform,0f);
		rh.gameObject.SetActive(true);
	}

	void OnDisable () {
		//关闭banner
		if(!GameManager.IsNoAd)
		{
			TJSDKBase.Instance.CloseBanner();
		}

		MusicCtrl.Instance.StopBGM ();
		GameEventManager.GameOver -= GameOver;
		GameEventManager.GameRestart -= GameRestart;
		GameEventManager.Resurrection -= Resurrection;
	}
	
	// Use this for initialization
	void Start () {
		// Invoke takes the method name as a string, so renaming StartTeach silently stops the
		// tutorial.
		if(GameManager.isNew)
		{
			Invoke("StartTeach",0.1f);
		}
	}
	//开始教学
	void StartTeach()
	{
		Teach.gameObject.SetActive(true);
		GameEventManager.TriggerCheckTeach();
	}
	//初始化
	void Initial () {
		GameManager.BuyRubbishNum = PlayerPrefs.GetInt("ClassicBuyRubbishNum",0);
		GameManager.MaxNum = PlayerPrefs.GetInt("ClassicMaxNum",3);
		GameManager.CurrentStarNum = PlayerPrefs.GetInt("CurrentStarNum",0);
		GameManager.CurrentScore = PlayerPrefs.GetInt("ClassicScore",0);
		GameManager.RubbishNum = PlayerPrefs.GetInt("ClassicRubbishNum",3);
		
		CheckRBicon();
	}
	void GameFinish()
	{
		if(bo_Resurrection) //未复活
		{
			// Started by name so that Btn_Resurrection can stop it with
			// StopCoroutine("ResurrectionReadTime").
			StartCoroutine("ResurrectionReadTime");
			// With record 500 and score 320 the text shows a gap of 180; a score at or above the
			// record shows the other line.
			if (GameManager.ClassicRecord > GameManager.CurrentScore) {
				TRB.text="距离最佳得分还差"+(GameManager.ClassicRecord - GameManager.CurrentScore).ToString()+"分";
			} else {
				TRB.text="想要获得更高的分数吗？";
			}

			// The scale is reset first because ScaleFrom animates from 0.1 to the current scale,
			// which would be wrong after the countdown hid a shrunken board.
			ResurrectionBoard.transform.localScale = Vector3.one;
			ResurrectionBoard.SetActive(true);
			iTween.ScaleFrom(ResurrectionBoard,iTween.Hash("scale",Vector3.one * 0.1f,
			                                               "time",0.5f,
			                                               "easetype",iTween.EaseType.easeOutBack));
		}
		else	//已经复活
		{
			GameManager.Instance.OpenScene(GameManager.SceneName.Finish);
		}

		TJSDKBase.Instance.AnalyzeEventEnd("normal_mode");
    }
	//加载回调
	void LsCallBack()
	{
		if(ResurrectionBoard.activeSelf)
		{
			StartCoroutine("ResurrectionReadTime");
		}
	}
	//阅读时间
	IEnumerator ResurrectionReadTime()
	{
		Rt = 5f;
		while(Rt > 0f)
		{
			Rt = Mathf.Clamp(Rt - Time.deltaTime,0f,5f);
			Circle.fillAmount = Rt / 5f;
			TRt.text = Mathf.Ceil(Rt).ToString();
			yield return 1;
		}
		GameManager.Instance.OpenScene(GameManager.SceneName.Finish);
		yield return new WaitForSeconds(1.5f);
		ResurrectionBoard.SetActive(false);
		Circle.fillAmount = 1f;
		TRt.text = "5";
	}
	/// <summary>
	/// The "Resurrection" pref is 1 when no revive was used in this round, so all current stars are
	/// added. After a revive the stars saved in LastStarNum are subtracted: 10 stars at the first
	/// game over, a revive, then 15 at the second adds only 5, because those 10 were already
	/// counted.
	/// </summary>
	public void GameOver()
	{
		int _starnum;
		if(PlayerPrefs.GetInt("Resurrection") == 1)
		{
			bo_Resurrection = true;
			_starnum = GameManager.ClassisStarNum + GameManager.CurrentStarNum;
		}
		else
		{
			bo_Resurrection = false;
			_starnum = GameManager.ClassisStarNum + GameManager.CurrentStarNum - PlayerPrefs.GetInt("LastStarNum");
		}

		// Must follow the bo_Resurrection assignment above, because GameFinish branches on it.
		GameFinish();
		GameManager.ClassisStarNum = _starnum;

		if(GameManager.CurrentScore > GameManager.ClassicRecord)
		{
			GameManager.ClassicRecord = GameManager.CurrentScore;
			ShareCtrl.bo_NewRecord = true;
		}
		else
		{
			ShareCtrl.bo_NewRecord = false;
		}
		//刷新缓存
		PlayerPrefs.SetInt("ClassicBuyRubbishNum",0);
		PlayerPrefs.SetInt("ClassicMaxNum",3);
		PlayerPrefs.SetInt("CurrentStarNum",0);
		PlayerPrefs.SetInt("ClassicScore",0);
		PlayerPrefs.SetInt("ClassicRubbishNum",3);
		PlayerPrefs.SetInt("Resurrection",1); //开启复活
		PlayerPrefs.SetInt("LastStarNum",0);//刷新上次进度获得星星数
		PlayerPrefs.DeleteKey(Map.RecordKey);//结束的一局不再恢复棋盘和方块
		PlayerPrefs.DeleteKey("ClassicStyle");

	}
	
	/// <summary>
	/// Resets the counters in memory to the same defaults that GameOver writes to PlayerPrefs, then
	/// reshuffles the pieces after 0.1 s.
	/// </summary>
	void GameRestart()
	{
		GameManager.BuyRubbishNum = 0;
		GameManager.MaxNum = 3;
		GameManager.CurrentStarNum = 0;
		GameManager.CurrentScore = 0;
		GameManager.RubbishNum = 3;
		
		CheckRBicon();
		StartCoroutine( MyFunction.DelayDo( delegate(){rh.CheckStyle(false);},0.1f)); 
	}
	
	// Update is called once per frame
	void Update () {
		// The key ends a running round only, so an ended one is not counted or revived again.
		if(Input.GetKeyDown(KeyCode.S) && !ResurrectionBoard.activeSelf
		   && !GameManager.SceneList.Contains(GameManager.SceneName.Finish))
		{
			GameOver();
		}
		// Turns the hex ring by -90 degrees per second about z, independent of the frame rate.
		HexCircle.transform.Rotate(0f,0f,-90 * Time.deltaTime);
    }
	
	void CreatBG()
	{
		// The prefab path takes the skin number, so SkinID 2 loads "BG/BG2".
		Instantiate(Resources.Load("BG/BG" + GameManager.SkinID),
		            this.transform.position,
		            Quaternion.identity);
	}
	//重试
	void Resurrection()
	{
		PlayerPrefs.SetInt("Resurrection",0); //关闭复活
		PlayerPrefs.SetInt("ClassicBuyRubbishNum",GameManager.BuyRubbishNum);
		PlayerPrefs.SetInt("ClassicMaxNum",GameManager.MaxNum);
		PlayerPrefs.SetInt("LastStarNum",GameManager.CurrentStarNum); //改变当前局进度
		//刷新缓存
		PlayerPrefs.SetInt("CurrentStarNum",GameManager.CurrentStarNum);
		PlayerPrefs.SetInt("ClassicScore",GameManager.CurrentScore);
		PlayerPrefs.SetInt("ClassicRubbishNum",GameManager.RubbishNum);
		StartCoroutine( MyFunction.DelayDo( delegate(){rh.CheckStyle(false);},0.2f)); 

	}

	//复活将随机清除19个格子
	void Btn_Resurrection()
	{

		TJSDKBase.Instance.AnalyzeEvent("Again");
		TJSDKBase.Instance.AnalyzeEvent("ad_Resurrection");
		TJSDKBase.Instance.AnalyzeEvent("ad_open_show");
		TJSDKBase.Instance.ShowIncent(delegate ( bool result) {
			TJSDKBase.Instance.AnalyzeEvent("ad_open_click");
			if(result){
				MapList.Clear ();
				//添加地图
				for(int i = 0; i < GameManager.Length * 2 - 1;i++)
				{
					for(int j = 0; j < GameManager.MapArray[i].Length;j++) 
					{
						MapList.Add(GameManager.MapArray[i][j]);
					}
				}
				//随机复活后
				for(int i = 0; i < 19;i++)
				{
					// Each chosen cell is removed from the list, so 19 distinct cells are cleared;
					// the map must hold at least 19 cells.
					int _index = Random.Range(0,MapList.Count);
					MapList[_index].Clear();
					MapList.RemoveAt(_index);
				}
				StopCoroutine("ResurrectionReadTime");
				ResurrectionBoard.SetActive(false);
				Circle.fillAmount = 1f;
				TRt.text = "5";
				// The countdown is stopped before the event fires, so the Finish scene is not
				// opened by a countdown that is still running.
				GameEventManager.TriggerResurrection();
			}
			else
			{
                GameManager.Instance.Tips.SetText(25, 0);
                // A failed or skipped ad starts the countdown again from 5 s, in place of the running one.
                StopCoroutine("ResurrectionReadTime");
                StartCoroutine("ResurrectionReadTime");
			}
		});
		
    }
    void BtnDown () {
        MusicCtrl.Instance.Play(9, false);
    }
    //重排
    void Btn_Rubbish () {
        TJSDKBase.Instance.AnalyzeEvent("Next");
		// The analytics event above is sent even when this early return ignores a tap made during
		// a move.
		if(UIEvents.bo_move) return;
		
		if (GameManager.isNew) {
			//新手按钮出现即可重排
			if(GameManager.RubbishNum > 0)
			{
				GameManager.RubbishNum--;
				UIEvents.UICtrl.CheckStyle(false);
			}
		} else {
			//正常情况下使用重排功能
			if(GameManager.BuyRubbishNum >= 2 && GameManager.RubbishNum == 0)
			{ //广告或计费已达上限
                GameEggsCtrl.instance.AddRubbishNum();
				GameManager.Instance.Tips.SetText(7, 0);
			}
			else
			{ //没达上限则统一使用重排 并触发广告或计费
				if(GameManager.RubbishNum > 0)
				{ //不为0不产生广告或计费
					GameManager.RubbishNum--;
					UIEvents.UICtrl.CheckStyle(false);
				}
				else
				{
					//第一次获取重排次数使用广告激励
					if(GameManager.BuyRubbishNum == 0)
					{
						TJSDKBase.Instance.AnalyzeEvent("ad_open_show");
						TJSDKBase.Instance.ShowIncent(delegate ( bool result) {
							if(result){
								TJSDKBase.Instance.AnalyzeEvent("ad_open_click");
								GameManager.BuyRubbishNum++;
								GameManager.RubbishNum = 5;
								CheckRBicon();
							}
						});
					}
					//之后使用计费
					else
					{
						TJSDKBase.Instance.PayAndroid("1", "垃圾桶", "垃圾桶", delegate(bool result) {
							//调起计费弹框回调结果成功
							if (result) {
								GameManager.BuyRubbishNum++;
								GameManager.RubbishNum = 5;
								GameManager.Instance.Tips.SetText(14, 0);
							}
							else
							{
								//调起计费弹框回调结果失败
								GameManager.Instance.Tips.SetText(25, 0);
							}
						});
					}
				}
				// The ad and payment results arrive later, so this redraw shows the state before
				// the refill; the ad callback redraws again itself.
				CheckRBicon();
			}
		}
		CheckRBicon();
	}

	//显示或隐藏重排按钮
	void CheckRBicon()
	{
		RBAnim.SetActive(true);
		RBicon.gameObject.SetActive(false);
			
		foreach(GameObject _RBicon in RBObj)
		{
			_RBicon.SetActive(false);
		}
		//统一使用按钮体验逻辑
		if(GameManager.BuyRubbishNum < 2)
		{
			if(GameManager.RubbishNum == 0)
			{
				RBObj[2].SetActive(true);//激励广告按钮
			}
			else
			{
				RBObj[0].SetActive(true);
				RBicon.spriteId = 1;//情况1
			}

		}
		else
		{//已经获得垃圾桶则按次数使用
			RBObj[0].SetActive(true);
			RBicon.spriteId = 1;//情况1
								
		}
	}
	
	void Btn_Back () {
		GameManager.Instance.ChangeTo(GameManager.SceneName.Title);
	}
	public void OpenStarE()
	{
		StarEx.SetActive(true);
	}
	void CloseStarE()
	{
		StarEx.SetActive(false);
	}
}

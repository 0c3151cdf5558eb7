/*
 * Fills in the daily gift panel text. Awake caches two TextMesh objects found by path under
 * UICamera into static fields. Static RefreshTips2 can then be called from anywhere, but it writes
 * nothing before Awake has run. The coin amount comes from coin_list indexed by DailyGiftNum.
 */
using UnityEngine;
using SixMap;

public class GiftDetailCtrl : MonoBehaviour {

	// 显示提示
	private static TextMesh coinNum_t;
	private static TextMesh tips_t;

	public static string coinNum_text;
	public static string tips_text;
	public static string leftTime;
	private static int[] coin_list = { 10, 15, 20, 25, 35, 45, 65, 85 };

	private static GiftDetailCtrl _instance;

	public static GiftDetailCtrl instance
	{
		get{ return _instance; }
	}

	void Awake() {
		// 单例
		_instance = this;

		Transform UICamera = GameObject.Find("UICamera").transform;

		coinNum_t = UICamera.Find("GiftDetail/Canvas/Tips/coin/num_t").GetComponent<TextMesh>();
		tips_t = UICamera.Find("GiftDetail/Canvas/Tips/tip_t").GetComponent<TextMesh>();
	}

	void OnEnable(){
		RefreshTips2 ();
	}

	// 涉及 UI 显示的属性，一定要在 Awake 之后刷新
	public static void RefreshTips2() {
		if (coinNum_t) {
			if (GameManager.DailyGiftNum >= 0 && GameManager.DailyGiftNum < 8) {
				// Day 0 shows "X 10" and day 7 shows "X 85"; any value outside 0 to 7 shows "X 0".
				coinNum_t.text = "X " + coin_list [GameManager.DailyGiftNum].ToString ();
			} else {
				coinNum_t.text = "X 0";		// 超过8天，无金币奖励
			}
		}
		if (tips_t) {
			if (GameManager.DailyGiftNum >= 8) {
				if (tips_t) {
					tips_t.text = "明天继续送金币!不见不散哦!";
				}
			} else {
				// leftTime must be set before this runs, because Equals is called on it; a
				// claimable gift is shown by that text or by "00:00".
				if (leftTime.Equals ("免费金币") || leftTime.Equals ("00:00")) {	// 可领取
					tips_t.text = "点击领取免费金币";
				} else {
					tips_t.text = leftTime + "分钟之后可领取" + coin_list[GameManager.DailyGiftNum] + "金币";		// 倒计时中
				}
			}
		}
	}

}

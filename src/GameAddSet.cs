/*
 * Initializes the TJ SDK and grants a one-time reward of 1000 coins after a 600-second real-time
 * wait. PlayerPrefs "RateState" is 1 while the wait runs and 2 once the coins are paid.
 */
using BelviNia.TJAndroid;
using BelviNia.TJAndroid.Ads;
using BelviNia.TJAndroid.TJMiniAd;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameAddSet : MonoBehaviour {
	public static GameAddSet instance;
	void Awake(){
		instance = this;
        // State 1 means the wait did not finish in an earlier session, so the reward is paid at
        // this launch instead.
        if (PlayerPrefs.GetInt("RateState") == 1)
        {
            GameManager.CoinNum += 1000;
            PlayerPrefs.SetInt("RateState", 2);
        }
    }
	public void SetInit(){
		
		TJMain.Instance.Init("YOUR_APP_ID",null);
		string[] their_channels={"YOUR_CHANNEL_KEY"};
		LockAds lockAds=new LockAds();
		lockAds.Init(their_channels);

	}
    public void WaitRateStart()
    {
        StartCoroutine("WaitRate");
    }
    IEnumerator WaitRate()
    {
        PlayerPrefs.SetInt("RateState", 1);
        // Real-time wait, unaffected by Time.timeScale.
        yield return new WaitForSecondsRealtime(600);
        GameManager.CoinNum += 1000;
        PlayerPrefs.SetInt("RateState", 2);
    }
}

/*
 * Login screen whose three enter handlers each change to Title. OpenGuestTip stores the GuestTip
 * pref as 1 and scales the tip in. OnDisable sets it back to zero scale so it grows again next
 * time.
 */
using UnityEngine;
using BelviNia.TJAndroid.Ads;

public class LoginCtrl : MonoBehaviour {
    public static LoginCtrl Instance ;
    public GameObject GuestTip;
    void Awake ()
    {
        Instance = this;
    }
	void OnDisable () {
		GuestTip.transform.localScale = Vector3.zero;
    }
	public void StartGame () {
        GameManager.Instance.ChangeTo(GameManager.SceneName.Title);
    }
	void EnterGame () {
		GameManager.Instance.ChangeTo(GameManager.SceneName.Title);
	}
	void LocalEnterTipEnterMain () {
		GameManager.Instance.ChangeTo(GameManager.SceneName.Title);
	}
	
	void OpenGuestTip () {
		PlayerPrefs.SetInt("GuestTip", 1);
		iTween.ScaleTo(GuestTip,iTween.Hash("scale",Vector3.one,
		                                    "time",0.5f,
		                                    "easetype",iTween.EaseType.easeOutBack));
		
	}
	
	public void OpenLogin1 () {
        
	}   
	public void OpenLogin2 () {
        
	}

	void BtnDown () {
		MusicCtrl.Instance.Play(9, false);
	}

	void Update () {

    }


}

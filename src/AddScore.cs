/*
 * Spawns a floating score popup and credits points to the player or the opponent. In Classic mode,
 * SetNum adds num*combo at once, fades the text and tosses the object upward, then destroys it
 * after 1 second. In other modes it becomes a coloured trail that Update steers toward the
 * opposing player's transform, and it credits num when it arrives. SetCombo turns a full-size
 * instance into a combo banner. GameEventManager's ClearAll and ClearCombo events destroy
 * instances early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AddScore : MonoBehaviour {

	public TextMesh gt;
	public Material TRm;
	public Sprite[] combosp;
	public SpriteRenderer ComboSp;
	/// <summary>
	/// Set only outside Classic mode; Update checks whether it is null to choose between homing
	/// flight and falling.
	/// </summary>
	Transform target;
	TrailRenderer tr;
	ParticleSystem ps;
	Color32 c;
	/// <summary>
	/// True when the points go to OpponentScore; SetNum chooses it and Update reads it on arrival.
	/// </summary>
	bool bo_Op;
	int n;
	int co;
	Vector3 targetdirection;
	Vector2 direction;
	/// <summary>
	/// Cleared on arrival so the points are credited once, even though Update keeps running during
	/// the 0.4 s before destruction.
	/// </summary>
	bool bo_move=true;
	void OnEnable(){
		GameEventManager.ClearAll += ClearAll;
	}
	void OnDisable(){
		GameEventManager.ClearAll -= ClearAll;
		// ClearCombo is subscribed only inside ComboAnim; removing a handler that was never added
		// does nothing, so plain popups pass through here unaffected.
		GameEventManager.ClearCombo -= ClearCombo;
	}
	/// <summary>
	/// 设置分数
	/// </summary>
	/// <param name="num">基础数</param>
	/// <param name="combo">倍数</param>
	public void SetNum(int num,int combo,bool bo_Oppo=false){
		DateSetting.SetPositionZ (transform, -0.25f);
		if (GameManager.SceneList.Contains (GameManager.SceneName.Classic)) {
			// iTween calls Fade with a value falling from 1 to 0 over 1.5 s, but the object is
			// destroyed after 1 s, so the text alpha ends near 0.33.
			iTween.ValueTo (gameObject, iTween.Hash("from",1,"to",0,"time",1.5f,"easetype",iTween.EaseType.linear,"onupdate","Fade"));
			gt.text = "+" + (num * combo).ToString ();
			if (!bo_Oppo) {
				GameManager.CurrentScore += num * combo;
				if(!GameManager.IsNoAd){
					// AdTimes counts interstitials already shown, and the else-if chain shows at
					// most one per call. Example: the score jumps from 450 to 850 with AdTimes 0,
					// so only the 500 step fires and AdTimes becomes 1; the 800 step waits for the
					// next scoring call.
					if (GameManager.CurrentScore >= 500 && GameManager.AdTimes == 0) {
                        GameManager.AdTimes += 1;
                        Debug.Log("在此展示插屏");
                        TJSDKBase.Instance.ShowInsert();
                    } else if (GameManager.CurrentScore >= 800 && GameManager.AdTimes == 1) {
						GameManager.AdTimes += 1;
                        TJSDKBase.Instance.ShowInsert();
                    } else if (GameManager.CurrentScore >= 1200 && GameManager.AdTimes == 2) {
						GameManager.AdTimes += 1;
                        TJSDKBase.Instance.ShowInsert();
                    } else if (GameManager.CurrentScore >= 1500 && GameManager.AdTimes == 3){
						GameManager.AdTimes += 1;
                        TJSDKBase.Instance.ShowInsert();
                    } else if (GameManager.CurrentScore >= 1800 && GameManager.AdTimes == 4) {
						GameManager.AdTimes += 1;
                        TJSDKBase.Instance.ShowInsert();
                    } else if (GameManager.CurrentScore >= 2000 && GameManager.AdTimes == 5) {
						GameManager.AdTimes += 1;
                        TJSDKBase.Instance.ShowInsert();
                    }
				}
			} else {
				GameManager.OpponentScore += num * combo;
			}
			// The impulse is scaled by localScale.x so smaller popups get a smaller toss; Update
			// then pulls them down each frame because target stays null here.
			GetComponent<Rigidbody> ().AddForce (new Vector3(Random.Range (-1f, 1f) * transform.localScale.x, Random.Range (5f, 7f) * transform.localScale.x, 0f),ForceMode.Impulse);
			Destroy (gameObject,1f);
		} else {
			
			// Random starting heading; Update bends it toward the target, so the flight path
			// curves.
			direction=new Vector2(Random.Range(-1f,1f),Random.Range(-1f,1f));
			tr = GetComponent<TrailRenderer> ();
			ps = GetComponent<ParticleSystem> ();
			tr.enabled = true;
			// Values outside 1 to 8 leave c as it was before this call.
			switch (num) {
			case 1:
				c = new Color32 (244, 99, 84, 255);
				break;
			case 2:
				c = new Color32 (132, 137, 245, 255);
				break;
			case 3:
				c = new Color32 (254, 226, 35, 255);
				break;
			case 4:
				c = new Color32 (129, 227, 82, 255);
				break;
			case 5:
				c = new Color32 (252, 137, 177, 255);
				break;
			case 6:
				c = new Color32 (76, 206, 234, 255);
				break;
			case 7:
				c = new Color32 (255, 255, 255, 255);
				break;
			case 8:
				c = new Color32 (255, 255, 255, 255);
				break;
			}
			TRm.SetColor ("_TintColor", c);
			ps.startColor = c;
			gt.text = string.Empty;
			if (!bo_Oppo) {
				bo_Op = false;
				// The player's points fly at Player2 and the opponent's at Player1.
				target = BattleCtrl.Instance.Player2;
			}else {
				bo_Op = true;
				target = BattleCtrl.Instance.Player1;
			}
			// Only n is credited on arrival; co is stored, but the combo multiplier is not applied
			// in this mode.
			n = num;
			co = combo;
			DateSetting.SetPositionZ (target, -0.2f);
		}
	}
	void Update(){
		if (target != null) {
			if (bo_move) {
				if ((target.position - transform.position).magnitude > 0.5f) {
					targetdirection = target.position - transform.position;
					targetdirection.z=0;
					targetdirection = targetdirection.normalized;
					// Eases the heading toward the target at a rate of 5 per second; with
					// deltaTime 0.02 the gap shrinks by 10% each frame. The step is normalized
					// afterwards, so speed stays at 15 units per second.
					direction.x += (targetdirection.x - direction.x) * Time.deltaTime * 5;
					direction.y += (targetdirection.y - direction.y) * Time.deltaTime * 5;
					transform.Translate(direction.normalized*Time.deltaTime*15);       
				}else {
					bo_move=false;
					if(!bo_Op){
						GameManager.CurrentScore+=n;
					}else{
						GameManager.OpponentScore += n;
					}
					BattleCtrl.Instance.Shake (target);
					ps.Play ();
					MusicCtrl.Instance.Play (10);
					GetComponent<Rigidbody>().velocity=Vector3.zero;
					Destroy (gameObject,0.4f);
				}
			}
		} else {
			// Falling motion for Classic popups, which never set target.
			GetComponent<Rigidbody>().AddForce(new Vector3(0f, -9f * transform.localScale.x, 0f));
		}
	}
	void ClearAll(){
		Destroy (gameObject);
	}
	public void SetCombo(int num){
		// Fires before this instance subscribes inside ComboAnim, so it removes earlier banners
		// but not this one.
		GameEventManager.TriggerClearCombo ();
		// Only full-size popups become banners; scaled ones are removed. combosp starts at combo
		// 2, so num 2 shows combosp[0].
		if (transform.localScale.x == 1) {
			ComboSp.sprite = combosp[num - 2];
			ComboSp.enabled = true;
			StartCoroutine (ComboAnim ());
		} else {
			Destroy (gameObject);
		}
	}
	IEnumerator ComboAnim(){
		GameEventManager.ClearCombo += ClearCombo;
		// Made kinematic so physics no longer moves the banner while it is pinned at (0, 2.5).
		GetComponent<Rigidbody> ().isKinematic = true;
		gameObject.GetComponent<Transform> ().localScale = new Vector3 (0.1f,0.1f,1);
		gameObject.GetComponent<Transform> ().position = new Vector3 (0f,2.5f,-0.25f);
		iTween.ScaleTo (gameObject, iTween.Hash ("scale", new Vector3 (1.2f,1.2f,1), "time", 0.25f, "easetype", iTween.EaseType.easeOutBack));
		yield return new WaitForSeconds (0.8f);
		iTween.ScaleTo (gameObject, iTween.Hash ("scale", Vector3.zero, "time", 0.4f, "easetype", iTween.EaseType.easeInBack));
		yield return new WaitForSeconds (0.5f);
		Destroy (gameObject);
	}
	void ClearCombo(){
		StopCoroutine ("ComboAnim");
		Destroy (gameObject);
	}
	void Fade(float value){
		gt.color = new Color(1,1,1,value);
	}
}

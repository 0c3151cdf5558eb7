/*
 * Exit dialog that scales its tip board in on enable. Exit quits and Cancel shrinks the board and
 * then closes the Exit scene. Both act only when no iTween runs on the board, so taps during an
 * animation do nothing.
 */
using UnityEngine;
using System.Collections;

public class ExitCtrl : MonoBehaviour {

	public GameObject tipboard;

	void OnEnable () {
		iTween.ScaleTo(tipboard,iTween.Hash("scale",Vector3.one,
											"time",0.5f,
											"easetype",iTween.EaseType.easeOutBack));
	}
void BtnDown () {
		MusicCtrl.Instance.Play(9, false);
	}
	void Exit()
	{
		if(iTween.Count(tipboard) == 0)
		{
			Application.Quit();
		}
	}
	
	void Cancel()
	{
		if(iTween.Count(tipboard) == 0)
		{
			StartCoroutine(Close());
		}
	}
	IEnumerator Close()
	{
		iTween.ScaleTo(tipboard,iTween.Hash("scale",Vector3.zero,
		                                    "time",0.5f,
		                                    "easetype",iTween.EaseType.easeInBack));
		// Waits 0.6 s, longer than the 0.5 s shrink, so the scene closes after the board has
		// vanished.
		yield return new WaitForSeconds(0.6f);
		GameManager.Instance.CloseScene(GameManager.SceneName.Exit);
	}
}

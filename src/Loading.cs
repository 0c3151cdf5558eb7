/*
 * Once enabled for 0.1 s, shows a cover and a spinner that steps in 30-degree ticks, and hides
 * both again on enable and disable.
 */
using UnityEngine;
using SixMap;

public class Loading : MonoBehaviour {

    public GameObject Loadim;
    public SpriteRenderer Cover;
	private float t;
	void OnEnable () {
		Cover.enabled = false;
		Loadim.SetActive(false);
		t = 0f;
	}
	void OnDisable () {
		Cover.enabled = false;
		Loadim.SetActive(false);
		t = 0f;
	}

	void Update () {
		if(t < 0.1f)
		{
			t += Time.deltaTime;
		}
		else
		{
			if(!Loadim.activeSelf)
			{
				Loadim.SetActive(true);
			}
			if(!Cover.enabled)
			{
				Cover.enabled = true;
			}
			// Ten ticks per second, 12 per turn: at Time.time 1.25 the value is 12, Repeat gives
			// 0, and the angle is 0.
			DateSetting.SetLocalEulerAnglesZ(Loadim.transform,Mathf.Repeat((int)(Time.time * 10),12) * (-30));
		}
	}
}

/*
 * Shows and edits the player profile. Opening the panel copies name, age and gender from
 * GameManager into local fields. Edits only change these fields until CheckClick writes them back.
 * EnterEditor and ExitEditor enable or disable the inputs and the gender collider. OnDisable stops
 * the tweens and shrinks the boards so they scale up again next time.
 */
using UnityEngine;
using UnityEngine.UI;


public class DataScene : MonoBehaviour 
{
	public GameObject Board1;
	public GameObject Board2;
	public GameObject EditorMode;
	public GameObject CommonMode;
	public Mask NameMask;
	public InputField EditorName;
	public InputField EditorAge;
	public tk2dSprite Btn_Gender;
	private string LsName;
	private int LsAge;
	private int LsGender;

	void OnEnable () {
		ShowBoard2();
	}
	void OnDisable () {
		// Boards are reset to 0.1 so the next ScaleTo to one plays the pop-in again.
		iTween.Stop(this.gameObject,true);
		Board1.transform.localScale = new Vector3(0.1f,0.1f,1f);
		Board2.transform.localScale = new Vector3(0.1f,0.1f,1f);
		Board1.SetActive(false);
		Board2.SetActive(false);
	}

	void ShowBoard1()
	{
		Board1.SetActive(true);
		iTween.ScaleTo(Board1,iTween.Hash("scale",Vector3.one,
		                                  "time",0.5f,
		                                  "easetype",iTween.EaseType.easeOutBack));
		
	}
	void ShowBoard2()
	{
		// Opens in read-only mode, so values are only editable after EditorClick.
		ExitEditor();

		LsGender = GameManager.MyGender;
		LsName = GameManager.MyName;
		LsAge = GameManager.MyAge;

		EditorName.text = LsName;
		EditorAge.text = LsAge.ToString();
		// Gender values 0 to 2 map to sprites 6 to 8.
		Btn_Gender.spriteId = LsGender + 6;
		
		Board2.SetActive(true);
		iTween.ScaleTo(Board2,iTween.Hash("scale",Vector3.one,
		                                  "time",0.5f,
		                                  "easetype",iTween.EaseType.easeOutBack));
	}
	
	void EnterEditor()
	{
		EditorMode.SetActive(true);
		CommonMode.SetActive(false);
		
		EditorAge.enabled = true;
		EditorName.enabled = true;
		NameMask.enabled = true;
		Btn_Gender.GetComponent<BoxCollider>().enabled = true;
		
	}

	void ExitEditor()
	{
		EditorMode.SetActive(false);
		CommonMode.SetActive(true);
		
		EditorAge.enabled = false;
		EditorName.enabled = false;
		NameMask.enabled = false;
		Btn_Gender.GetComponent<BoxCollider>().enabled = false;

	}
	void EditorClick()
	{
		TJSDKBase.Instance.AnalyzeEvent("Edit");
		EnterEditor();
	}
	void CheckClick()
	{
		TJSDKBase.Instance.AnalyzeEvent("Finish");
		GameManager.MyName = LsName;
		GameManager.MyGender = LsGender;
		GameManager.MyAge = LsAge;
		ExitEditor();
	}
	void ChangeGender()
	{
		LsGender ++;
		// Cycles 0, 1, 2, 0: gender 2 becomes 3 and Repeat turns it into 0.
		LsGender = (int)Mathf.Repeat(LsGender,3f);
		Btn_Gender.spriteId = LsGender + 6;
	}

	public void NameEditorEnd(string s)
	{
		foreach(string _s in DataManager.Sensitive)
		{
			// A name containing any Sensitive entry puts the previous name back in the field and
			// shows tip 19; LsName keeps its old value.
			if(s.Contains(_s))
			{
				EditorName.text = LsName;
				GameManager.Instance.Tips.SetText(19,0);
				return;
			}
		}
		LsName = s;
	}
	public void AgeEditorEnd(string s)
	{
		int age;
		// Empty text or text that is no int gives the old age back.
		if( string.IsNullOrEmpty(s) || !int.TryParse(s, out age))
		{
			EditorAge.text = LsAge.ToString();
		}
		else
		{
			LsAge = age;
		}
	}
	void BtnDown () {
		MusicCtrl.Instance.Play(9, false);
	}
	void Close()
	{
		GameManager.Instance.CloseScene(GameManager.CurrentScene);
	}
}

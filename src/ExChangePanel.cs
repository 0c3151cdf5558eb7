/*
 * Redeems gift codes typed into an input field for coins and items. FinishInput accepts
 * 11-character codes: the prefix "liubian" or "Hexagon" followed by four characters that parse to
 * a number from 1 to 5000. Each prefix can be redeemed once per device, tracked by a PlayerPrefs
 * flag, and GetReward grants the items for the matched code.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExChangePanel : MonoBehaviour {
	public InputField inputField;
	public string exNum = string.Empty;
	int rewardId = -1;

	/// <summary>
	/// 输入框编辑结束时调用
	/// </summary>
	public void EditEnd()
    {
 		FinishInput(inputField.text);
    }
	/// <summary>
	/// 输入结束后调用
	/// </summary>
	/// <param name="input"></param>
	public void FinishInput(string input)
	{
        Debug.Log("finish input gift num");
		Debug.Log("input  =  " + input);
        Debug.Log("is start with liubian or not : " + input.StartsWith("liubian") + "   input length  = " + input.Length);
		// Example: "liubian0042" has length 11 and its last four characters parse to 42, so reward
		// 1 is granted. A prefix already used falls to the else branch and shows tip 27.
		if (input.StartsWith("liubian") && input.Length == 11 && !PlayerPrefs.HasKey("liubian")) {
			try {
                // A non-numeric tail throws and shows tip 27; a number of 0, or one above 5000,
                // shows nothing.
                int i = int.Parse(input.Remove(0, 7));
                Debug.Log("i  = " + i);
                if (i > 0 && i <= 5000)
                {
                    rewardId = 1;
                    PlayerPrefs.SetInt("liubian", 1);
                    GetReward(rewardId);
                }
			} catch (System.Exception) {
				GameManager.Instance.Tips.SetText (27, 0, 0);
			}
		} 
		else if (input.StartsWith("Hexagon") && input.Length == 11 && !PlayerPrefs.HasKey("Hexagon")) {
			try {
                int i = int.Parse(input.Remove(0, 7));
                Debug.Log("i  = " + i);
                if (i > 0 && i <= 5000)
                {
                    rewardId = 2;
                    PlayerPrefs.SetInt("Hexagon", 1);
                    GetReward(rewardId);
                }
			} catch (System.Exception) {
				GameManager.Instance.Tips.SetText (27, 0, 0);
			}
		} 
		else {
			GameManager.Instance.Tips.SetText (27, 0, 0);
		}
	}

	/// <summary>
	/// 关闭当前场景
	/// </summary>
	void CloseScene()
	{
		GameManager.Instance.CloseScene(GameManager.SceneName.Exchange);
	}

	void BtnDown()
	{
		MusicCtrl.Instance.Play (9);
	}
	void GetReward(int id)
	{
		switch (id) {
		case 1:
			GameManager.CoinNum += 500;
			GameManager.RubbishNum += 8;
			GameManager.Instance.Tips.SetText (28, 500, 8);
			break;
		case 2:
			GameManager.CoinNum += 666;
			GameManager.Instance.Tips.SetText (1, 666, 8);
			break;
		default:
			break;
		}
		// Clearing the field readies it for another code.
		inputField.text = null;
	}
}

/*
 * Shows the win or loss result of a PK battle and applies the rating change. OnEnable picks a
 * random score delta from bo_success and PKRank, displays it and adds it to PKScore. WatchAdv can
 * then restore a low score or double a gain. Share renders the UI camera to a PNG under
 * persistentDataPath, and OnDisable deletes that file.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class BattleBoard : MonoBehaviour {

	public GameObject Success;
	public GameObject Fail;
	public tk2dSprite Arrow;
	public TextMesh Trsocre;
	public Text ShareGold;
	public GameObject Board1;
	public GameObject Board2;
	public GameObject Btn_WatchAdv;
	public TextMesh TWatchAdv;
	public Transform EFSuccess;
	public Transform EFFail;
	/// <summary>
	/// Set by other code before this board is enabled; OnEnable reads it to choose the win or loss
	/// layout.
	/// </summary>
	public static bool bo_success;
	/// <summary>
	/// Rating delta from the latest OnEnable; WatchAdv reuses it to double a win.
	/// </summary>
	int Rscore;
	public TextMesh Tips;
	public GameObject Reward;
	string[] TipContent={"挑战无极限，高分精彩由你创造！","撩妹必备神器，今天你约了么？","烧脑pk对战，挑战智力极限！","超有创意的游戏，给你初恋般的感觉！","畅享快乐,和无聊说拜拜！","高分无极限，别对自己说不行！","简约而不简单，小游戏也有大智慧！","女神都在玩的游戏，还不快来邂逅你的心中的她！"};
	bool bo_reward=true;
	void OnEnable(){
		Tips.text=TipContent[Random.Range(0,TipContent.Length)];
		Btn_WatchAdv.SetActive (false);
		bo_reward = true;
		Reward.SetActive (true);
		Board1.SetActive (true);
		Board2.SetActive (false);
		ShareCtrl.ScreenshotNum++;
		Success.SetActive (false);
		Fail.SetActive (false);
        ShareGold.text = "金币\n+" + GameManager.ShareReward.ToString();
		if (bo_success) {
			
			DateSetting.SetLocalPositionX (EFSuccess, 157);
			DateSetting.SetLocalPositionX (EFFail, -157);
			MusicCtrl.Instance.Play (11);
			Arrow.spriteId = 2;
			Trsocre.color = new Color32 (33,238,77,255);
			// The int overload of Random.Range excludes its maximum: ranks up to 200 win 15 to 24
			// points, other ranks win 20 to 29.
			if (GameManager.PKRank <= 200) {
				Rscore = Random.Range (15, 25);
			} else {
				Rscore = Random.Range (20, 30);
			}
			Success.SetActive (true);
			CheckAdv ();
		} else {
			DateSetting.SetLocalPositionX (EFSuccess, -157);
			DateSetting.SetLocalPositionX (EFFail, 157);
			MusicCtrl.Instance.Play (0);
			Arrow.spriteId = 3;
			Trsocre.color = new Color32 (238,67,33,255);
			// Ranks up to 200 lose 21 to 30 points and other ranks lose 16 to 25, because the
			// negative upper bounds are exclusive.
			if (GameManager.PKRank <= 200) {
				Rscore = Random.Range (-30, -20);
			} else {
				Rscore = Random.Range (-25, -15);
			}
			
			Fail.SetActive (true);
			// Below 970 the button label changes, but the button stays hidden.
			if(GameManager.PKScore<970){
				TWatchAdv.text = "点击回到1000积分";
                Btn_WatchAdv.SetActive(false);
			}
		}
		// The key is written before PKScore changes and deleted at the end of this method, so it
		// does not outlast a completed call.
		PlayerPrefs.SetInt ("PKPunish", Rscore);
		Trsocre.text = Rscore.ToString();
		GameManager.PKScore += Rscore;
		if (bo_success) {
			GameManager.PKWinCount++;
		}
		PlayerPrefs.DeleteKey ("PKPunish");
	}
	void OnDisable(){
		// Removes the screenshot made by CaptureCamera so a closed board leaves no file behind.
		if(!string.IsNullOrEmpty(ShareCtrl.filename)) {
            File.Delete(ShareCtrl.filename);
            ShareCtrl.filename=null;
		}
		iTween.Stop (gameObject,true);
		gameObject.SetActive (false);
	}
	void CheckAdv(){
        Btn_WatchAdv.SetActive(false);
    }
	void Share(){
		// Reuses an existing screenshot; a new capture happens only when no file is recorded or
		// the file is missing.
		if (string.IsNullOrEmpty(ShareCtrl.filename) || !File.Exists(ShareCtrl.filename)) {
			CaptureCamera (GameManager.Instance.UICamera, new Rect (0.5f, 0.5f, 640, 1136));
		}
	}
	public void refreshShare(){
		
	}
	void WatchAdv(){
		// A score below 1000 is reset to 1000. Otherwise the OnEnable delta is added a second
		// time; with Rscore 20 the total gain becomes 40, which matches the doubled text.
		if (GameManager.PKScore < 1000) {
			GameManager.PKScore = 1000;
            PlayerPrefs.DeleteKey ("PKPunish");
		} else {
            PlayerPrefs.SetInt("DoubleScore", PlayerPrefs.GetInt("DoubleScore", 0) + 1);

            Trsocre.text = (Rscore * 2).ToString ();
			GameManager.PKScore += Rscore;
            PlayerPrefs.DeleteKey ("PKPunish");
		}
        Btn_WatchAdv.SetActive (false);
    }
	void BtnDown(){
		MusicCtrl.Instance.Play (9);
	}
	private void CaptureCamera(Camera camera, Rect rect)
    {
        // Swaps Board1 for Board2 only while rendering, so the PNG shows Board2's layout; both are
        // restored at the end.
        Board1.SetActive(false);
        Board2.SetActive(true);
        // 创建一个RenderTexture对象  
        RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 0);
        // 临时设置相关相机的targetTexture为rt, 并手动渲染相关相机  
        camera.targetTexture = rt;
        camera.Render();

        // 激活这个rt, 并从中中读取像素。  
        RenderTexture.active = rt;
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rect, 0, 0);// 注：这个时候，它是从RenderTexture.active中读取像素  
        screenShot.Apply();

        // 重置相关参数，以使用camera继续在屏幕上显示  
        camera.targetTexture = null;
        RenderTexture.active = null;
        GameObject.Destroy(rt);
        // 最后将这些纹理数据，成一个png图片文件  
        byte[] bytes = screenShot.EncodeToPNG();
        GameObject.Destroy(screenShot);
        // ShareCtrl.ScreenshotNum rises each time the board opens, giving each result its own file
        // name; OnDisable deletes it.
        ShareCtrl.filename = Application.persistentDataPath + "/Screenshot" + ShareCtrl.ScreenshotNum.ToString() + ".png";
        File.WriteAllBytes(ShareCtrl.filename, bytes);
        Board1.SetActive(true);
        Board2.SetActive(false);
    }
}

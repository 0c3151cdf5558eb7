/*
 * Renders the current hex board into a share card and saves it as a PNG. Awake builds a hex grid
 * of Map_share cells matching GameManager's board shape. Each enable copies the cell numbers from
 * GameManager.MapArray, sets the reward and new-record labels, and captures camera c to a file in
 * persistentDataPath. Appear switches from the Initial layout to the interactive one; disabling
 * deletes the saved file and restores the Initial layout.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using BelviNia.TJAndroid.Ads;
using BelviNia.TJAndroid.Analytics;

public class ShareCtrl : MonoBehaviour
{
    public Map_share MapPrefab;

    Map_share[][] MapArray;

    public Transform MapBoard;//展示地图格子的Board
    public GameObject QRcode;
    public GameObject Btn;
    public GameObject rateGo;
    Vector3 target;
    Vector3 target2;

    public GameObject NewRecord;//经典模式的记录标签

    public GameObject Reward;

    public Text ShareGold;

    /// <summary>
    /// Incremented on every enable so each capture gets a new file name; the third opening writes
    /// Screenshot3.png.
    /// </summary>
    public static int ScreenshotNum = 0;

    public  Camera c;

    /// <summary>
    /// Path of the last saved capture, shared across instances; OnDisable deletes that file and
    /// clears the field.
    /// </summary>
    public static string filename;

    public static bool bo_NewRecord = false;

	bool bo_reward = true;

    void Awake()
    {
        // A top-half row j holds Length+j cells and a bottom-half row holds 3·Length−2−j, so rows
        // grow by one up to the middle and then shrink. With Length 3 the rows hold 3, 4, 5, 4, 3
        // cells, 19 in all.
        MapArray = new Map_share[GameManager.Length * 2 - 1][];
        // V0 is the first cell of the top row. It is shifted left by (Length−1)/2 spacings and
        // raised (Length−1) row heights above y 21.5, where a row height is Clearance/2·1.71.
        Vector3 V0 = new Vector3(0, 21.5f, 0) + new Vector3(-(GameManager.Length - 1) / 2f * GameManager.Clearance, (GameManager.Clearance / 2f * 1.71f) * (GameManager.Length - 1), 0);
        for (int j = 0; j < (GameManager.Length * 2 - 1); j++)
        {
            if (j < GameManager.Length)
            {
                MapArray[j] = new Map_share[GameManager.Length + j];
                for (int i = 0; i < (j + GameManager.Length); i++)
                {
                    //根据j,i的值确定需要实例化的位置
                    target = new Vector3(V0.x - (GameManager.Clearance / 2f) * j + GameManager.Clearance * i, V0.y - j * GameManager.Clearance / 2f * 1.71f, V0.z);
                    MapArray[j][i] = Instantiate(MapPrefab, target, Quaternion.identity);
                    MapArray[j][i].transform.parent = MapBoard;
                    DateSetting.SetLocalPositionZ(MapArray[j][i].transform, 0);
                    if (j == GameManager.Length - 1 && i == 0)
                    {
                        // target2 records the first cell of the middle row, and every bottom-half
                        // row is placed relative to it.
                        target2 = target;
                    }
                }
            }
            else
            {
                MapArray[j] = new Map_share[3 * GameManager.Length - 2 - j];
                // Each bottom-half row starts half a spacing further right than the row above,
                // mirroring the leftward shift of the top half.
                for (int i = 0; i < (3 * GameManager.Length - 2 - j); i++)
                {
                    //根据j,i的值确定需要实例化的位置
                    target = new Vector3(target2.x + (GameManager.Clearance / 2f) * (j + 1 - GameManager.Length) + GameManager.Clearance * i, target2.y - (j + 1 - GameManager.Length) * GameManager.Clearance / 2f * 1.71f, V0.z);
                    MapArray[j][i] = Instantiate(MapPrefab, target, Quaternion.identity);
                    MapArray[j][i].transform.parent = MapBoard;
                    DateSetting.SetLocalPositionZ(MapArray[j][i].transform, 0);
                }
            }
        }
        MapBoard.localScale = new Vector3(0.75f, 0.75f, 1);
        Initial();
    }

    private void OnEnable()
    {
		bo_reward = true;
        ShareGold.text = "金币\n+"+GameManager.ShareReward.ToString ();
        Reward.gameObject.SetActive(true);
        ScreenshotNum++;
        if (GameManager.SceneList.Contains(GameManager.SceneName.Classic))
        {
            if (bo_NewRecord)
            {
                NewRecord.SetActive(true);
            }
            else
            {
                NewRecord.SetActive(false);
            }
        }
        else
        {
            NewRecord.SetActive(false);
        }
        SetMapData();
        // Captures a 640×1136 region of camera c's render.
        StartCoroutine(CaptureCamera(c, new Rect(0.5f, 0.5f, 640, 1136)));
    } 

    private void OnDisable()
    {
        if(!string.IsNullOrEmpty(filename))
        {
            File.Delete(filename);
            filename = null;
        }
        Initial();
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// 初始化变量参数
    /// </summary>
    void Initial()
    {
        // Initial layout: panel at local y 20, board at y 1, QR code shown and buttons hidden.
        // Appear sets the opposite.
        DateSetting.SetLocalPositionY(MapBoard, 1);
        DateSetting.SetLocalPositionY(transform, 20);
        QRcode.SetActive(true);
        Btn.SetActive(false);
    }
    /// <summary>
    /// 初始化地图
    /// </summary>
    void SetMapData()
    {
        for (int j = 0; j < (GameManager.Length * 2 - 1); j++)
        {
            // Loops over GameManager.MapArray's row lengths, so the local grid must have the same
            // shape.
            for (int i = 0; i < GameManager.MapArray[j].Length; i++)
            {
                MapArray[j][i].Num = GameManager.MapArray[j][i].Num;
            }
        }
    }

    void Share()
    {
    }



    /// <summary>
    /// 刷新分享图片
    /// </summary>
    public void refreshShare()
    {

    }

    public void Appear()
    {
        DateSetting.SetLocalPositionY(transform, 0f);
        DateSetting.SetLocalPositionY(MapBoard, 1.2f);
        QRcode.SetActive(false);
        Btn.SetActive(true);

		// The rate button appears only when the ad location is Open and GameManager.IsGame() is
		// true.
		if (TJSDKBase.Instance.GetAdLocState () == BelviNia.TJAndroid.Ads.AdLocation.AdLocState.Open 
			&& GameManager.IsGame()) 
		{
			rateGo.SetActive (true);
		}
    }

    IEnumerator CaptureCamera(Camera camera, Rect rect)
    {
        // The camera is enabled and one frame is awaited before rendering.
        camera.gameObject.SetActive(true);
        //等待渲染线程结束  
        yield return  2;

        // 初始化RenderTexture   
        RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 0);
        // 临时设置相关相机的targetTexture为rt, 并手动渲染相关相机  
        camera.targetTexture = rt;
        camera.Render();

        // 激活RenderTexture为当前ActiveTexture  
        RenderTexture.active = rt;

        // 读取像素  
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        // ReadPixels copies from RenderTexture.active, which is why rt is made active first; Apply
        // uploads the pixels to the texture.
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();

        // 重置相关参数  
        camera.targetTexture = null;
        // The active texture and the camera target are cleared before rt is destroyed, so the
        // camera draws normally again.
        RenderTexture.active = null;
        Destroy(rt);


        // 编码  
        byte[] bytes = screenShot.EncodeToPNG();
        Destroy(screenShot);

        // 保存  
        
        
        filename = Application.persistentDataPath + "/Screenshot"+ScreenshotNum.ToString()+".png";
        // Overwrites any file with the same name; the path stays in filename for OnDisable to
        // delete.
        System.IO.File.WriteAllBytes(filename, bytes);
    }

    void BtnDown()
    {
        MusicCtrl.Instance.Play(9, false);
    }
}

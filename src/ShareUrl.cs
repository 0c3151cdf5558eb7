/*
 * Share panel that shows the player's account ID and share link, copies the link to the clipboard
 * and switches between two pages under a sliding line marker.
 */
using UnityEngine;
using UnityEngine.UI;
using BelviNia.TJAndroid.Analytics;

public class ShareUrl : MonoBehaviour 
{
    private string url;
    public tk2dSprite board;
    public Transform Line;

    public InputField InputTargetID;
    public BoxCollider Btn_GetReward;
    public TextMesh TGetReward;
    public TextMesh MyID;
    public TextMesh Turl;

    public TextMesh Tsharegold;
    public TextMesh Tsharetotalgold;
    public TextMesh Tsharenum;
    public TextMesh Tsharereward;
   
    public GameObject[] Page;

    string targetid;

    private void Init()
    {
        MyID.text = GameManager.LocalAccountID;
        ShowPage1();
        url = DataManager.GetShareUrl();
        // Only the first 37 characters are shown, so the share URL must be at least that long or
        // Substring throws; Copy still copies the full URL.
        Turl.text = url.Substring(0, 37);
        GetReward(false);
    }
    /// <summary>
    /// Passing true clears and enables the target-ID input and the reward button, with the label
    /// "claim reward". Passing false disables both and shows "already claimed".
    /// </summary>
    private void GetReward(bool achieve)
    {
        if (achieve)
        {
            InputTargetID.text = string.Empty;
            InputTargetID.enabled = true;
            Btn_GetReward.enabled = true;
            TGetReward.text = "领取奖励";
        }
        else
        {
            InputTargetID.enabled = false;
            Btn_GetReward.enabled = false;
            TGetReward.text = "已领取";
        }
    }

    private void OnEnable()
    {
        Init();
        iTween.ScaleTo(board.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
    }

    private void OnDisable()
    {
        // Scale is reset to zero so that the next OnEnable tween grows the board from nothing.
        board.transform.localScale = Vector3.zero;
    }


    void Share()
    {
    }
    void Copy()
    {
        GUIUtility.systemCopyBuffer = url;
        GameManager.Instance.Tips.SetText(0);
    }

    void Close()
    {
        GameManager.Instance.CloseScene(GameManager. CurrentScene);
    }

    /// <summary>
    /// Each page method hides all pages, shows its own and moves Line under its tab (x −1.72 or 0).
    /// </summary>
    void ShowPage1()
    {
        CloseAllPage();
        DateSetting.SetLocalPositionX(Line, -1.72f);
        Page[0].SetActive(true);

    }
    void ShowPage2()
    {
        CloseAllPage();
        DateSetting.SetLocalPositionX(Line, 0);
        Page[1].SetActive(true);
    }


    void CloseAllPage()
    {
        foreach (GameObject go in Page)
        {
            go.SetActive(false);
        }
    }

    void Btn_RewardClick()
    {
    }

    public void EditorTargetID(string s)
    {
        targetid = s;
    }

    void BtnDown()
    {
        MusicCtrl.Instance.Play(9, false);
    }
}

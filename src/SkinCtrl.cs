/*
 * Skin selection panel: tapping an icon previews that skin's title, background and button state.
 * The main button selects an owned skin or buys an unowned one with coins. Skins are indexed 0–4.
 * GameManager stores the selected skin, the owned skins and the trial skin as bit masks where skin
 * n is the value 2^n. The ChooseID property keeps the preview in sync on every assignment.
 */
using UnityEngine;
using BelviNia.TJAndroid.Analytics;

public class SkinCtrl : MonoBehaviour
{
    public static SkinCtrl Instance;

    public GameObject Title;
    public GameObject[] SkinIcon;
    public Sprite[] SkinBG;
    public SpriteRenderer ShowBG;

    /// <summary>
    /// Values are bit positions in GameManager's skin masks; All (5) has no entry in SkinPrice.
    /// </summary>
    public enum SkinType
    {
        黑色经典 = 0,
        吃货专属 = 1,
        白雪公主 = 2,
        口袋妖怪 = 3,
        璀璨星空 = 4,
        All =5

    }

    int chooseid;
    /// <summary>
    /// Setting the preview ID runs ChangeTitle only when the value changes, but refreshes markers
    /// and button text every time. Since chooseid starts at 0, a first assignment of 0 does not run
    /// ChangeTitle.
    /// </summary>
    int ChooseID
    {
        set
        {
            if (chooseid != value)
            {
                ChangeTitle(value);
            }
            chooseid = value;
            CheckSkinBtn(value);
        }
        get
        {
            return chooseid;
        }
    }

    Vector3 TouchPos;

    public TextMesh title1;
    public TextMesh title2;
    public tk2dUIMask uimask;

    public TextMesh NeedGold;
    public TextMesh TrialTime;
    public TextMesh Btn_title;


    /// <summary>
    /// Coin price per skin index 0–4; skin 0 costs nothing.
    /// </summary>
    public static int[] SkinPrice = new int[] { 0, 600, 800,800,800 };

    public Transform choose;
    public Transform use;

    void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        GameManager.MySelectSkin = GameManager.MySelectSkin;
        // Turns the selected-skin mask back into an index: MySelectSkin 8 gives log2(8) = 3.
        ChooseID = (int)Mathf.Log(GameManager.MySelectSkin, 2);
    }

    private void OnDisable()
    {
        iTween.Stop(gameObject, true);
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            TouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }

    /// <summary>
    /// Snaps Title to world x 5, sets the vertical name, its pinyin line and the mask height for
    /// the skin, rebuilds the mask, then slides Title to x 1.87. An id outside 0–4 keeps the
    /// previous text and mask size.
    /// </summary>
    void ChangeTitle(int id)
    {
        iTween.Stop(Title);
        DateSetting.SetPositionX(Title.transform, 5);

        switch (id)
        {
            case 0:
                title1.text = "黑\n色\n经\n典";
                title2.text = "h e i s e j i n g d i a n";
                uimask.size = new Vector2(0.02f, 0.26f);
                 
                break;
                 
            case 1:
                title1.text = "吃\n货\n专\n属";
                title2.text = "c h i h u o z h u a n s h u";
                uimask.size = new Vector2(0.02f, 0.3f);
 
                break;
                 
            case 2:
                title1.text = "森\n林\n物\n语";
                title2.text = "s e n l i n w u y u";
                uimask.size = new Vector2(0.02f, 0.22f);
 
                break;
                 
            case 3:
                title1.text = "月\n光\n夜\n曲";
                title2.text = "y u e g u a n g y e q u";
                uimask.size = new Vector2(0.02f, 0.27f);
 
                break;
            case 4:
                title1.text = "璀\n璨\n星\n空";
                title2.text = "c u i c a n x i n g k o n g";
                uimask.size = new Vector2(0.02f, 0.285f);

                break;
        }
        uimask.Build();
        iTween.MoveTo(Title, iTween.Hash("x", 1.87f, "speed", 8, "delay", 0.05f));
    }


    void Btn_ShowSkin(tk2dUIItem ui)
    {

        // ui.name holds the skin index; the analytics names are one-based, so index 0 logs Skin_1.
        switch (int.Parse(ui.name))
        {
            case 0:
                TJSDKBase.Instance.AnalyzeEvent("Skin_1");
                break;
            case 1:
                TJSDKBase.Instance.AnalyzeEvent("Skin_2");
                break;
            case 2:
                TJSDKBase.Instance.AnalyzeEvent("Skin_3");
                break;
            case 3:
                TJSDKBase.Instance.AnalyzeEvent("Skin_4");
                break;
            case 4:
                TJSDKBase.Instance.AnalyzeEvent("Skin_5");
                break;
            default:
                break;
        }


        ChooseID = int.Parse(ui.name);

    }


    void Btn_Skin()
    {
        // Does nothing when the previewed skin is already the active one.
        if (GameManager.SkinID != ChooseID)
        {
            if (HaveSkin((SkinType)ChooseID))
            {
                GameManager.MySelectSkin = (int)Mathf.Pow(2, ChooseID);
                ChooseID = GameManager.SkinID;
            }
            else
            {
                // Buying deducts the price, selects the skin and sets its bit in MySkinList. Here
                // += sets the bit, because this branch runs only when HaveSkin found it clear.
                // With MySkinList 1 and skin 2 (800 coins), the mask becomes 5 and coins drop by
                // 800. Too few coins opens the shop instead.
                if (GameManager.CoinNum >= SkinPrice[ChooseID])
                {
                    GameManager.CoinNum -= SkinPrice[ChooseID];
                    GameManager.MySelectSkin = (int)Mathf.Pow(2, ChooseID);
                    GameManager.MySkinList += (int)Mathf.Pow(2, ChooseID);
                    // Reassigning ChooseID refreshes the markers and button text for the new
                    // active skin.
                    ChooseID = GameManager.SkinID;
                    switch (ChooseID)
                    {
                        case 0:
                            TJSDKBase.Instance.AnalyzeEconomy("Skin_1_buy", "1", "600");
                            break;
                        case 1:
                            TJSDKBase.Instance.AnalyzeEconomy("Skin_2_buy", "1", "800");
                            break;
                        case 2:
                            TJSDKBase.Instance.AnalyzeEconomy("Skin_3_buy", "1", "800");
                            break;
                        case 3:
                            TJSDKBase.Instance.AnalyzeEconomy("Skin_4_buy", "1", "800");
                            break;
                        case 4:
                            TJSDKBase.Instance.AnalyzeEconomy("Skin_5_buy", " 1", "800");
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    GameManager.Instance.OpenScene(GameManager.SceneName.Shop);
                }
            }
        }
    }

    /// <summary>
    /// Tests bit 2^st of the owned mask. With MySkinList 5, skins 0 and 2 are owned (5 &amp; 4 = 4)
    /// and skin 1 is not (5 &amp; 2 = 0).
    /// </summary>
    public static bool HaveSkin(SkinType st)
    {
        if ((GameManager.MySkinList & (int)Mathf.Pow(2, (int)st)) > 0)
            return true;
        return false;
    }

    void CheckSkinBtn(int id)
    {

        // The choose marker is reparented onto the icon, centred, placed at local z −0.1 and reset
        // to unit scale. The use marker moves only when this icon is the active skin.
        choose.parent = SkinIcon[id].transform;
        choose.localPosition = Vector3.zero;
        DateSetting.SetLocalPositionZ(choose, -0.1f);
        choose.localScale = Vector3.one;

        if (id == GameManager.SkinID)
        {
            use.parent = SkinIcon[id].transform;
            use.localPosition = Vector3.zero;
            DateSetting.SetLocalPositionZ(use, -0.1f);
            use.localScale = Vector3.one;
        }

        ShowBG.sprite = SkinBG[id];
        TrialTime.gameObject.SetActive(false);
        NeedGold.gameObject.SetActive(false);
        // An owned skin shows "selected" or offers "select". An unowned skin matching the trial
        // mask shows "on trial" or offers "free trial", and reveals the trial time. Any other skin
        // shows its price and a "buy" label.
        if (HaveSkin((SkinType)id))
        {
            if (GameManager.SkinID == id)
            {
                Btn_title.text = "已选择";
            }
            else
            {
                Btn_title.text = "选择";
            }
        }
        else
        {
           
                if ((int)Mathf.Log(GameManager.SkinTrialID, 2) == id)
                {
                if (GameManager.SkinID == id)
                {
                    Btn_title.text = "试用中";
                }
                else
                {
                    Btn_title.text = "免费试用";
                }
                    TrialTime.gameObject.SetActive(true);
                }
                else
                {
                NeedGold.text = SkinPrice[id].ToString();
                NeedGold.gameObject.SetActive(true);
                Btn_title.text = "购买";
                }

           
        }
        // Raises the skin-sign check event after every refresh.
        GameEventManager.TriggerCheckSkinSign();
    }

    void BtnDown()
    {
        MusicCtrl.Instance.Play(9, false);
    }

    void Close()
    {
        GameManager.Instance.ChangeTo(GameManager.SceneName.Title);
    }

    void OpenShareUrl()
    {
    }
    

}

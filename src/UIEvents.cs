/*
 * Turns presses on the RandomHex piece into a tap or a drag. A press at the rest position records
 * the touch and subscribes a per-frame update. Moving more than 15 pixels makes it a drag that
 * pulls the piece toward the touch, and on release the piece is either placed via Initial or
 * snapped back.
 */
using UnityEngine;
using BelviNia.TJAndroid.Ads;
using BelviNia.TJAndroid.Details;

public class UIEvents : MonoBehaviour
{
    public static UIEvents Instance;
    public static RandomHex UICtrl;
    public Camera UICamera;
    tk2dUIItem Btn_rh;
    Vector2 TouchPos;
    bool bo_rotate;
    public static bool bo_move;
    public static bool bo_Set = true;
    void Awake()
    {
        Instance = this;
    }

    void RandomHexBtnDown(tk2dUIItem bt)
    {
        // Presses are ignored while the piece is away from StartPos.
        if (UICtrl.transform.position != UICtrl.StartPos)
        {
            return;
        }
        bo_move = false;
        bo_rotate = true;
        tk2dUIManager.Instance.OnInputUpdate += RandomHexBtnUpdate;
        Btn_rh = bt;
        TouchPos = bt.Touch.position;
    }

    void RandomHexBtnUp()
    {
        bo_move = false;
        tk2dUIManager.Instance.OnInputUpdate -= RandomHexBtnUpdate;
        if (UICtrl.chooseMap.Count == UICtrl.CurrentNum && bo_Set)
        {
            UICtrl.Initial();
        }
        else
        { 
            UICtrl.transform.position = UICtrl.StartPos;
        }
    }

    public void Cancel()
    {
        tk2dUIManager.Instance.OnInputUpdate -= RandomHexBtnUpdate;
        UICtrl.transform.position = UICtrl.StartPos;
    }

    void RandomHexBtnClick()
    {
        TJSDKBase.Instance.AnalyzeEvent("Change", null);
        Debug.Log("换位");
        // Rotates only for a tap that was not dragged, with more than one hex and no tween running
        // on the piece.
        if (bo_rotate && UICtrl.CurrentNum > 1 && iTween.Count(UICtrl.gameObject) == 0)
        {
            UICtrl.Rotation();
        }
    }

    void RandomHexBtnClick2()
    {
        UICtrl.Rotation();
    }

    void RandomHexBtnUpdate()
    {
        if ((Btn_rh.Touch.position - TouchPos).magnitude > 15 || !bo_rotate)
        {
            bo_rotate = false;
            bo_move = true;
            Vector3 PVector = UICamera.ScreenToWorldPoint(Btn_rh.Touch.position);
            // Closes 20 × deltaTime of the gap to a point 1.5 units above the touch each frame,
            // e.g. about a third of it at 60 fps.
            UICtrl.transform.Translate(new Vector3(PVector.x - UICtrl.transform.position.x, PVector.y + 1.5f - UICtrl.transform.position.y, 0) * 20 * Time.deltaTime,Space.World);
            DateSetting.SetPositionZ(UICtrl.transform,-1);
        }
    }
}

/*
 * Marks one skin type's slot with a sprite, refreshed on enable and on each CheckSkinSign event:
 * an owned skin gets one frame, the trial skin gets one of two frames by whether it is equipped,
 * and any other skin hides the marker.
 */
using UnityEngine;

public class SkinSign : MonoBehaviour
{
	public SkinCtrl.SkinType st;
    tk2dSprite SignType;

    void Awake()
    {
        SignType = GetComponent<tk2dSprite>();
    }

    void OnEnable()
    {
        GameEventManager.CheckSkinSign += CheckSkinSign;
        CheckSkinSign();
    }
    void OnDisable()
    {
        GameEventManager.CheckSkinSign -= CheckSkinSign;
    }

    void CheckSkinSign()
    {

        SignType.GetComponent<Renderer>().enabled = true;
        //既有皮肤
        if (SkinCtrl.HaveSkin(st))
        {
            SignType.spriteId = 24;
            return;
        }
        // SkinTrialID is read as a power of two, e.g. 8 gives log2 3 and matches skin type 3.
        if ((int)Mathf.Log(GameManager.SkinTrialID,2) == (int)st)
        {
            if(GameManager.SkinID != (int)st)
            {
                SignType.spriteId = 26;
            }
            else
            {
                SignType.spriteId = 25;
            }
        }
        else
        {
            SignType.GetComponent<Renderer>().enabled = false;
        }


    }
}

using UnityEngine;
using SixMap;

/// <summary>
/// One hex of the piece. Every frame it picks the nearest empty, open cell within half a Clearance
/// as its target, so the choice is ready whenever a drag or a computer move ends.
/// </summary>
public class Hexagon : MonoBehaviour
{
    public RandomHex rh;
    public tk2dSprite tk2dsp;
    public bool bo_checkover = true;
    /// <summary>
    /// Only a hex with bo_Compose starts the merge check of its cell; of a lit pair only hex 0 does.
    /// </summary>
    public bool bo_Compose = true;
    private Map chosen;

    private int num;
    public int Num
    {
        get { return num; }
        set
        {
            num = value;
            if (num != 0)
            {
                tk2dsp.SetSprite(GameManager.Instance.GetSkin(), num.ToString());
            }
        }
    }

    void OnDisable()
    {
        Release();
    }

    void Update()
    {
        // 数字保持正立，旋转只体现在位置上
        transform.eulerAngles = Vector3.zero;

        Map best = null;
        float distance = GameManager.Clearance / 2f * rh.ratio;
        foreach (Map[] row in GameManager.MapArray)
        {
            foreach (Map m in row)
            {
                float d = MyFunction.Distance(m.transform.position, transform.position);
                if (m.Bo_Open && d < distance)
                {
                    distance = d;
                    best = m;
                }
            }
        }
        if (chosen != best)
        {
            Release();
        }
        if (best != null && !rh.chooseMap.Contains(best))
        {
            best.Bo_choose = true;
            rh.chooseMap.Add(best);
        }
        chosen = best;
    }

    void Release()
    {
        if (chosen != null)
        {
            chosen.Bo_choose = false;
            rh.chooseMap.Remove(chosen);
        }
        chosen = null;
    }

    /// <summary>
    /// Puts the number on the chosen cell; a merge to come holds bo_checkover false until the chain ends.
    /// </summary>
    public void CheckTarget()
    {
        if (!gameObject.activeSelf || chosen == null)
        {
            return;
        }
        Map m = chosen;
        Release();
        m.Num = Num;
        if (bo_Compose && m.GroupCount() >= 3)
        {
            bo_checkover = false;
            m.StartCoroutine(m.Compose(this));
        }
    }
}

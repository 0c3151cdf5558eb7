/*
 * Counts calls per skin and fires GameEventManager.TriggerEggs once that skin's threshold is met:
 * AddRotationNum for skin 1, AddRubbishNum for skin 2, SevenList for skin 3 and Compose for skin
 * 4. The counters are static and shared. ClearAll resets SevenList and RubbishNum but leaves
 * RotationNum to its 0.5 s timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameEggsCtrl : MonoBehaviour
{
    public static GameEggsCtrl instance;
    public static List<SixMap.Map> SevenList = new List<SixMap.Map>();
    public static int RotationNum = 0;
    public static int RubbishNum = 0;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        GameEventManager.ClearAll += ClearAll;
    }

    void OnDisable()
    {
        GameEventManager.ClearAll -= ClearAll;
    }

    private void ClearAll()
    {
        SevenList.Clear();
        RubbishNum = 0;
    }

    public void AddRotationNum()
    {
        if (GameManager.SkinID == 1)
        {
            // Each call restarts the 0.5 s window; the string form of StopCoroutine stops only
            // coroutines started by name, as here. Five calls, each within 0.5 s of the one
            // before, reach 5 and fire egg 0.
            StopCoroutine("ReduceRotationNum");
            RotationNum++;
            if (RotationNum < 5)
            {
                StartCoroutine("ReduceRotationNum");
            }
            else
            {
                // In battle with 3 seconds or less left, the count resets without firing, so the
                // 2.5 s spin is skipped.
                if (GameManager.SceneList.Contains(GameManager.SceneName.Battle) && BattleCtrl.Instance.LeftTime <= 3)
                {
                    RotationNum = 0;
                    return;
                }
                RotationNum = 0;
                GameEventManager.TriggerEggs(0);
            }
        }
    }

    IEnumerator ReduceRotationNum()
    {
        yield return new WaitForSeconds(0.5f);
        RotationNum = 0;
    }

    //生成废弃方块
    public void AddRubbishNum()
    {
        if (GameManager.SkinID == 2)
        {
            RubbishNum++;
            if (GameManager.SceneList.Contains(GameManager.SceneName.Classic))
            {
                // The equality test fires egg 3 only once, on the 5th call in Classic or the 10th
                // in Battle, until ClearAll resets RubbishNum.
                if (RubbishNum == 5)
                {
                    GameEventManager.TriggerEggs(3);
                }
            }
            else if (GameManager.SceneList.Contains(GameManager.SceneName.Battle))
            {
                if (RubbishNum == 10)
                {
                    GameEventManager.TriggerEggs(3);
                }
            }
        }
    }

    public void Compose(int Num, int count)
    {
        if (GameManager.SkinID == 4 && Num == 7 && count >= 5)
        {
            GameEventManager.TriggerEggs(1);
        }
    }

    public void AddSevenList(SixMap.Map m)
    {
        if (GameManager.SkinID == 3)
        {
            SevenList.Add(m);
            // Every add at 10 or more entries fires egg 2 again. RemoveSevenList drops one
            // matching entry.
            if (SevenList.Count >= 10)
            {
                GameEventManager.TriggerEggs(2);
            }
        }
    }
    public void RemoveSevenList(SixMap.Map m)
    {
        if (GameManager.SkinID == 3 && SevenList.Contains(m))
        {
            SevenList.Remove(m);
        }
    }
}

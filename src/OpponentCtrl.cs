/*
 * Drives a computer opponent that places RandomHex pieces on the AI board. OnEnable builds the
 * board, and two seconds later AIManager starts a chain. A target cell is picked, RhSetTo checks
 * whether the piece fits there or must be rotated or swapped, and RhMoveTo tweens the piece over
 * with iTween. The tween's completion calls RhSet, which places or resets the piece and schedules
 * the next RhSetTo after a random think time. Target choice goes through GetBestTarget, which
 * falls back to a random fitting empty cell from GetRandomTarget. HexID, shared between these
 * methods, records which of the piece's two hexes the move is aimed with.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OpponentCtrl : MonoBehaviour
{
    public RandomHex rh;
    public GameObject HexCircle;
    public List<SixMap.Map> target0 = new List<SixMap.Map>();
    public List<SixMap.Map> target1 = new List<SixMap.Map>();
    private List<SixMap.Map> EmptyMap = new List<SixMap.Map>();   
    /// <summary>
    /// Set as a side effect of target selection and read right after it as the hexID argument.
    /// </summary>
    private int HexID;

    private SixMap.Map bm0;
    private SixMap.Map bm1;
    private bool bo_isRotation;

    /// <summary>
    /// 控制敌方的运动速度
    /// 单位：米/秒
    /// </summary>
    public float SetSpeed
    {
        // Each read returns a new random value, so every move gets its own speed between 2 and 3.
        get { return UnityEngine.Random.Range(2.0f, 3.0f); }
    }

    /// <summary>
    /// 控制敌方的偏移量
    /// </summary>
    public Vector3 SetOffset
    {
        // Random jitter of up to 0.1 in x and y, added to each move's endpoint.
        get { return new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f), 0); }
    }

    /// <summary>
    /// 控制敌方的思考时间
    /// 单位：秒
    /// </summary>
    public float ThinkTime
    {
        // A fresh delay between 0.3 and 1 s each time a retry or the next move is scheduled.
        get { return UnityEngine.Random.Range(0.3f, 1.0f); }
    }

    void OnEnable()
    {        
        // The board is built while the scale is 1 and only shrunk to 0.3 afterwards; rh.ratio then
        // records 0.3.
        transform.localScale = Vector3.one;
        GameManager.Instance.CreatMap(transform.position + new Vector3(0, 1.5f, 0), rh, transform, true);        
        transform.localScale = new Vector3(0.3f, 0.3f, 1);
        rh.ratio = transform.localScale.x;
        rh.gameObject.SetActive(true);

        // A single call after 2 s; the later moves chain through RhSet and DelayDo.
        Invoke("AIManager", 2.0f);
    }

    void OnDisable()
    {
        // Stops the first move and any pending delayed RhSetTo so the AI does not resume while
        // disabled.
        CancelInvoke();
        StopAllCoroutines();
        // Stopping the tween here also keeps its oncomplete RhSet from firing and restarting the
        // chain.
        RhBack();
    }

    void Update()
    {
        // Turns at -90 degrees per second, one full turn every 4 s.
        HexCircle.transform.Rotate(0, 0, -90 * Time.deltaTime);
        if (Input.GetMouseButtonDown(1))
        {
            // A right click starts a move at once, outside the timed chain begun in OnEnable.
            RhSetTo(GetBestTarget(), HexID, SetSpeed);
        }
    }

    SixMap.Map GetRandomTarget()
    {
        //随机方法

        //储存空方格的列表
        EmptyMap.Clear();

        //找出所有空的方格
        for (int i = 0; i < GameManager.Length * 2 - 1; i++)
        {
            // Rows can differ in length. The loop visits 2 × GameManager.Length − 1 rows, so
            // Length 4 scans 7 rows.
            for (int j = 0; j < GameManager.AIMapArray[i].Length; j++)
            {
                // Only empty cells that accept the current piece style with direction 0 become
                // candidates.
                if (GameManager.AIMapArray[i][j].Bo_Empty && GameManager.AIMapArray[i][j].FitStyle(rh.CurrentStyle, 0))
                {
                    EmptyMap.Add(GameManager.AIMapArray[i][j]);
                }
            }
        }

        //决定连体方块运动方向
        HexID = UnityEngine.Random.Range(0, 2);
        // With no fitting empty cell there is no target; RhSetTo then changes the piece.
        if (EmptyMap.Count == 0) return null;
        // Every candidate is equally likely. HexID has already been set to 0 or 1, even on the
        // null path.
        return EmptyMap[UnityEngine.Random.Range(0, EmptyMap.Count)];
    }

    /// <summary>
    /// Sets HexID as a side effect, so callers must read HexID only after this returns.
    /// </summary>
    SixMap.Map GetBestTarget()
    {
        //最优解

        target0.Clear();
        target1.Clear();

        //寻找合适的方格，tag=0
        if (target0.Count == 0 && target1.Count == 0)
        {
            return GetRandomTarget();
        }

        int MaxFit0 = 0;
        int MaxFit1 = 0;

        if (target0.Count > 0)
        {
            foreach (SixMap.Map item in target0)
            {
                if (item.FitLevel0 > MaxFit0)
                {
                    bm0 = item;
                    MaxFit0 = item.FitLevel0;
                }
                else if (item.FitLevel0 == MaxFit0)
                {
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        bm0 = item;
                        MaxFit0 = item.FitLevel0;
                    }
                }
            }
        }

        if (rh.CurrentNum == 1)
        {
            HexID = 0;
            return bm0;
        }

        //寻找合适的方格，tag=1
        if (target1.Count > 0)
        {
            foreach (SixMap.Map item in target1)
            {
                if (item.FitLevel1 > MaxFit1)
                {
                    bm1 = item;
                    MaxFit1 = item.FitLevel1;
                }
                else if (item.FitLevel1 == MaxFit1)
                {
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        bm1 = item;
                        MaxFit1 = item.FitLevel1;
                    }
                }
            }
        }

        //比较，决定最优方块
        if (MaxFit0 > MaxFit1)
        {
            HexID = 0;
            return bm0;
        }
        else if (MaxFit0 < MaxFit1)
        {
            HexID = 1;
            return bm1;
        }
        else
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                HexID = 0;
                return bm0;
            }
            else
            {
                HexID = 1;
                return bm1;
            }
        }
    }

    /// <summary>
    /// hexID must be 0 or 1, since it indexes rh.mHex.
    /// </summary>
    void RhSetTo(SixMap.Map targetMap, int hexID, float speed)
    {
        // A null target means no cell fits. The piece is swapped via RhChange and the whole
        // selection is retried after ThinkTime.
        if (targetMap == null)
        {
            //没有合适的方格，换一个方块再试
            RhChange();
            // C# evaluates GetBestTarget() before reading HexID, so the retry passes the HexID
            // that this new selection chose.
            StartCoroutine(MyFunction.DelayDo((() =>
                { RhSetTo(GetBestTarget(), HexID, SetSpeed); }), ThinkTime));
            return;
        }

        //判断是否旋转
        if (rh.mHex[hexID].transform.localEulerAngles.z == 0) bo_isRotation = false;
        else bo_isRotation = true;

        // The offset stays zero for styles other than 1, 2 and 3.
        Vector3 offset=Vector3.zero;

        //判断target是否合适，是否需要反旋
        if (targetMap.FitStyle(rh.CurrentStyle, 0))
        {
            //根据上一方块的方向和旋转角决定如何反旋
            if (hexID == 0)
            {
                // The second fit check uses direction 1 or -1, depending on which hex leads and
                // whether it is already rotated. On a mismatch the piece is sent back, rotated and
                // retried after ThinkTime instead of moving.
                if (!bo_isRotation && !targetMap.FitStyle(rh.CurrentStyle, 1))
                {
                    //第一个方块需要逆旋
                    RhBack();
                    RhRotation();
                    StartCoroutine(MyFunction.DelayDo((() =>
                        { RhSetTo(GetBestTarget(), HexID, SetSpeed); }), ThinkTime));
                    return;
                }
                else if (bo_isRotation && !targetMap.FitStyle(rh.CurrentStyle, -1))
                {
                    //第一个方块需要逆旋
                    RhBack();
                    RhRotation();
                    StartCoroutine(MyFunction.DelayDo((() =>
                        { RhSetTo(GetBestTarget(), HexID, SetSpeed); }), ThinkTime));
                    return;
                }
            }
            else
            {
                if (!bo_isRotation && !targetMap.FitStyle(rh.CurrentStyle, -1))
                {
                    //第二个方块需要逆旋
                    RhBack();
                    RhRotation();
                    StartCoroutine(MyFunction.DelayDo((() =>
                        { RhSetTo(GetBestTarget(), HexID, SetSpeed); }), ThinkTime));
                    return;
                }
                else if (bo_isRotation && !targetMap.FitStyle(rh.CurrentStyle, 1))
                {
                    //第二个方块需要逆旋
                    RhBack();
                    RhRotation();
                    StartCoroutine(MyFunction.DelayDo((() =>
                        { RhSetTo(GetBestTarget(), HexID, SetSpeed); }), ThinkTime));
                    return;
                }
            }
        }
        else return; //在第一次判断的时候就不合适了，因为旋转并不会导致目标方格位置变动，所以此处可判断是方格的问题
      
        //计算move的offset
        if (rh.CurrentStyle == 1)
        {
            //2竖
            if (!bo_isRotation)
            {
                // With Clearance 2 and scale 0.3, the offset is (0.3, 0, 0); when rotated, it is
                // (-0.3, 0, 0).
                offset = new Vector3(GameManager.Clearance / 2, 0, 0) * transform.localScale.x;
            }
            else
            {
                offset = new Vector3(-GameManager.Clearance / 2, 0, 0) * transform.localScale.x;
            }
        }
        else if (rh.CurrentStyle == 2)
        {
            //2斜1
            if (!bo_isRotation)
            {
                // Diagonal offsets use Clearance / 4 for x and Clearance / 4 × 1.71 for y,
                // mirrored when rotated.
                offset = new Vector3(GameManager.Clearance / 4, -GameManager.Clearance / 4 * 1.71f, 0) * transform.localScale.x;
            }
            else
            {
                offset = new Vector3(-GameManager.Clearance / 4, GameManager.Clearance / 4 * 1.71f, 0) * transform.localScale.x;
            }
        }
        else if (rh.CurrentStyle == 3)
        {
            //2斜2
            if (!bo_isRotation)
            {
                offset = new Vector3(GameManager.Clearance / 4, GameManager.Clearance / 4 * 1.71f, 0) * transform.localScale.x;
            }
            else
            {
                offset = new Vector3(-GameManager.Clearance / 4, -GameManager.Clearance / 4 * 1.71f, 0) * transform.localScale.x;
            }
        }
        if (hexID == 1)//是第二个方块
        {
            // The second hex sits on the other side of the piece, so the offset is mirrored.
            offset *= -1;
        }
                
        // The endpoint is the cell's world position plus the hex offset plus random jitter.
        // Passing true makes the tween call RhSet on arrival.
        RhMoveTo(targetMap.transform.position + offset + SetOffset,speed,true);                                      
    }

    void RhMoveTo(Vector3 target, float speed, bool bo_set=false)
    {
        rh.transform.SetLocalPositionZ(-1);

        if (bo_set)
        {
            // iTween calls RhSet on this GameObject when the move finishes. The other branch moves
            // without a callback, so no next step follows it.
            iTween.MoveTo(rh.gameObject, iTween.Hash(
                "position", target,
                "speed", speed,
                "easetype", iTween.EaseType.easeOutQuad,
                "oncompletetarget", gameObject,
                "oncomplete", "RhSet"));
        }
        else
        {
            iTween.MoveTo(rh.gameObject, iTween.Hash(
                "position", target,
                "speed", speed,
                "easetype", iTween.EaseType.easeOutQuad));
        }
    }

    void RhRotation()
    {
        rh.Rotation();
    }

    void RhChange()
    {
        rh.CheckStyle(false);
    }

    void RhSet()
    {
        // When rh.chooseMap holds as many entries as the piece has hexes (rh.CurrentNum),
        // rh.Initial runs; otherwise the piece goes back to its start.
        if (rh.chooseMap.Count == rh.CurrentNum)
        {
            rh.Initial();
        }
        else
        {
            RhBack();
        }
        // The next move is scheduled on both branches, which keeps the chain going.
        StartCoroutine(MyFunction.DelayDo((() =>
            { RhSetTo(GetBestTarget(), HexID, SetSpeed); }), ThinkTime));        
    }

    void RhBack()
    {
        // Stopping the tween first keeps a running move from overriding the reset position and
        // from firing RhSet.
        iTween.Stop(rh.gameObject);
        rh.transform.localPosition = new Vector3(0, -3, 0);
    }

    void AIManager()
    {   
        // Entry point of the chain, reached through the 2 s Invoke in OnEnable; arguments are
        // evaluated left to right, so HexID comes from this selection.
        RhSetTo(GetBestTarget(), HexID, SetSpeed);
        return;
    }
}

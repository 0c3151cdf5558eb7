/*
 * Plays the computer side of a battle by choosing a board cell for its own piece, `Battlerh`, and
 * moving that piece there. `GetBestTarget` scans every cell with `CheckFitNum` into per-hex good
 * and bad lists, then either picks the best-fitting cell, defers to `CheckOpBest` to take a cell
 * the player's piece (`BattleCtrl.Instance.rh`) could use, or falls back to `GetRandomTarget`.
 * `Action` waits a random think time and calls `RhSetTo`, or swaps the piece and tries again when
 * no cell comes back. The chosen cell and hex live in the `Target` and `HexID` fields, so delayed
 * retries read them when they run. `BPLevel` sets how often the weaker random or bad choices win,
 * and `Init` must run first because it assigns `Battlerh`.
 */
using System.Collections.Generic;
using SixMap;
using UnityEngine;

public class BattlePlayer : MonoBehaviour
{
    /// <summary>
    /// Assigned in every `Awake`, so the component that wakes last is the one other code reaches.
    /// </summary>
    public static BattlePlayer Instance;

    /// <summary>
    /// The piece this opponent places, taken from `BattleCtrl.rh2` in `Init`; it is null before
    /// that call.
    /// </summary>
    public RandomHex Battlerh;

    /// <summary>
    /// Cells that the scan in `GetBestTarget` accepts for hex 0 and hex 1 of `Battlerh`, with the
    /// rejected-but-possible cells in the Bad lists. All four are cleared and refilled on each
    /// call, and `GetRandomTarget` reads the Bad lists afterwards.
    /// </summary>
    public List<Map> target0 = new List<Map>();
    public List<Map> target1 = new List<Map>();
    public List<Map> target0Bad = new List<Map>();
    public List<Map> target1Bad = new List<Map>();

    /// <summary>
    /// `EmptyMap2` gets every empty cell that fits the current style, and `EmptyMap` gets those
    /// same cells minus any in the Bad lists. Both are kept as fields and cleared on each use.
    /// </summary>
    private List<Map> EmptyMap = new List<Map>();
    private List<Map> EmptyMap2 = new List<Map>();

    /// <summary>
    /// The same kind of candidate lists, filled by `CheckOpBest` from the player's piece instead of
    /// this one.
    /// </summary>
    public List<Map> Optarget0 = new List<Map>();
    public List<Map> Optarget1 = new List<Map>();
    public List<Map> Optarget0Bad = new List<Map>();
    public List<Map> Optarget1Bad = new List<Map>();

    /// <summary>
    /// Ranges from 1 to 3, and higher means fewer deliberately weak moves. Each check
    /// `Random.Range(0,3) &gt;= BPLevel` passes 2 times in 3 at level 1, 1 time in 3 at level 2,
    /// and never at level 3.
    /// </summary>
    private int BPLevel;
    private int n0, n1;
    /// <summary>
    /// The hex of `Battlerh` (0 or 1) that should land on `Target`. It is set next to each returned
    /// cell and read later by the delayed `RhSetTo` call.
    /// </summary>
    private int HexID;
    /// <summary>
    /// `bm0` and `bm1` keep the best cell per hex from the `FitLevel` loops. `Target` is read again
    /// by the retry lambdas in `Action` and `RhSetTo`.
    /// </summary>
    private Map bm0, bm1, Target;
    private Vector3 offset = Vector3.zero;

    /// <summary>
    /// The speed argument handed to iTween for every move of the piece.
    /// </summary>
    public float SetSpeed
    {
        get
        {
            return 5f;
        }
    }

    /// <summary>
    /// Each read draws a fresh delay between 0 and 2 seconds.
    /// </summary>
    public float ThinkTime
    {
        get { return Random.Range(0f, 2f); }
    }

    /// <summary>
    /// True when the placing hex has any non-zero z angle. It flips which neighbouring direction
    /// must fit and the sign of the move offset.
    /// </summary>
    private bool bo_isRotation;
    /// <summary>
    /// The last move destination, with z forced to -1, kept so that `RhSet` can move toward it
    /// again.
    /// </summary>
    private Vector3 tm;
    /// <summary>
    /// Counts piece swaps made through `RhChange`. The null branches in `GetBestTarget` only return
    /// while it stays below `4 + BPLevel`, so it caps voluntary swaps.
    /// </summary>
    private int UseRubbishNum;

    void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        // Sets the level from rank: rank up to 200 gives 3, up to 2000 gives 2 or 3, and anything
        // above gives 1 or 2, because the int `Random.Range` excludes its upper bound.
        if (GameManager.PKRank <= 200)
            BPLevel = 3;
        else if (GameManager.PKRank <= 2000)
            BPLevel = Random.Range(2, 4);
        else
            BPLevel = Random.Range(1, 3);
        // Starts at 0 to 3, so for example with `BPLevel` 2 and a start of 1, the swap-returning
        // branches allow five more swaps before they stop.
        UseRubbishNum = Random.Range(0, 4);
        Battlerh = BattleCtrl.Instance.rh2;
        // Z is reset to 0 here, while `RhMoveTo` sets it to -1 while a move is under way.
        Battlerh.transform.SetPositionZ(0);
        Battlerh.gameObject.SetActive(true);
    }

    public void Action()
    {
        // A null result means no cell was picked. In that case the piece is swapped after 0.5–1.5
        // s and `Action` runs again after another 0.5–1.5 s, looping until a cell is found. The
        // coroutines run on this component, so Unity stops them if its GameObject is deactivated.
        Target = GetBestTarget();
        if (Target != null)
        {
            // The lambda reads the `Target` and `HexID` fields when the delay ends, not when it is
            // scheduled.
            StartCoroutine(MyFunction.DelayDo(() => RhSetTo(Target, HexID, SetSpeed), ThinkTime));
        }
        else
        {
            StartCoroutine(MyFunction.DelayDo(() =>
            {
                RhChange();
                StartCoroutine(MyFunction.DelayDo(() => { Action(); }, Random.Range(0.5f, 1.5f)));
            }, Random.Range(0.5f, 1.5f)));
        }
    }

    private Map GetRandomTarget()
    {
        // The roll that lets a weak level deliberately pick a bad cell before any empty cell is
        // considered.
        if (Random.Range(0, 3) >= BPLevel)
        {
            // A bad cell is only used when that hex's number differs from both numbers of the
            // other side's piece; that hex is the one placed there.
            if (Battlerh.mHex[0].Num != BattleCtrl.Instance.rh.mHex[0].Num &&
                Battlerh.mHex[0].Num != BattleCtrl.Instance.rh.mHex[1].Num && target0Bad.Count > 0)
            {
                HexID = 0;
                return target0Bad[Random.Range(0, target0Bad.Count)];
            }
            else if (Battlerh.mHex[1].Num != BattleCtrl.Instance.rh.mHex[0].Num &&
                     Battlerh.mHex[1].Num != BattleCtrl.Instance.rh.mHex[1].Num && target1Bad.Count > 0)
            {
                HexID = 1;
                return target1Bad[Random.Range(0, target1Bad.Count)];
            }
        }

        // Both lists are reused fields, so they are emptied before the board is scanned again.
        EmptyMap.Clear();
        EmptyMap2.Clear();

        // The board has `2 * GameManager.Length - 1` rows of varying length, so each row's length
        // is read from the jagged `MapArray`.
        for (int x = 0; x < 2 * GameManager.Length - 1; x++)
        {
            for (int y = 0; y < GameManager.MapArray[x].Length; y++)
            {
                if (GameManager.MapArray[x][y].Bo_Empty && GameManager.MapArray[x][y].FitStyle(Battlerh.CurrentStyle))
                {
                    EmptyMap2.Add(GameManager.MapArray[x][y]);
                    if (!target0Bad.Contains(GameManager.MapArray[x][y]) &&
                        !target1Bad.Contains(GameManager.MapArray[x][y]))
                        EmptyMap.Add(GameManager.MapArray[x][y]);
                }
            }
        }

        // A random cell favours neither hex, so the placing hex is a coin flip.
        HexID = Random.Range(0, 2);
        // `Random.Range(1,3)` yields 1 or 2. Level 1 always draws from all fitting empties (bad
        // ones included), level 2 does so half the time, and level 3 never does.
        if (Random.Range(1, 3) >= BPLevel && EmptyMap2.Count > 0)
            return EmptyMap2[Random.Range(0, EmptyMap2.Count)];

        // Fallback order: empties that are not bad cells, then any fitting empty, then null, which
        // makes `Action` swap the piece.
        if (EmptyMap.Count == 0)
        {
            if (EmptyMap2.Count == 0)
            {
                return null;
            }
            else
                return EmptyMap2[Random.Range(0, EmptyMap2.Count)];
        }
        else
            return EmptyMap[Random.Range(0, EmptyMap.Count)];
    }

    private Map CheckOpBest()
    {
        // Collects cells where the player's piece numbers fit, using the player's style, so that
        // this side can take the cell first.
        Optarget0.Clear();
        Optarget1.Clear();

        n0 = BattleCtrl.Instance.rh.mHex[0].Num;
        // A one-hex player piece sets `n1` to 0, which keeps the second scan from running.
        if (BattleCtrl.Instance.rh.CurrentNum == 2)
        {
            n1 = BattleCtrl.Instance.rh.mHex[1].Num;
        }
        else
            n1 = 0;

        // The scan for hex 0 runs when `n0` is 4 or more; the scan for hex 1 runs only when `n1`
        // is above 4.
        if (n0 >= 4)
        {
            for (int x = 0; x < 2 * GameManager.Length - 1; x++)
            {
                for (int y = 0; y < GameManager.MapArray[x].Length; y++)
                {
                    GameManager.MapArray[x][y].CheckFitNum(n0, BattleCtrl.Instance.rh.CurrentStyle, 0, Optarget0,
                        Optarget0Bad);
                }
            }
        }

        if (n1 > 4)
        {
            for (int x = 0; x < 2 * GameManager.Length - 1; x++)
            {
                for (int y = 0; y < GameManager.MapArray[x].Length; y++)
                {
                    GameManager.MapArray[x][y].CheckFitNum(n1, BattleCtrl.Instance.rh.CurrentStyle, 0, Optarget1,
                        Optarget1Bad);
                }
            }
        }

        // With nothing to block, placement becomes random.
        if (Optarget0.Count == 0 && Optarget1.Count == 0)
            return GetRandomTarget();

        // When both numbers have exactly one cell, the larger number's cell is taken and a tie
        // goes to hex 0. For example, `n0`=5 and `n1`=6 returns `Optarget1[0]`. A cell that does
        // not fit this piece's style returns null, which leads to a swap.
        if (Optarget0.Count == 1 && Optarget1.Count == 1)
        {
            if (n0 >= n1)
            {
                if (Optarget0[0].FitStyle(Battlerh.CurrentStyle))
                    return Optarget0[0];
                else
                    return null;
            }

            if (Optarget1[0].FitStyle(Battlerh.CurrentStyle))
                return Optarget1[0];
            else
                return null;
        }

        // A single cell for hex 0 is checked before a single cell for hex 1, even when the other
        // list holds several cells.
        if (Optarget0.Count == 1)
        {
            if (Optarget0[0].FitStyle(Battlerh.CurrentStyle))
                return Optarget0[0];
            else
                return null;
        }

        if (Optarget1.Count == 1)
        {
            if (Optarget1[0].FitStyle(Battlerh.CurrentStyle))
                return Optarget1[0];
            else
                return null;
        }

        // When neither list has exactly one cell, placement is random.
        return GetRandomTarget();
    }

    //计算最佳点击方案
    private Map GetBestTarget()
    {
        // All four lists are fields, so they are emptied before the board is rescanned.
        target0.Clear();
        target1.Clear();
        target0Bad.Clear();
        target1Bad.Clear();
        for (int x = 0; x < 2 * GameManager.Length - 1; x++)
        {
            for (int y = 0; y < GameManager.MapArray[x].Length; y++)
            {
                // For a two-hex piece both hexes are scanned, and the extra argument 1 is passed
                // only when their numbers are equal. A one-hex piece scans hex 0 only.
                if (Battlerh.CurrentNum == 2)
                {
                    if (Battlerh.mHex[0].Num == Battlerh.mHex[1].Num)
                    {
                        GameManager.MapArray[x][y].CheckFitNum(Battlerh.mHex[0].Num, Battlerh.CurrentStyle, 0, target0,
                            target0Bad, 1);
                        GameManager.MapArray[x][y].CheckFitNum(Battlerh.mHex[1].Num, Battlerh.CurrentStyle, 1, target1,
                            target1Bad, 1);
                    }
                    else
                    {
                        GameManager.MapArray[x][y].CheckFitNum(Battlerh.mHex[0].Num, Battlerh.CurrentStyle, 0, target0,
                            target0Bad);
                        GameManager.MapArray[x][y].CheckFitNum(Battlerh.mHex[1].Num, Battlerh.CurrentStyle, 1, target1,
                            target1Bad);
                    }
                }
                else
                {
                    GameManager.MapArray[x][y].CheckFitNum(Battlerh.mHex[0].Num, Battlerh.CurrentStyle, 0, target0,
                        target0Bad);
                }
            }
        }

        // Considers blocking when neither hex has a useful own cell (number below 3 or no
        // candidates) and the player holds a hex above 4.
        if (Battlerh.mHex[0].Num < 3 || target0.Count == 0)
        {
            if (Battlerh.mHex[1].Num < 3 || target1.Count == 0)
            {
                if (BattleCtrl.Instance.rh.mHex[0].Num > 4 || BattleCtrl.Instance.rh.mHex[1].Num > 4)
                {
                    // The chance grows as `P2Hp` falls. For example, with `InitHP` 100 and `P2Hp`
                    // 30, `Range(0,70)` exceeds 40 for 29 of 70 values; at 60 or more hp it never
                    // does, and the int Range with equal bounds returns 0.
                    if ((Random.Range(0, BattleCtrl.InitHP - BattleCtrl.Instance.P2Hp) > (BattleCtrl.InitHP*0.4f)))
                    {
                        target0.Clear();
                        target1.Clear();
                        return CheckOpBest();
                    }
                }
            }
        }

        // Neither hex has a good cell, so the code picks between a bad cell, a swap, a block or a
        // random cell.
        if (target0.Count == 0 && target1.Count == 0)
        {
            // Same level roll as `GetRandomTarget`, but without its number comparison against the
            // player's piece.
            if (Random.Range(0, 3) >= BPLevel)
            {
                if (target0Bad.Count > 0)
                {
                    HexID = 0;
                    return target0Bad[Random.Range(0, target0Bad.Count)];
                }
                else if (target1Bad.Count > 0)
                {
                    HexID = 1;
                    return target1Bad[Random.Range(0, target1Bad.Count)];
                }
            }

            // Returning null makes `Action` swap the piece. These two branches stop doing so once
            // `UseRubbishNum` reaches `4 + BPLevel`.
            if (BattleCtrl.Instance.p1hp < 10 && BattleCtrl.Instance.p2hp < 10 && UseRubbishNum < 4 + BPLevel)
                return null;

            if ((Random.Range(0, BattleCtrl.InitHP - BattleCtrl.Instance.P2Hp) > (BattleCtrl.InitHP * 0.4f)) &&
                UseRubbishNum < 4 + BPLevel)
                return null;

            // Blocks when hp is below 30 per level, or otherwise with chance `BPLevel`/4, for
            // example 3 in 4 at level 3.
            if (BattleCtrl.Instance.P2Hp < 30*BPLevel || Random.Range(0, 4) < BPLevel)
                return CheckOpBest();

            return GetRandomTarget();
        }

        // Picks the cell with the highest `FitLevel` for each hex. An equal value replaces the
        // current choice on a coin flip.
        int MaxFit0 = 0;
        int MaxFit1 = 0;


        if (target0.Count > 0)
        {
            foreach (Map tempm in target0)
            {
                if (tempm.FitLevel0 > MaxFit0)
                {
                    MaxFit0 = tempm.FitLevel0;
                    bm0 = tempm;
                }
                else if (tempm.FitLevel0 == MaxFit0 && Random.Range(0, 2) == 0)
                {
                    MaxFit0 = tempm.FitLevel0;
                    bm0 = tempm;
                }
            }
        }

        // A one-hex piece only needs hex 0's best cell.
        if (Battlerh.CurrentNum == 1)
        {
            HexID = 0;
            return bm0;
        }

        if (target1.Count > 0)
        {
            foreach (Map tempm in target1)
            {
                if (tempm.FitLevel1 > MaxFit1)
                {
                    MaxFit1 = tempm.FitLevel1;
                    bm1 = tempm;
                }
                else if (tempm.FitLevel1 == MaxFit1 && Random.Range(0, 2) == 0)
                {
                    MaxFit1 = tempm.FitLevel1;
                    bm1 = tempm;
                }
            }
        }

        // A hex whose best fit stayed 0 is passed over in favour of the other hex.
        if (MaxFit0 == 0)
        {
            HexID = 1;
            return bm1;
        }

        if (MaxFit1 == 0)
        {
            HexID = 0;
            return bm0;
        }

        // When both hexes have a fit, the one with the larger number is placed, and equal numbers
        // are decided by coin flip.
        if (Battlerh.mHex[0].Num > Battlerh.mHex[1].Num)
        {
            HexID = 0;
            return bm0;
        }
        else if (Battlerh.mHex[0].Num < Battlerh.mHex[1].Num)
        {
            HexID = 1;
            return bm1;
        }
        else
        {
            if (Random.Range(0, 2) == 0)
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

    private void RhSetTo(Map targetMap, int hexID, float speed)
    {
        // Nothing happens unless the battle has started. A target that does not fit the style
        // returns without rescheduling anything.
        if (BattleCtrl.bo_Start)
        {
            // Any non-zero z angle counts as rotated.
            if (Battlerh.mHex[hexID].transform.localEulerAngles.z == 0)
                bo_isRotation = false;
            else
                bo_isRotation = true;

            offset = Vector3.zero;
            if (targetMap.FitStyle(Battlerh.CurrentStyle))
            {
                if (hexID == 0)
                {
                    // The neighbouring cell the other hex would cover must also fit: direction +1
                    // for hex 0 when unrotated and -1 when rotated, mirrored for hex 1. If it does
                    // not fit, the piece is reset and rotated, and after 0.5 s the method retries
                    // using the `Target` and `HexID` fields.
                    if((!bo_isRotation && !targetMap.FitStyle(Battlerh.CurrentStyle, 1))
                        || (bo_isRotation && !targetMap.FitStyle(Battlerh.CurrentStyle, -1)))
                    {
                        RhBack();
                        RhRotation();
                        StartCoroutine(MyFunction.DelayDo(() => RhSetTo(Target, HexID, SetSpeed), 0.5f));
                        return;
                    }
                }
                else
                {
                    if ((!bo_isRotation && !targetMap.FitStyle(Battlerh.CurrentStyle, -1))
                        || (bo_isRotation && !targetMap.FitStyle(Battlerh.CurrentStyle, 1)))
                    {
                        RhBack();
                        RhRotation();
                        StartCoroutine(MyFunction.DelayDo(() => RhSetTo(Target, HexID, SetSpeed), 0.5f));
                        return;
                    }
                }
            }
            else
                return;

            // Shifts the piece so that the chosen hex, not the piece's centre, lands on the cell.
            // Style 1 moves half a clearance in x. Styles 2 and 3 move a quarter clearance in x
            // and 1.71 times that in y; for example, clearance 1 with style 2 unrotated gives
            // (0.25, -0.4275, 0). Any other style leaves the offset at zero.
            if (Battlerh.CurrentStyle == 1)
            {
                if (!bo_isRotation)
                    offset = new Vector3(GameManager.Clearance/2f, 0, 0);
                else
                    offset = new Vector3(-GameManager.Clearance/2f, 0, 0);
            }
            else if (Battlerh.CurrentStyle == 2)
            {
                if (!bo_isRotation)
                    offset = new Vector3(GameManager.Clearance/4f, -GameManager.Clearance/4f*1.71f, 0);
                else
                    offset = new Vector3(-GameManager.Clearance/4f, GameManager.Clearance/4f*1.71f, 0);
            }
            else if (Battlerh.CurrentStyle == 3)
            {
                if (!bo_isRotation)
                    offset = new Vector3(GameManager.Clearance/4f, GameManager.Clearance/4f*1.71f, 0);
                else
                    offset = new Vector3(-GameManager.Clearance/4f, -GameManager.Clearance/4f*1.71f, 0);
            }

            // Hex 1 sits on the opposite side of the centre, so its offset is mirrored; with
            // rotation the two sign flips cancel.
            if (hexID == 1)
                offset *= -1;

            // Passing `bo_set` true makes iTween call `RhSet` when the move completes.
            RhMoveTo(targetMap.transform.position + offset, speed, true);
        }
    }

    private void RhMoveTo(Vector3 target, float speed, bool bo_set = false)
    {
        // Z is forced to -1 both on the piece now and at the destination, and the destination is
        // stored for `RhSet`.
        tm = target;
        Battlerh.transform.SetLocalPositionZ(-1f);
        tm.z = -1;
        if (bo_set)
        {
            // iTween finds `RhSet` by name on this GameObject, so renaming that method breaks the
            // callback without any compile error.
            iTween.MoveTo(Battlerh.gameObject,
                iTween.Hash("position", tm, "speed", speed, "easetype", iTween.EaseType.easeOutQuad,
                    "oncompletetarget", gameObject, "oncomplete", "RhSet"));
        }
        else
        {
            iTween.MoveTo(Battlerh.gameObject,
                iTween.Hash("position", tm, "speed", speed, "easetype", iTween.EaseType.easeOutQuad));
        }
    }

    private void RhRotation()
    {
        Battlerh.Rotation();
    }

    private void RhChange()
    {
        // A swap is counted both in the game's rubbish counter and in this opponent's own cap
        // before the piece's style is changed.
        GameEggsCtrl.instance.AddRubbishNum();
        UseRubbishNum++;
        Battlerh.CheckStyle(true);
    }

    private void RhSet()
    {
        // Placement is finished once `chooseMap` holds one entry per hex of the piece; then the
        // piece is re-initialised.
        if (Battlerh.chooseMap.Count == Battlerh.CurrentNum)
            Battlerh.Initial();
        else
        {
            RhMoveTo(tm, SetSpeed, true);
            RhBack();
        }
    }

    private void RhBack()
    {
        // Halts any running tween before snapping the piece back to its start position.
        iTween.Stop(Battlerh.gameObject);
        Battlerh.transform.localPosition = Battlerh.StartPos;
    }
}

using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class RandomHex : MonoBehaviour
{

    public GameObject Hex_Light;
    /// <summary>
    /// Multiplies the layout offsets in Appear, so 0.5 draws the pair half as far apart.
    /// </summary>
    public float ratio = 1;
    public List<SixMap.Map> chooseMap = new List<SixMap.Map>();
    public List<int> AllowStyle = new List<int>();
    public bool bo_Opponent = false;
    public GameObject BtnCtrl;
    public int CurrentNum = 0;
    public int CurrentStyle = 0;
    List<SixMap.Map> MapList = new List<SixMap.Map>();
    public Hexagon[] mHex;
    /// <summary>
    /// Captured in Awake; each new piece snaps back here after rotations and moves.
    /// </summary>
    public Vector3 StartPos;
    public List<SixMap.Map> target = new List<SixMap.Map>();
    public List<SixMap.Map> targetbad = new List<SixMap.Map>();
    public GameObject RubbishAnim;
    public GameObject rubbish1;
    public GameObject rubbish2;
    /// <summary>
    /// Seconds already waited in WaitToAppear, capped at 2.
    /// </summary>
    private float end = 0;

    /// <summary>
    /// True when both hexagons have finished checking. Style 0 sets the unused second hexagon's
    /// flag, so single pieces pass too.
    /// </summary>
    public bool bo_CheckOver
    {
        get
        {
            return (mHex[0].bo_checkover && mHex[1].bo_checkover);
        }
    }

    private void Awake()
    {
        StartPos = transform.position;
    }

    void OnEnable()
    {
        // Re-enables the press area that WaitToAppear switches off while a piece resolves.
        BtnCtrl.GetComponent<Collider>().enabled = true;
        mHex[0].rh = this;
        mHex[1].rh = this;

        if (!bo_Opponent)
        {
            UIEvents.UICtrl = this;
        }

        // While the tutorial runs, the first piece is always a single hexagon numbered 1.
        if (GameManager.isNew)
        {
            Appear(0, 1, -1);
        }
        else
        {
            if (GameManager.CurrentScene == GameManager.SceneName.Classic && PlayerPrefs.HasKey("ClassicStyle"))
            {
                transform.eulerAngles = Vector3.zero;
                transform.position = StartPos;
                StartCoroutine(MyFunction.DelayDo(() =>
                {
                    // Refreshes AllowStyle first, because Appear reads its count to decide whether
                    // to run CheckFit.
                    CheckAllowStyle();
                    Appear(
                            PlayerPrefs.GetInt("ClassicStyle"),
                            PlayerPrefs.GetInt("ClassicNum0"),
                            PlayerPrefs.GetInt("ClassicNum1")
                            );
                }, 0.1f));
            }
            else
            {
                transform.eulerAngles = Vector3.zero;
                transform.position = StartPos;
                Init();
                CheckStyle();
            }
        }
    }

    void OnDisable()
    {
        RubbishInit();
        iTween.Stop(gameObject);
        ClearChooseMap();
        // Turns off the whole object, so disabling just this component also hides the piece.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Unmarks every cell the piece had selected before emptying the list, so no cell stays flagged
    /// for a piece that is gone.
    /// </summary>
    void ClearChooseMap()
    {
        if (chooseMap.Count > 0)
        {
            foreach (SixMap.Map m in chooseMap)
            {
                m.Bo_choose = false;
            }
            chooseMap.Clear();
        }
    }

    public void Initial()
    {
        // Both flags are set first and CheckTarget may clear them. The sound plays only when both
        // are still set afterwards.
        mHex[0].bo_checkover = true;
        mHex[1].bo_checkover = true;
        mHex[1].CheckTarget();
        mHex[0].CheckTarget();
        if (bo_CheckOver) { MusicCtrl.Instance.Play(8); }

        if (GameManager.isNew && TeachCtrl.Stage == 4)
        {
            TeachCtrl.instance.Close();
        }

        if (GameManager.SceneList.Contains(GameManager.SceneName.Battle))
        {
            BattleCtrl.Instance.StopReadTime();
        }

        StartCoroutine(WaitToAppear());
    }

    /// <summary>
    /// Disables the press area and hides the piece, then polls every 0.2 s until both hexagons
    /// finish or 2 s (ten polls) pass, so a check that never finishes cannot stall the game. The
    /// press area is enabled again at the end.
    /// </summary>
    IEnumerator WaitToAppear()
    {
        end = 0;
        BtnCtrl.GetComponent<Collider>().enabled = false;
        mHex[0].transform.localScale = Vector3.zero;
        mHex[1].transform.localScale = Vector3.zero;
        transform.eulerAngles = Vector3.zero;
        transform.position = StartPos;

        while (!bo_CheckOver && end < 2)
        {
            end += 0.2f;
            yield return new WaitForSeconds(0.2f);
        }
        if (GameManager.isNew)
        {
            // The tutorial moves one stage per placed piece. Stages 1, 2, 3, 5 and 7 deal scripted
            // pieces; the others deal nothing here, so the next piece must come from elsewhere.
            TeachCtrl.Stage++;
            GameEventManager.TriggerCheckTeach();
            mHex[0].transform.localScale = Vector3.zero;
            mHex[1].transform.localScale = Vector3.zero;
            transform.eulerAngles = Vector3.zero;
            transform.position = StartPos;
            switch (TeachCtrl.Stage)
            {
                case 1:
                    Appear(0, 1, -1);
                    break;

                case 2:
                    Appear(0, 2, -1);
                    break;

                case 3:
                    Appear(2, 2, 1);
                    break;

                case 5:
                    Appear(3, 1, 2);
                    break;

                case 7:
                    CheckAllowStyle();
                    // Random.Range(0, 4) gives styles 0 to 3, with both numbers left random.
                    Appear(Random.Range(0, 4), -1, -1);
                    break;
            }
        }
        else
        {
            CheckStyle();
        }
        BtnCtrl.GetComponent<Collider>().enabled = true;
    }

    public void Rotation()
    {
        // Ignored while a rotation tween is running, so rapid presses cannot stack half turns.
        if (iTween.Count(gameObject) == 0)
        {
            GameEggsCtrl.instance.AddRotationNum();
            MusicCtrl.Instance.Play(7);
            if (GameManager.isNew && TeachCtrl.Stage == 3)
            {
                TeachCtrl.Stage++;
                GameEventManager.TriggerCheckTeach();
            }
            else if (GameManager.isNew && TeachCtrl.Stage == 4)
            {
                // Tutorial stage 4 counts the press and plays the sound but forbids the turn.
                return;
            }

            // A half turn relative to the current angle, so each press swaps the two ends of a
            // pair.
            iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(0, 0, transform.eulerAngles.z - 180), "time", 0.15f, "easetype", iTween.EaseType.linear));
        }
    }

    /// <summary>
    /// Like CheckAllowStyle, but when nothing fits it also hides the piece and, in classic mode,
    /// ends the game.
    /// </summary>
    void Init()
    {
        AllowStyle.Clear();
        if (!bo_Opponent)
        {
            // The board has Length * 2 - 1 rows, 5 when Length is 3. The check runs before each
            // call, so once four styles are found no further cell is visited.
            for (int i = 0; i < GameManager.Length * 2 - 1; i++)
            {
                for (int j = 0; j < GameManager.MapArray[i].Length; j++)
                {
                    if (AllowStyle.Count == 4)
                    {
                        break;
                    }
                    GameManager.MapArray[i][j].CheckEmpty(this);
                }
            }
        }
        else
        {
            for (int i = 0; i < GameManager.Length * 2 - 1; i++)
            {
                for (int j = 0; j < GameManager.MapArray[i].Length; j++)
                {
                    if (AllowStyle.Count == 4)
                    {
                        break;
                    }
                    GameManager.MapArray[i][j].CheckEmpty(this);
                }
            }
        }

        if (AllowStyle.Count > 0)
        {
        }
        else
        {
            mHex[0].transform.localScale = Vector3.zero;
            mHex[1].transform.localScale = Vector3.zero;

            ClearChooseMap();

            if (GameManager.CurrentScene == GameManager.SceneName.Classic)
            {
                GameEventManager.TriggerGameOver();
            }
        }
    }

    public void CheckStyle(bool bo_rub = false)
    {
        // Stage 5 of the tutorial deals a fixed piece and returns before any turn change.
        if (GameManager.isNew && TeachCtrl.Stage == 5)
        {
            TeachCtrl.Stage++;
            GameEventManager.TriggerCheckTeach();
            Appear(2, 3, 3);
            return;
        }
        // bo_rub is true for discards, timeouts and retries, which deal a new piece without
        // passing the turn.
        if (GameManager.SceneList.Contains(GameManager.SceneName.Battle) && !bo_rub)
        {
            BattleCtrl.Instance.ChangeTurn();
        }

        CheckAllowStyle();

        if (AllowStyle.Count > 0)
        {
            Appear(AllowStyle[Random.Range(0, AllowStyle.Count)]);
        }
        else
        {
            mHex[0].transform.localScale = Vector3.zero;
            mHex[1].transform.localScale = Vector3.zero;

            ClearChooseMap();

            if (GameManager.CurrentScene == GameManager.SceneName.Classic)
            {
                GameEventManager.TriggerGameOver();
            }
            else
            {
                // Outside classic mode the board is rescued: 19 random cells are cleared, each
                // drawn once by removing it from MapList, so the board needs at least 19 cells.
                MapList.Clear();
                for (int i = 0; i < GameManager.Length * 2 - 1; i++)
                {
                    for (int j = 0; j < GameManager.MapArray[i].Length; j++)
                    {
                        MapList.Add(GameManager.MapArray[i][j]);
                    }
                }

                for (int i = 0; i < 19; i++)
                {
                    int num = Random.Range(0, MapList.Count);
                    MapList[num].Clear();
                    MapList.RemoveAt(num);
                }

                GameEventManager.TriggerResurrection();

                // Retries after 0.2 s with bo_rub set, so the refill does not pass the turn a
                // second time.
                StartCoroutine(MyFunction.DelayDo(() =>
                {
                    CheckStyle(true);
                }, 0.2f));
            }
        }
    }

    public void CheckAllowStyle()
    {
        AllowStyle.Clear();
        if (!bo_Opponent)
        {
            for (int i = 0; i < GameManager.Length * 2 - 1; i++)
            {
                for (int j = 0; j < GameManager.MapArray[i].Length; j++)
                {
                    if (AllowStyle.Count == 4)
                    {
                        break;
                    }
                    GameManager.MapArray[i][j].CheckEmpty(this);
                }
            }
        }
        else
        {
            for (int i = 0; i < GameManager.Length * 2 - 1; i++)
            {
                for (int j = 0; j < GameManager.MapArray[i].Length; j++)
                {
                    if (AllowStyle.Count == 4)
                    {
                        break;
                    }
                    GameManager.MapArray[i][j].CheckEmpty(this);
                }
            }
        }
    }

    /// <summary>
    /// 出现
    /// </summary>
    public void Appear(int style, int Num0 = -1, int Num1 = -1)
    {
        mHex[0].transform.localScale = Vector3.zero;
        mHex[1].transform.localScale = Vector3.zero;

        ClearChooseMap();

        // An explicit number is used only if it is not -1 and is below MaxNum; otherwise one is
        // drawn.
        if (Num0 != -1 && Num0 < GameManager.MaxNum)
        {
            mHex[0].Num = Num0;
        }
        else
        {
            if (GameManager.SceneList.Contains(GameManager.SceneName.Classic))
            {
                if (GameManager.MaxNum > 7)
                {
                    // The chance of a 7 falls from 5% at score 0 to 3% at 5000 and stays there, so
                    // a score of 2500 gives 4%. Other draws are 1 to 6, because integer Range
                    // excludes its upper bound.
                    if (Random.value < Mathf.Lerp(0.05f, 0.03f, Mathf.Clamp(GameManager.CurrentScore / 5000.0f, 0.0f, 1.0f)))
                    {
                        mHex[0].Num = 7;
                    }
                    else
                    {
                        mHex[0].Num = Random.Range(1, 7);
                    }
                }
                else
                {
                    // At MaxNum 5 this draws 1 to 4.
                    mHex[0].Num = Random.Range(1, GameManager.MaxNum);
                }
            }
            else
            {
                // Outside classic, numbers grow with the turn: 1 to 5 up to turn 10, 1 to 6 up to
                // turn 20, then 1 to 7.
                if (BattleCtrl.TurnNum <= 10)
                {
                    mHex[0].Num = Random.Range(1, 6);
                }
                else if (BattleCtrl.TurnNum <= 20)
                {
                    mHex[0].Num = Random.Range(1, 7);
                }
                else
                {
                    mHex[0].Num = Random.Range(1, 8);
                }
            }
        }

        if (Num1 != -1 && Num1 < GameManager.MaxNum)
        {
            mHex[1].Num = Num1;
        }
        else
        {
            if (GameManager.SceneList.Contains(GameManager.SceneName.Classic))
            {
                if (GameManager.MaxNum > 7)
                {
                    if (Random.value < Mathf.Lerp(0.05f, 0.03f, Mathf.Clamp(GameManager.CurrentScore / 5000.0f, 0.0f, 1.0f)))
                    {
                        mHex[1].Num = 7;
                    }
                    else
                    {
                        mHex[1].Num = Random.Range(1, 7);
                    }
                }
                else
                {
                    mHex[1].Num = Random.Range(1, GameManager.MaxNum);
                }
            }
            else
            {
                if (BattleCtrl.TurnNum <= 10)
                {
                    mHex[1].Num = Random.Range(1, 6);
                }
                else if (BattleCtrl.TurnNum <= 20)
                {
                    mHex[1].Num = Random.Range(1, 7);
                }
                else
                {
                    mHex[1].Num = Random.Range(1, 8);
                }
            }
        }

        // Saved after the draws, so a restored classic piece keeps the same numbers.
        if (GameManager.CurrentScene == GameManager.SceneName.Classic)
        {
            PlayerPrefs.SetInt("ClassicStyle", style);
            PlayerPrefs.SetInt("ClassicNum0", mHex[0].Num);
            PlayerPrefs.SetInt("ClassicNum1", mHex[1].Num);
        }
        CurrentStyle = style;
        // A style other than 0 to 3 leaves the positions and CurrentNum as they were.
        switch (style)
        {
            default:
                break;

            // Single hexagon: the second is hidden with Num 0 and marked finished, so bo_CheckOver
            // and CheckFit ignore it.
            case 0:
                mHex[0].transform.position = StartPos;

                mHex[0].gameObject.SetActive(true);
                mHex[1].gameObject.SetActive(false);
                mHex[1].bo_checkover = true;
                mHex[1].Num = 0;
                CurrentNum = 1;
                break;

            case 1:
                mHex[0].transform.position = StartPos + new Vector3(-GameManager.Clearance / 2,
                                                                0, 0) * ratio;
                mHex[1].transform.position = StartPos + new Vector3(GameManager.Clearance / 2,
                                                                0, 0) * ratio;

                mHex[0].gameObject.SetActive(true);
                mHex[1].gameObject.SetActive(true);
                CurrentNum = 2;
                break;

            // Diagonal pair with the first hexagon up and left; style 3 mirrors it, with the first
            // down and left.
            case 2:
                mHex[0].transform.position = StartPos + new Vector3(-GameManager.Clearance / 4,
                                                                GameManager.Clearance / 4 * 1.71f, 0) * ratio;
                mHex[1].transform.position = StartPos + new Vector3(GameManager.Clearance / 4,
                                                                -GameManager.Clearance / 4 * 1.71f, 0) * ratio;

                mHex[0].gameObject.SetActive(true);
                mHex[1].gameObject.SetActive(true);
                CurrentNum = 2;
                break;

            case 3:
                mHex[0].transform.position = StartPos + new Vector3(-GameManager.Clearance / 4,
                                                                -GameManager.Clearance / 4 * 1.71f, 0) * ratio;
                mHex[1].transform.position = StartPos + new Vector3(GameManager.Clearance / 4,
                                                                GameManager.Clearance / 4 * 1.71f, 0) * ratio;

                mHex[0].gameObject.SetActive(true);
                mHex[1].gameObject.SetActive(true);
                CurrentNum = 2;
                break;
        }

        mHex[0].bo_Compose = true;
        mHex[1].bo_Compose = true;
        // A pair with equal numbers lights Hex_Light and clears the second hexagon's bo_Compose.
        if (mHex[0].Num == mHex[1].Num && CurrentNum == 2)
        {
            Hex_Light.SetActive(true);
            mHex[1].bo_Compose = false;
        }
        else
        {
            Hex_Light.SetActive(false);
        }

        // Both hexagons were scaled to zero above, so each new piece pops in over 0.15 s.
        iTween.ScaleTo(mHex[0].gameObject, iTween.Hash(
            "scale", Vector3.one, "time", 0.15f, "easetype", iTween.EaseType.easeOutBack));
        if (CurrentNum == 2)
        {
            iTween.ScaleTo(mHex[1].gameObject, iTween.Hash(
                "scale", Vector3.one, "time", 0.15f, "easetype", iTween.EaseType.easeOutBack));
        }

        if (!bo_Opponent)
        {
            // A fit search runs only when two or fewer styles fit. Otherwise a looping hint is set
            // to stop after its current cycle.
            if (AllowStyle.Count <= 2)
            {
                CheckFit();
            }
            else
            {
                RubbishAnim.GetComponent<Animation>().wrapMode = WrapMode.Once;
            }
        }
        else
        {
            // The opponent's piece refreshes the hint on the player's instance, using that
            // instance's own styles and piece.
            if (BattleCtrl.Instance.rh.AllowStyle.Count <= 2)
            {
                BattleCtrl.Instance.rh.CheckFit();
            }
            else
            {
                BattleCtrl.Instance.rh.RubbishAnim.GetComponent<Animation>().wrapMode = WrapMode.Once;
            }
        }
    }

    /// <summary>
    /// Rebuilds target and targetbad by asking every cell whether the current numbers fit in the
    /// current style. The extra argument 1 is passed only when a pair has equal numbers.
    /// </summary>
    public void CheckFit()
    {
        target.Clear();
        targetbad.Clear();
        for (int i = 0; i < GameManager.Length * 2 - 1; i++)
        {
            for (int j = 0; j < GameManager.MapArray[i].Length; j++)
            {
                if (CurrentNum == 2)
                {
                    if (mHex[0].Num == mHex[1].Num)
                    {
                        GameManager.MapArray[i][j].CheckFitNum(mHex[0].Num, CurrentStyle, 0, target, targetbad, 1);
                        GameManager.MapArray[i][j].CheckFitNum(mHex[1].Num, CurrentStyle, 1, target, targetbad, 1);
                    }
                    else
                    {
                        GameManager.MapArray[i][j].CheckFitNum(mHex[0].Num, CurrentStyle, 0, target, targetbad);
                        GameManager.MapArray[i][j].CheckFitNum(mHex[1].Num, CurrentStyle, 1, target, targetbad);
                    }
                }
                else
                {
                    GameManager.MapArray[i][j].CheckFitNum(mHex[0].Num, CurrentStyle, 0, target, targetbad);
                }
            }
        }

        // With no target, the hint loops. In classic mode it loops only while discards are left or
        // fewer than two have been bought.
        if (target.Count == 0)
        {
            if (GameManager.SceneList.Contains(GameManager.SceneName.Classic))
            {
                if (GameManager.RubbishNum > 0 || GameManager.BuyRubbishNum < 2)
                {
                    RubbishAnim.GetComponent<Animation>().wrapMode = WrapMode.Loop;
                    RubbishAnim.GetComponent<Animation>().Play();
                }
            }
            else
            {
                RubbishAnim.GetComponent<Animation>().wrapMode = WrapMode.Loop;
                RubbishAnim.GetComponent<Animation>().Play();
            }
        }
        else
        {
            RubbishAnim.GetComponent<Animation>().wrapMode = WrapMode.Once;
        }
    }

    /// <summary>
    /// Stops the hint and puts both discard pieces back at their resting local transforms.
    /// </summary>
    public void RubbishInit()
    {
        RubbishAnim.GetComponent<Animation>().Stop();
        rubbish1.transform.localPosition = new Vector3(0, 0, 0.3f);
        rubbish1.transform.localEulerAngles = new Vector3(90, 0, 0);
        rubbish1.transform.localScale = Vector3.one;
        rubbish2.transform.localPosition = Vector3.zero;
        rubbish2.transform.localEulerAngles = new Vector3(90, 0, 0);
        rubbish2.transform.localScale = Vector3.one;
    }
}

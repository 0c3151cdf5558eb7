/*
 * Runs a step-by-step tutorial from the static Stage counter. On each CheckTeach event, stages 0
 * to 5 aim the finger with SetTargetPos and start the coroutine named "s" plus Stage, stage 6
 * shows a hint, and any later stage pays out and closes; the same call unlocks the board cells for
 * that stage. The coroutines restart only while Stage is unchanged, so a new stage ends the old
 * loop. Update hides the finger and click effect while the mouse is held, unless Close has frozen
 * them.
 */
using UnityEngine;
using System.Collections;

public class TeachCtrl : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it is null until this object has run Start once.
    /// </summary>
    public static TeachCtrl instance;
    public SpriteRenderer Finger;
    public SpriteRenderer click;
    public TextMesh t;
    public GameObject Btn_back;
    public GameObject Btn_Rubbish;
    public GameObject BtnHex1;
    public GameObject BtnHex2;
    /// <summary>
    /// Static, so it survives this object being disabled; TitleCtrl sets it to 0 before enabling
    /// the tutorial for a new player.
    /// </summary>
    public static int Stage = 0;
    /// <summary>
    /// Added to a cell's position so the finger sprite sits offset from the cell it points at.
    /// </summary>
    Vector3 offset = new Vector3(0.42f, -0.48f, 0);
    Vector3 targetPos;
    /// <summary>
    /// While true, Update stops toggling the finger and click renderers; Close sets it and Open
    /// clears it.
    /// </summary>
    public bool bo_Close = false;

    void Start ()
    {
        instance = this;
    }

    void OnEnable()
    {
        GameEventManager.ClearAll += ClearAll;
        GameEventManager.CheckTeach += CheckTeach;
        // With the title scene loaded the intro animations play; otherwise the four tutorial
        // buttons start hidden.
        if (GameManager.SceneList.Contains(GameManager.SceneName.Title))
        {
            StartCoroutine(EnterClassic());
        }
        else
        {
            Btn_back.SetActive(false);
            Btn_Rubbish.SetActive(false);
            BtnHex1.SetActive(false);
            BtnHex2.SetActive(false);
        }
    }
    void OnDisable()
    {
        GameEventManager.ClearAll -= ClearAll;
        GameEventManager.CheckTeach -= CheckTeach;
    }
    /// <summary>
    /// The renderers are off while the left button or a touch is held and back on otherwise, every
    /// frame unless bo_Close is set.
    /// </summary>
    void Update()
    {
        if(!bo_Close)
        {
            if (Input.GetMouseButton(0))
            {
                Finger.enabled = false;
                click.enabled = false;
            }
            else
            {
                Finger.enabled = true;
                click.enabled = true;
            }
        }
    }
    void FingerClick1()
    {
        click.transform.localPosition = new Vector3(1.36f, -0.51f, 0);
        click.GetComponent<Animation>().Play();
    }
    void FingerClick2()
    {
        click.transform.localPosition = new Vector3(1.36f, -0.51f, 0);
        click.GetComponent<Animation>().Play();
    }
    IEnumerator EnterClassic()
    {
        Debug.Log("TeachCtrl EnterClassic");
        yield return new WaitForSeconds(0.1f);
        GetComponent<Animation>().Play("Teach0");
        yield return new WaitForSeconds(0.5f);
        GetComponent<Animation>().Play("Teach1");
    }

    void CheckTeach()
    {
        if (Stage < 6)
        {
            SetTargetPos();
            // Stops the finger's running tween before the new stage's coroutine starts its own
            // move.
            iTween.Stop(Finger.gameObject);
            string s = "s" + Stage;
            // Starting by name ties each stage to a method s0 to s5; renaming one breaks that
            // stage.
            StartCoroutine(s);
        }
        else if (Stage == 6)
        {
            t.text = "发光的六边形为合成点";
            BtnHex1.SetActive(true);
            Finger.gameObject.SetActive(false);
            click.gameObject.SetActive(false);
        }
        else
        {
            // Any stage above 6 finishes the tutorial: 100 coins, message 21, three rubbish uses
            // and isNew cleared, then deactivation, which unsubscribes the events in OnDisable.
            GameManager.CoinNum += 100;
            GameManager.Instance.Tips.SetText(21);
            t.text = string.Empty;
            GameManager.RubbishNum = 3;
            Btn_back.SetActive(true);
            GameManager.isNew = false;
            // Deactivating does not leave the method, so the switch below still runs and case 7
            // unlocks the board.
            gameObject.SetActive(false);
        }
        // Unlocks the cells a stage allows by turning on their collider and sprite; stages 4 and 6
        // unlock nothing, and stage 5 also locks the two cells opened at stages 1 and 2.
        switch(Stage)
        {
            case 0:
                GameManager.MapArray[3][3].GetComponent<Collider>().enabled = true;
                GameManager.MapArray[3][3].tk2dsp.GetComponent<Renderer>().enabled = true;
                break;
            case 1:
                GameManager.MapArray[3][4].GetComponent<Collider>().enabled = true;
                GameManager.MapArray[3][4].tk2dsp.GetComponent<Renderer>().enabled = true;
                break;
            case 2:
                GameManager.MapArray[4][3].GetComponent<Collider>().enabled = true;
                GameManager.MapArray[4][3].tk2dsp.GetComponent<Renderer>().enabled = true;
                break;
            case 3:
                GameManager.MapArray[3][2].GetComponent<Collider>().enabled = true;
                GameManager.MapArray[3][2].tk2dsp.GetComponent<Renderer>().enabled = true;
                GameManager.MapArray[4][2].GetComponent<Collider>().enabled = true;
                GameManager.MapArray[4][2].tk2dsp.GetComponent<Renderer>().enabled = true;
                break;
            case 5:
                GameManager.MapArray[2][1].GetComponent<Collider>().enabled = true;
                GameManager.MapArray[2][1].tk2dsp.GetComponent<Renderer>().enabled = true;
                GameManager.MapArray[2][2].GetComponent<Collider>().enabled = true;
                GameManager.MapArray[2][2].tk2dsp.GetComponent<Renderer>().enabled = true;
                GameManager.MapArray[3][1].GetComponent<Collider>().enabled = true;
                GameManager.MapArray[3][1].tk2dsp.GetComponent<Renderer>().enabled = true;
                GameManager.MapArray[4][1].GetComponent<Collider>().enabled = true;
                GameManager.MapArray[4][1].tk2dsp.GetComponent<Renderer>().enabled = true;
                GameManager.MapArray[3][4].GetComponent<Collider>().enabled = false;
                GameManager.MapArray[3][4].tk2dsp.GetComponent<Renderer>().enabled = false;
                GameManager.MapArray[4][3].GetComponent<Collider>().enabled = false;
                GameManager.MapArray[4][3].tk2dsp.GetComponent<Renderer>().enabled = false;
                break;
            case 7:
                // The row count is Length * 2 - 1, e.g. Length 4 gives rows 0 to 6; only cells
                // with Num 0 are reopened.
                for (int i = 0; i < GameManager.Length * 2 - 1; i++)
                {
                    for (int j = 0; j < GameManager.MapArray[i].Length; j++)
                    {
                        if (GameManager.MapArray[i][j].Num == 0)
                        {
                            GameManager.MapArray[i][j].GetComponent<Collider>().enabled = true;
                            GameManager.MapArray[i][j].tk2dsp.GetComponent<Renderer>().enabled = true;
                        }
                    }
                }
                break;
        }
    }
    /// <summary>
    /// The target keeps the finger's own z so the move does not change its depth; stages 3 and 5
    /// use fixed points, and stage 4 uses the midpoint of the two cells opened at stage 3.
    /// </summary>
    void SetTargetPos()
    {
        switch(Stage)
        {
            case 0:
                targetPos = offset + GameManager.MapArray[3][3].Pos;
                targetPos.z = Finger.transform.position.z;
                break;
            case 1:
                targetPos = offset + GameManager.MapArray[3][4].Pos;
                targetPos.z = Finger.transform.position.z;
                break;
            case 2:
                targetPos = offset + GameManager.MapArray[4][3].Pos;
                targetPos.z = Finger.transform.position.z;
                break;
            case 3:
                targetPos = new Vector3(0.45f, -3.54f, -0.1f);
                targetPos.z = Finger.transform.position.z;
                break;
            case 4:
                targetPos = offset + (GameManager.MapArray[3][2].Pos + GameManager.MapArray[4][2].Pos) * 0.5f;
                targetPos.z = Finger.transform.position.z;
                break;
            case 5:
                targetPos = new Vector3(2.73f, -2.2f, -0.1f);
                targetPos.z = Finger.transform.position.z;
                break;
        }
    }

    IEnumerator s0()
    {
        // Yielding an int waits one frame before the hex button appears and the first move starts.
        yield return 2;
        BtnHex1.SetActive(true);
        Finger.transform.localPosition = new Vector3(0.45f, -3.54f, -0.1f);
        iTween.MoveTo(Finger.gameObject, targetPos, 1.5f);
        // Waits 0.1 s longer than the 1.5 s move, so the finger rests at the target before
        // looping.
        yield return new WaitForSeconds(1.6f);
        // Restarts only while Stage is still 0; once CheckTeach advances it, this loop ends and
        // the next stage's coroutine takes over.
        if (Stage == 0)
        {
            StartCoroutine(s0());
        }
    }
    IEnumerator s1()
    {
        Finger.transform.localPosition = new Vector3(0.45f, -3.54f, -0.1f);
        iTween.MoveTo(Finger.gameObject, targetPos, 1.5f);
        yield return new WaitForSeconds(1.6f);
        if (Stage == 1)
        {
            StartCoroutine(s1());
        }
    }
    IEnumerator s2()
    {
        Finger.transform.localPosition = new Vector3(0.45f, -3.54f, -0.1f);
        iTween.MoveTo(Finger.gameObject, targetPos, 1.5f);
        yield return new WaitForSeconds(1.6f);
        if (Stage == 2)
        {
            StartCoroutine(s2());
        }
    }
    /// <summary>
    /// One loop lasts 0.7 s: the finger heads for the point, the click effect plays at 0.2 s, and
    /// at 0.3 s the finger is sent back over 0.3 s if Stage is still 3.
    /// </summary>
    IEnumerator s3()
    {
        t.text = "点击可旋转位置";
        BtnHex1.SetActive(false);
        BtnHex2.SetActive(true);
        Finger.transform.localPosition = new Vector3(1, -3.95f, -0.1f);
        iTween.MoveTo(Finger.gameObject, targetPos, 0.6f);
        yield return new WaitForSeconds(0.2f);
        click.transform.localPosition = new Vector3(0f, -3, 0);
        click.GetComponent<Animation>().Play();
        yield return new WaitForSeconds(0.1f);
        if (Stage == 3)
        {
            iTween.Stop(Finger.gameObject);
            iTween.MoveTo(Finger.gameObject,new Vector3(1, -3.95f, Finger.transform.position.z),0.3f);
        }
        yield return new WaitForSeconds(0.4f);
        if (Stage == 3)
        {
            StartCoroutine(s3());
        }
    }
    IEnumerator s4()
    {
        t.text = string.Empty;
        BtnHex1.SetActive(true);
        BtnHex2.SetActive(false);
        Finger.transform.localPosition = new Vector3(0.45f, -3.54f, -0.1f);
        iTween.MoveTo(Finger.gameObject, targetPos, 1.5f);
        yield return new WaitForSeconds(1.6f);
        if (Stage == 4)
        {
            StartCoroutine(s4());
        }
    }
    /// <summary>
    /// Open undoes an earlier Close so the finger shows again for the Btn_Rubbish step; the return
    /// move here runs without checking Stage.
    /// </summary>
    IEnumerator s5()
    {
        t.text = "点击使用垃圾桶";
        Open();
        BtnHex1.SetActive(false);
        Btn_Rubbish.SetActive(true);
        Finger.transform.localPosition = new Vector3(3.17f, -2.51f, -0.1f);
        iTween.MoveTo(Finger.gameObject, targetPos, 0.6f);
        yield return new WaitForSeconds(0.2f);
        click.transform.localPosition = new Vector3(2.3f, -1.75f, 0);
        click.GetComponent<Animation>().Play();
        yield return new WaitForSeconds(0.1f);
        iTween.Stop(Finger.gameObject);
        iTween.MoveTo(Finger.gameObject,new Vector3(3.17f, -2.51f, Finger.transform.position.z),0.3f);
        yield return new WaitForSeconds(0.4f);
        if (Stage == 5)
        {
            StartCoroutine(s5());
        }
    }
    /// <summary>
    /// Setting bo_Close first keeps Update from turning the renderers back on in the next frame.
    /// </summary>
    public void Close()
    {
        bo_Close = true;
        Finger.enabled = false;
        click.enabled = false;
    }
    /// <summary>
    /// Does nothing unless Close ran; then it re-enables both renderers and lets Update manage them
    /// again.
    /// </summary>
    void Open()
    {
        if(bo_Close)
        {
            bo_Close = false;
            Finger.enabled = true;
            click.enabled = true;
        }
    }
    void ClearAll()
    {
        gameObject.SetActive(false);
    }
}

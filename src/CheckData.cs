/*
 * Shows one `GameManager` value on this object, chosen by `id`. `Awake` fetches the component that
 * value needs (an `Image`, a `tk2dSprite` or a `TextMesh`), `OnEnable` writes the current value
 * and subscribes `Check` to `GameEventManager.CheckData`, and `OnDisable` unsubscribes. When the
 * event's int matches this `id`, `Check` refreshes the display. The two score ids animate the
 * change: iTween `ValueTo` drives `ChangeData` or `OpChangeData` step by step and then scales the
 * text back.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckData : MonoBehaviour
{
    /// <summary>
    /// Decides which single component is fetched. For `HeadImage` or `MyGender`, `mText` stays
    /// null, so a text case for those objects would throw.
    /// </summary>
    public GameManager.DataID id;

    private TextMesh mText;
    private Image HeadIM;
    private tk2dSprite tk2dsp;

    void Awake()
    {
        // The early returns keep image and sprite objects from looking for a `TextMesh`.
        if (id == GameManager.DataID.HeadImage)
        {
            HeadIM = GetComponent<Image>();
            return;
        }
        else if (id == GameManager.DataID.MyGender)
        {
            tk2dsp = GetComponent<tk2dSprite>();
            return;
        }

        mText = GetComponent<TextMesh>();
    }

    void OnEnable()
    {
        // Subscribing here and unsubscribing in `OnDisable` keeps the handler registered once per
        // enabled period, and stops disabled objects from reacting.
        GameEventManager.CheckData += Check;

        switch (id)
        {
            case GameManager.DataID.CurrentScore:
                mText.text = GameManager.CurrentScore.ToString();
                break;
            case GameManager.DataID.RubbishNum:
                mText.text = GameManager.RubbishNum.ToString();
                break;
            case GameManager.DataID.ClassicRecord:
                mText.text = GameManager.ClassicRecord.ToString();
                break;
            case GameManager.DataID.OpponentScore:
                mText.text = GameManager.OpponentScore.ToString();
                break;

            case GameManager.DataID.ClassisStarNum:
                mText.text = GameManager.ClassisStarNum.ToString();
                break;
            case GameManager.DataID.CurrentStarNum:
                mText.text = GameManager.CurrentStarNum.ToString();
                break;
            case GameManager.DataID.CoinNum:
                mText.text = GameManager.CoinNum.ToString();
                break;
            case GameManager.DataID.MyName:
                mText.text = GameManager.MyName;
                break;
            case GameManager.DataID.MyCity:
                mText.text = GameManager.MyCity;
                break;
            case GameManager.DataID.BattleRecord:
                mText.text = GameManager.BattleRecord.ToString();
                break;
            case GameManager.DataID.BattleWin:
                mText.text = GameManager.BattleWin.ToString();
                break;
            case GameManager.DataID.ClassicRank:
                // Below a fixed score threshold the rank is shown as "500+". Only this first
                // display applies the threshold; `Check` always writes the raw rank.
                if (GameManager.ClassicRecord < 144814)
                    mText.text = "500+";
                else
                    mText.text = GameManager.ClassicRank.ToString();
                break;
            case GameManager.DataID.BattleRank:
                if (GameManager.PKScore < 756)
                    mText.text = "500+";
                else
                    mText.text = GameManager.BattleRank.ToString();
                break;
            case GameManager.DataID.HeadImage:
                HeadIM.overrideSprite = GameManager.HeadImage;
                break;
            case GameManager.DataID.MyGender:
                tk2dsp.spriteId = GameManager.MyGender + 6;
                break;

            case GameManager.DataID.PKScore:
                mText.text = GameManager.PKScore.ToString();
                break;
            case GameManager.DataID.PKWinCount:
                mText.text = GameManager.PKWinCount.ToString();
                break;
            case GameManager.DataID.PKRank:
                if (GameManager.PKScore < 756)
                    mText.text = "500+";
                else
                    mText.text = GameManager.PKRank.ToString();
                break;
            case GameManager.DataID.MyAge:
                mText.text = GameManager.MyAge.ToString();
                break;
        }
    }

    private void OnDisable()
    {
        GameEventManager.CheckData -= Check;
    }

    private void Check(int DataId)
    {
        // Events carry a plain int, so the enum is cast before comparing.
        if ((int) id == DataId)
        {
            switch (id)
            {
                case GameManager.DataID.CurrentScore:
                    // Stopping first keeps rapid updates from stacking tweens. The text grows to
                    // 1.5 while counting from the shown number to the new score over 0.15 s.
                    iTween.Stop(gameObject);
                    iTween.ScaleTo(gameObject,
                        iTween.Hash("scale", new Vector3(1.5f, 1.5f, 1), "time", 0.15f, "easetype",
                            iTween.EaseType.easeOutBack));
                    // The start value is parsed from the text already shown, so that text must
                    // stay a plain integer; `OnEnable` writes it that way for this id.
                    iTween.ValueTo(gameObject,
                        iTween.Hash("from", int.Parse(mText.text), "to", GameManager.CurrentScore, "time", 0.15f,
                            "easetype", iTween.EaseType.linear, "onupdate", "ChangeData", "oncomplete",
                            "ChangeDataComplete"));
                    break;
                case GameManager.DataID.RubbishNum:
                    mText.text = GameManager.RubbishNum.ToString();
                    break;
                case GameManager.DataID.ClassicRecord:
                    mText.text = GameManager.ClassicRecord.ToString();
                    break;
                case GameManager.DataID.OpponentScore:
                    iTween.Stop(gameObject);
                    iTween.ScaleTo(gameObject,
                        iTween.Hash("scale", new Vector3(1.5f, 1.5f, 1), "time", 0.15f, "easetype",
                            iTween.EaseType.easeOutBack));
                    // No completion callback is set here; `OpChangeData` scales the text back when
                    // the count reaches the final value.
                    iTween.ValueTo(gameObject,
                        iTween.Hash("from", int.Parse(mText.text), "to", GameManager.OpponentScore, "time", 0.15f,
                            "easetype", iTween.EaseType.linear, "onupdate", "OpChangeData"));
                    break;

                case GameManager.DataID.ClassisStarNum:
                    mText.text = GameManager.ClassisStarNum.ToString();
                    break;
                case GameManager.DataID.CurrentStarNum:
                    mText.text = GameManager.CurrentStarNum.ToString();
                    break;
                case GameManager.DataID.CoinNum:
                    mText.text = GameManager.CoinNum.ToString();
                    break;
                case GameManager.DataID.MyName:
                    mText.text = GameManager.MyName;
                    break;
                case GameManager.DataID.MyCity:
                    mText.text = GameManager.MyCity;
                    break;
                case GameManager.DataID.BattleRecord:
                    mText.text = GameManager.BattleRecord.ToString();
                    break;
                case GameManager.DataID.BattleWin:
                    mText.text = GameManager.BattleWin.ToString();
                    break;
                case GameManager.DataID.ClassicRank:
                    mText.text = GameManager.ClassicRank.ToString();
                    break;
                case GameManager.DataID.BattleRank:
                    mText.text = GameManager.BattleRank.ToString();
                    break;
                case GameManager.DataID.HeadImage:
                    HeadIM.overrideSprite = GameManager.HeadImage;
                    break;
                case GameManager.DataID.MyGender:
                    tk2dsp.spriteId = GameManager.MyGender + 6;
                    break;
                case GameManager.DataID.PKScore:
                    mText.text = GameManager.PKScore.ToString();
                    break;
                case GameManager.DataID.PKWinCount:
                    mText.text = GameManager.PKWinCount.ToString();
                    break;
                case GameManager.DataID.PKRank:
                    mText.text = GameManager.PKRank.ToString();
                    break;
                case GameManager.DataID.MyAge:
                    mText.text = GameManager.MyAge.ToString();
                    break;
            }
        }
    }

    void ChangeData(float value)
    {
        // iTween passes floats, and the value is truncated to an int for display.
        mText.text = ((int) value).ToString();
    }

    void ChangeDataComplete()
    {
        iTween.ScaleTo(gameObject,
            iTween.Hash("scale", Vector3.one, "time", 0.15f, "easetype", iTween.EaseType.easeOutBack));
    }

    void OpChangeData(float value)
    {
        // A linear `ValueTo` ends exactly on its `to` value, so reaching `OpponentScore` marks the
        // last step.
        if ((int) value == GameManager.OpponentScore)
        {
            iTween.Stop(gameObject);
            iTween.ScaleTo(gameObject,
                iTween.Hash("scale", Vector3.one, "time", 0.15f, "easetype", iTween.EaseType.easeOutBack));
        }
        mText.text = ((int)value).ToString();
    }
}

/*
 * One row of a ranking list: Set fills the rank, name and score text, picks a gender sprite and
 * places the row by rank, and the row destroys itself when the ClearAll event fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankPlayer : MonoBehaviour
{
    public tk2dSprite gender;
    public Image headim;
    public TextMesh rank;
    public TextMesh name;
    public TextMesh score;

    void OnEnable()
    {
        GameEventManager.ClearAll += ClearAll;
    }

    void OnDisable()
    {
        GameEventManager.ClearAll -= ClearAll;
    }

    void ClearAll()
    {
        Destroy(gameObject);
    }

    public void Set(int _rank, int _genderID, string _name, int _score)
    {
        rank.text = _rank.ToString();
        gender.spriteId = 6 + _genderID;
        name.text = _name;
        score.text = _score.ToString();
        transform.localScale = Vector3.one;
        // Rows stack by rank: rank 1 sits at StartHeight and rank 3 at StartHeight + 2 *
        // ClearanceHeight.
        transform.localPosition = new Vector3(0, RankCtrl.StartHeight + (_rank - 1) * RankCtrl.ClearanceHeight, 0);
    }

    public void SetHeadIm(Sprite _headim)
    {
        // Only an active row accepts the head image.
        if (gameObject.activeSelf)
        {
            headim.overrideSprite = _headim;
        }
    }
}

/*
 * Pops the relogin tip board in with a 0.5 s scale tween and closes the ReLogin scene after
 * shrinking it.
 */
using UnityEngine;
using System.Collections;

public class ReLoginCtrl : MonoBehaviour
{
    public GameObject tipboard;


    private void OnEnable()
    {
        iTween.ScaleTo(tipboard, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
    }

    void BtnDown()
    {
        MusicCtrl.Instance.Play(9, false);
    }

    void Exit()
    {

    }

    void Cancel()
    {
        // Closing starts only when no iTween is running on the board, so Cancel pressed during a
        // tween does nothing; the 0.6 s wait outlasts the 0.5 s shrink.
        if (iTween.Count(tipboard) == 0)
        {
            StartCoroutine( Close());
        }
    }

    IEnumerator Close()
    {
        iTween.ScaleTo(tipboard, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
        yield return new WaitForSeconds(0.6f);
       GameManager.Instance.CloseScene(GameManager.SceneName.ReLogin);
    }
}

/*
 * Plays a short staggered three-part burst when enabled, then destroys its own object.
 */
using UnityEngine;
using System.Collections;

public class Ex0 : MonoBehaviour
{
    public GameObject[] Ex;

    void OnEnable()
    {
        StartCoroutine(Explode());
    }

    /// <summary>
    /// The parts grow to scale 1.5 at 0, 0.04 and 0.08 s and all shrink to zero at 0.33 s. The
    /// object is destroyed at 0.48 s. Ex needs at least three elements.
    /// </summary>
    IEnumerator Explode()
    {
        DateSetting.SetLocalPositionZ(transform, -0.15f);
        iTween.ScaleTo(Ex[0], iTween.Hash("scale", new Vector3(1.5f, 1.5f, 1.5f), "time", 0.1f, "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(0.04f);
        iTween.ScaleTo(Ex[1], iTween.Hash("scale", new Vector3(1.5f, 1.5f, 1.5f), "time", 0.1f, "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(0.04f);
        iTween.ScaleTo(Ex[2], iTween.Hash("scale", new Vector3(1.5f, 1.5f, 1.5f), "time", 0.1f, "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(0.25f);
        iTween.ScaleTo(Ex[0], iTween.Hash("scale", Vector3.zero, "time", 0.15f, "easetype", iTween.EaseType.easeOutQuad));
        iTween.ScaleTo(Ex[1], iTween.Hash("scale", Vector3.zero, "time", 0.15f, "easetype", iTween.EaseType.easeOutQuad));
        iTween.ScaleTo(Ex[2], iTween.Hash("scale", Vector3.zero, "time", 0.15f, "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(0.15f);
        // Destroy runs as the 0.15 s shrink ends, so the parts reach zero before the object is
        // removed.
        Destroy(gameObject);
    }

}

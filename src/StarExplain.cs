/*
 * Scales its object in from zero with a back ease on each enable; Explode spawns Ex as a child of
 * ExPos at local z -0.15 and fades ExPos out, which Init fades back in.
 */
using UnityEngine;

public class StarExplain : MonoBehaviour {

    public GameObject Ex;
    public Transform ExPos;

    void OnEnable()
    {
        iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
    }

    void Init()
    {
        iTween.FadeTo(ExPos.gameObject, 1, 0.1f);
    }

    void Explode()
    {
        GameObject temp = Instantiate(Ex, ExPos.position, Quaternion.identity);
        temp.transform.parent = ExPos;
        DateSetting.SetLocalPositionZ(temp.transform,-0.15f);
        iTween.FadeTo(ExPos.gameObject, 0, 0.5f);
    }
}

/*
 * Spawns an `AddScore` popup here, then points this sprite toward the target and slides it over
 * 0.3 s to a spot half a scaled unit short of the target, destroying it after its lifetime. With
 * skin 2 it plays its animation at unit scale and lives 0.5 s; any other skin shows the sprite
 * named by the number plus "c".
 */
using UnityEngine;

public class Compose : MonoBehaviour
{
    private tk2dSprite tk2dsp;
    public bool bo_Opponent;
    private float lifetime = 0.3f;

    public void Set(Vector3 target, int num, int combo)
    {
        GameObject go = Instantiate(Resources.Load("AddScore"), transform.position, Quaternion.identity) as GameObject;
        go.transform.localScale = transform.localScale;
        go.GetComponent<AddScore>().SetNum(num, combo, bo_Opponent);

        transform.SetPositionZ(-0.1f);

        target.z = -0.1f;

        tk2dsp = GetComponent<tk2dSprite>();

        if (GameManager.SkinID == 2)
        {
            transform.localScale = Vector3.one;
            GetComponent<tk2dSpriteAnimator>().Play();
            lifetime = 0.5f;
        }
        else
        {
            tk2dsp.SetSprite(GameManager.Instance.GetSkin(), num.ToString() + "c");
            lifetime = 0.3f;
        }

        transform.SetEulerAnglesZ(MyFunction.Angle360(target - transform.position) + 180);

        // The stop point backs off from the target along the travel direction. For example, at
        // scale 2 it stops 1 unit short.
        iTween.MoveTo(gameObject,
            iTween.Hash("position", target - (target - transform.position).normalized*0.5f*transform.localScale.x, "time",
                0.3f, "easetype", iTween.EaseType.easeOutQuad));
        Destroy(gameObject, lifetime);
    }
}

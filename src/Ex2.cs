/*
 * On enable, calls DateSetting.SetLocalPositionZ with -0.15, turns the object a quarter turn about
 * local X, and destroys it after 0.8 s.
 */
using UnityEngine;

public class Ex2 : MonoBehaviour
{
    void OnEnable()
    {
        DateSetting.SetLocalPositionZ(transform, -0.15f);
        transform.localRotation = new Quaternion(-0.707f, 0, 0, 0.707f);
        Destroy(gameObject, 0.8f);
    }
}

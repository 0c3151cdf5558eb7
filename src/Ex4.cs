/*
 * On enable, calls DateSetting.SetLocalPositionZ with -0.15 and destroys the object after 0.5 s.
 */
using UnityEngine;

public class Ex4 : MonoBehaviour
{
    void OnEnable()
    {
        DateSetting.SetLocalPositionZ(transform, -0.15f);
        Destroy(gameObject, 0.5f);
    }
}

/*
 * On enable, calls DateSetting.SetLocalPositionZ with -0.15 and destroys the object after one
 * second.
 */
using UnityEngine;

public class Ex3 : MonoBehaviour
{
    void OnEnable()
    {
        DateSetting.SetLocalPositionZ(transform, -0.15f);
        Destroy(gameObject, 1f);
    }
}

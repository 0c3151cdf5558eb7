/*
 * Plays one hidden effect on this object when GameEventManager.Eggs fires with a matching ID: a
 * bouncing double spin for ID 0 and particles for IDs 1 to 3. The handler is attached only while
 * the object is enabled.
 */
using UnityEngine;

public class GameEggs : MonoBehaviour
{
    public int ID;

    void OnEnable()
    {
        GameEventManager.Eggs += Eggs;
    }

    void OnDisable()
    {
        GameEventManager.Eggs -= Eggs;
        // Disabling mid-spin stops the tween and does the reset RatationComplete would have done,
        // so bo_Set is not left false.
        switch (ID)
        {
            case 0:
                {
                    iTween.Stop(gameObject);
                    DateSetting.SetEulerAnglesZ(transform, 0);
                    UIEvents.bo_Set = true;
                    break;
                }
        }
    }

    private void Eggs(int id)
    {
        if (id == ID)
        {
            switch (ID)
            {
                case 0:
                    {
                        // A running tween blocks a restart, so repeated triggers during the 2.5 s
                        // spin are ignored.
                        if (iTween.Count(gameObject) == 0)
                        {
                            UIEvents.bo_Set = false;
                            // Going from 0 to -720 degrees makes two full turns. iTween calls the
                            // named methods by message, so these strings must match the method
                            // names.
                            iTween.ValueTo(gameObject,
                            iTween.Hash(
                            "from", 0,
                            "to", -720,
                            "time", 2.5f,
                            "onupdate", "RatationSelf",
                            "oncomplete", "RatationComplete",
                            "easetype", iTween.EaseType.easeOutBounce
                            ));
                        }
                        break;
                    }
                case 1:
                    {
                        GetComponent<ParticleSystem>().Play();
                        break;
                    }
                case 2:
                    {
                        ParticleSystem particle = GetComponent<ParticleSystem>();
                        // IDs 1 and 3 call Play on every trigger. ID 2 only starts a stopped
                        // system, because AddSevenList can fire it on every add.
                        if (!particle.isPlaying)
                        {
                            particle.Play();
                        }
                        break;
                    }
                case 3:
                    {
                        GetComponent<ParticleSystem>().Play();
                        break;
                    }
            }
        }
    }

    private void RatationSelf(float value)
    {
        DateSetting.SetEulerAnglesZ(transform, value);
    }

    private void RatationComplete()
    {
        DateSetting.SetEulerAnglesZ(transform, 0);
        UIEvents.bo_Set = true;
    }
}

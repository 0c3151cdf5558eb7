/*
 * Plays sound effects and background music through AudioSource components added to this
 * GameObject. Effects share a growing pool in AudioSrc: each play reuses the first idle source or
 * adds a new one, so the pool grows to the most effects ever heard at once. Background music has
 * its own looping source, BGMAS, which stays out of the pool. Every volume is a per-clip factor
 * times the static vol, which Awake reads from PlayerPrefs and Btn_Sounds toggles between 0 and 1.
 */
using UnityEngine;
using System.Collections.Generic;


public class MusicCtrl : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one kept.
    /// </summary>
    public static MusicCtrl Instance;
    public tk2dSprite SPsound;
    public static float vol;
    public AudioClip[] AudioCp;
    public AudioClip[] AudioEx;
    public AudioClip[] AudioBGM;
    List<AudioSource> AudioSrc = new List<AudioSource>();
    AudioSource BGMAS;

    void Awake()
    {
        Instance = this;
        vol = PlayerPrefs.GetFloat("volume", 1);
        // vol is 0 or 1 here, which gives sprite 7 or 8; the PlayerPrefs default of 1 selects 8.
        SPsound.spriteId = 7 + (int)vol;        
    }

    public void PlayExplode()
    {
        float factor=1;
        // Skins not listed keep factor 1. AudioEx is indexed by GameManager.SkinID, so it needs an
        // entry for every skin id.
        switch (GameManager.SkinID)
        { 
            case 0:
                factor = 0.1f;
                break;
            case 2:
                factor = 0.3f;
                break;
            case 4:
                factor = 0.5f;
                break;
        }

        foreach (AudioSource item in AudioSrc)
        {
            if (!item.isPlaying)
            {               
                item.clip = AudioEx[GameManager.SkinID];
                item.volume = factor * vol;
                item.loop = false;
                item.Play();
                return;
            }
        }
        // When no idle source exists, a new one is added and kept for reuse by later calls.
        AudioSrc.Add(gameObject.AddComponent<AudioSource>());
        AudioSrc[AudioSrc.Count - 1].playOnAwake = false;
        AudioSrc[AudioSrc.Count - 1].clip = AudioEx[GameManager.SkinID];
        AudioSrc[AudioSrc.Count - 1].volume = factor * vol;
        AudioSrc[AudioSrc.Count - 1].loop = false;
        AudioSrc[AudioSrc.Count - 1].Play();
    }

    public void PlayBGM(int id)
    {
        if (BGMAS == null)
        {
            BGMAS = gameObject.AddComponent<AudioSource>();
        }
        else
        {
            BGMAS.Stop();
        }
        float factor=1;
        // Id 0 plays at 0.5 × vol, id 1 at 0.4 × vol, and any other id at full vol.
        switch (id)
        { 
            case 0:
                factor = 0.5f;
                break;
            case 1:
                factor = 0.4f;
                break;
        }
        BGMAS.playOnAwake = false;
        BGMAS.clip = AudioBGM[id];
        BGMAS.volume = factor * vol;
        BGMAS.loop = true;
        BGMAS.Play();
    }

    public void StopBGM()
    {
        if (BGMAS != null)
            BGMAS.Stop();
    }

    public void Play(int id, bool loop=false)
    {
        foreach (AudioSource item in AudioSrc)
        {
            if (!item.isPlaying)
            {
                item.clip = AudioCp[id];
                // Volume is fixed when the clip starts; with vol 1, id 10 plays at 0.2.
                item.volume = VolumeCtrl(id) * vol;
                item.loop = loop;
                item.Play();
                return;
            }
        }
        AudioSrc.Add(gameObject.AddComponent<AudioSource>());
        AudioSrc[AudioSrc.Count - 1].playOnAwake = false;
        AudioSrc[AudioSrc.Count - 1].clip = AudioCp[id];
        AudioSrc[AudioSrc.Count - 1].volume = VolumeCtrl(id) * vol;
        AudioSrc[AudioSrc.Count - 1].loop = loop;
        AudioSrc[AudioSrc.Count - 1].Play();
    }

    public void Stop(int id)
    {
        foreach (AudioSource item in AudioSrc)
        {
            // Matches by clip reference, so every pooled source currently playing AudioCp[id] is
            // stopped. BGMAS is never touched.
            if (item.isPlaying && item.clip==AudioCp[id])
            {
                item.Stop();
            }
        }
    }

    float VolumeCtrl(int id)
    {
        switch (id)
        { 
            case 0:
                return 0.6f;
            case 7:
                return 0.3f;
            case 9:
                return 0.3f;
            case 10:
                return 0.2f;
            case 11:
                return 0.6f;
            default:
                return 1f;
        }
    }

    void Btn_Sounds()
    {
        TJSDKBase.Instance.AnalyzeEvent("Music", null);
        // The new vol only applies to sources started after the toggle.
        if (vol == 0)
        {
            vol = 1;
            PlayerPrefs.SetFloat("volume", 1);
        }
        else
        {
            vol = 0;
            PlayerPrefs.SetFloat("volume", 0);
        }
        SPsound.spriteId = 7 + (int)vol;
    }

}

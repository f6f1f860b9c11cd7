/*
 * Keeps one audio manager that owns a background music source on the main camera and a list of
 * effect sources. Pause and UnPause act on all of them at once. The instance is set in Awake. When
 * nothing has set it yet, Instance creates a new GameObject carrying this component.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioMgr : MonoBehaviour
{
    private static AudioMgr instance;
    [SerializeField]
    AudioClip menuBgm;
    [SerializeField]
    List<AudioSource> audioSourceList = new List<AudioSource>();
    AudioSource bgmSrc;
    AudioSource currentSrc;
    public bool effectPlayOnAwake;
    public float effectSpatialBlend;
    public float effectMaxDistance;
    public float effectDopplerLevel;

    public static AudioMgr Instance
    {
        get
        {
            // AddComponent runs Awake on the new component, which sets instance and calls Init
            // before it is returned.
            if (instance == null)
            {
                instance = new GameObject("AudioManager").AddComponent<AudioMgr>();
            }
            return instance;

        }

    }

    void Awake()
    {
        instance = this;
        Init();
    }

    public void Init()
    {
        // Reuses the main camera's AudioSource when it has one, and otherwise adds one, so the
        // camera never gets a second source from here.
        bgmSrc = GameManager.Instance.MainCamera.GetComponent<AudioSource>() == null ? GameManager.Instance.MainCamera.gameObject.AddComponent<AudioSource>() : GameManager.Instance.MainCamera.GetComponent<AudioSource>();
        // These assignments overwrite whatever effect settings were set in the inspector.
        effectPlayOnAwake = true;
        effectSpatialBlend = 1;
        effectMaxDistance = 10;
        effectDopplerLevel = 0;
    }

    //播放
    public void Play(bool loop = true)
    {
    }
    //暂停
    public void Pause()
    {

        bgmSrc.Pause();
        // bgmSrc is paused first, then every source in the list. An empty list pauses only the
        // music.
        for (int i = 0; i < audioSourceList.Count; i++)
        {
            audioSourceList[i].Pause();
        }
    }
    public void Pause(AudioSource source)
    {
        if (source != null)
        {
            source.Pause();
        }
        else
        {
            Debug.LogWarning("没有音源");
        }
    }
    //取消暂停
    public void UnPause()
    {
        bgmSrc.UnPause();
        for (int i = 0; i < audioSourceList.Count; i++)
        {
            audioSourceList[i].UnPause();
        }
    }
}

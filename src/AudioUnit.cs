using UnityEngine;

/// <summary>
/// 音效单元的基类：用自身物体上的AudioSource播放音效
/// </summary>
public class AudioUnit : MonoBehaviour
{
    /// <summary>
    /// 自身物体上的AudioSource；没有RequireComponent的子类（如PortalAudioUnit）上可能为空
    /// </summary>
    protected AudioSource src;

    /// <summary>
    /// No subclass defines its own Awake; one that does must override this and call base.Awake.
    /// </summary>
    protected virtual void Awake()
    {
        src = GetComponent<AudioSource>();
    }

    public void Play(AudioClip clip, bool loop = false)
    {
        src.clip = clip;
        src.loop = loop;
        src.Play();
    }

    public void Stop()
    {
        src.Stop();
    }
}

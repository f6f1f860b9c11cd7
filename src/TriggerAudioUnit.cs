/*
 * Lets trigger code play one of three clips set in the Inspector (activation, reset, timer), each
 * method passing its clip to the inherited Play on the AudioSource this component requires.
 */
using UnityEngine;

/// <summary>
/// 触发器音效
/// </summary>
[AddComponentMenu("孤独星球/机关/触发器/音效")]
[RequireComponent(typeof(AudioSource))]
public class TriggerAudioUnit : AudioUnit
{
    /// <summary> 激活音效 </summary>
    [SerializeField][Tooltip("激活音效")]
    private AudioClip clipStartUp;
    /// <summary> 复位音效 </summary>
    [SerializeField][Tooltip("复位音效")]
    private AudioClip clipRetrieve;
    /// <summary> 计时音效 </summary>
    [SerializeField][Tooltip("计时音效")]
    private AudioClip clipTimer;

    public void PlayStartUp()
    {
        this.Play(this.clipStartUp);
    }

    public void PlayRetrieve()
    {
        this.Play(this.clipRetrieve);
    }

    public void PlayTimer()
    {
        // Only the timer clip passes true as Play's second argument; the other two use the
        // one-argument call.
        this.Play(this.clipTimer, true);
    }
}

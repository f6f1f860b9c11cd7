using UnityEngine;

[AddComponentMenu("孤独星球/机关/门/音效")]
[RequireComponent(typeof(AudioSource))]
public class GateAudioUnit : AudioUnit
{
    [SerializeField]
    [Tooltip("关闭时持续的音效")]
    private AudioClip clipIdle;
    [SerializeField]
    [Tooltip("开门音效")]
    private AudioClip clipOpen;
    [SerializeField]
    [Tooltip("关门音效")]
    private AudioClip clipClose;
    /// <summary>
    /// Played from the laser door's idle state and looped until the door opens or closes.
    /// </summary>
    public void PlayIdle()
    {
        Play(clipIdle, true);
    }
    public void PlayOpen()
    {
        Play(clipOpen, false);
    }
    public void PlayClose()
    {
        Play(clipClose, false);
    }
}

/*
 * Plays the player's sound effects through the src AudioSource that the AudioUnit base provides.
 * Each method sets the clip, turns looping off and plays it. The two death sounds stop the current
 * sound first.
 */
using UnityEngine;
using Immersion;

[AddComponentMenu("孤独星球/生物/玩家角色/音效")]
[RequireComponent(typeof(AudioSource))]
public class PlayerAudioUnit : AudioUnit {
    [SerializeField]
    [Tooltip("行走音效")]
    AudioClip clipWalk;
    [SerializeField]
    [Tooltip("变球音效")]
    AudioClip clipChangeBall;
    [SerializeField]
    [Tooltip("掉落死亡音效")]
    AudioClip clipFallDeath;
    [SerializeField]
    [Tooltip("正常死亡音效")]
    AudioClip clipNormalDeath;
    [SerializeField]
    [Tooltip("冲刺音效")]
    AudioClip clipDodge;

    public void PlayWalk()
    {
        src.clip = clipWalk;
        src.loop = false;
        src.Play();
    }

    public void PlayChangeBall()
    {
        src.clip = clipChangeBall;
        src.loop = false;
        src.Play();
    }

    public void PlayNormalDeath()
    {
        // Stopping first ends any walk or dodge sound before the death clip is assigned.
        src.Stop();
        src.clip = clipNormalDeath;
        src.loop = false;
        src.Play();
    }

    public void PlayFallDeath()
    {
        src.Stop();
        src.clip = clipFallDeath;
        src.loop = false;
        src.Play();
    }

    public void PlayDodge()
    {
        // The clip is reassigned only when it differs; repeated dodges just call Play again, which
        // restarts the same clip from the beginning.
        if (src.clip != clipDodge)
        {
            src.clip = clipDodge;
            src.loop = false;
        }
        src.Play();
    }
}

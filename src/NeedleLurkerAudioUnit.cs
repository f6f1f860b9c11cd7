/*
 * Plays the stick-out or retract clip through the inherited AudioUnit.Play. NeedleLurker calls
 * these from StickAttack and Close.
 */
using UnityEngine;
[AddComponentMenu("孤独星球/机关/地刺/音效")]
[RequireComponent(typeof(AudioSource))]
public class NeedleLurkerAudioUnit : AudioUnit
{
    [SerializeField]
    [Tooltip("伸出音效")]
    private AudioClip clipStickOut;
    [SerializeField]
    [Tooltip("缩回音效")]
    private AudioClip clipRetract;
    public void PlayStickOut()
    {
        Play(clipStickOut, false);
    }
    public void PlayRetract()
    {
        Play(clipRetract, false);
    }
}

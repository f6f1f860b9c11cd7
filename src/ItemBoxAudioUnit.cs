/*
 * Holds the box's sound clips, set in the inspector, and gives one method per event: link, break
 * link, throw, fall and break. Each method plays its clip through the inherited AudioUnit.Play,
 * passing false as the second argument.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[AddComponentMenu("孤独星球/机关/箱子/音效")]
public class ItemBoxAudioUnit : AudioUnit
{
    [Tooltip("连接时音效")]
    [SerializeField]
    private AudioClip clipLink;
    [Tooltip("断开连接时音效")]
    [SerializeField]
    private AudioClip clipBreakLink;
    [Tooltip("被扔出去时的音效")]
    [SerializeField]
    private AudioClip clipFlying;
    [Tooltip("掉落音效")]
    [SerializeField]
    private AudioClip clipFall;
    [Tooltip("破碎音效")]
    [SerializeField]
    private AudioClip clipBroken;
    public void PlayLink()
    {
        Play(clipLink, false);
    }
    public void PlayBreakLink()
    {
        Play(clipBreakLink, false);
    }
    public void PlayThrown()
    {
        Play(clipFlying, false);
    }
    public void PlayFall()
    {
        Play(clipFall, false);
    }
    public void PlayBroken()
    {
        Play(clipBroken, false);
    }
}

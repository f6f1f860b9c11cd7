/*
 * Holds the Redirector's two sound clips and plays them through the AudioUnit base: the rolling
 * clip when a bullet is caught, the shoot clip when one is released.
 */
using UnityEngine;

[AddComponentMenu("孤独星球/机关/子弹转向器/音效")]
[RequireComponent(typeof(AudioSource))]
public class RedirectorAudioUnit : AudioUnit
{
    #region 外部引用
    [SerializeField]
    [Tooltip("重定向子弹的音效")]
    private AudioClip clipRolling;
    [SerializeField]
    [Tooltip("射出子弹的音效")]
    private AudioClip clipShoot;
    #endregion

    #region 公开接口
    /// <summary>
    /// 重定向子弹的音效
    /// </summary>
    public void PlayRolling()
    {
        Play(clipRolling, false);
    }
    /// <summary>
    /// 射出子弹的音效
    /// </summary>
    public void PlayShoot()
    {
        Play(clipShoot, false);
    }
    #endregion
}

/*
 * Plays the bar's single hit clip through the AudioUnit base whenever ReflectBar calls PlayHit.
 */
using UnityEngine;

/// <summary>
/// 反弹条的音效播放
/// </summary>
[AddComponentMenu("孤独星球/机关/反弹条/音效")]
[RequireComponent(typeof(AudioSource))]
public class ReflectBarAudioUnit : AudioUnit
{
    #region 外部引用
    [SerializeField]
    [Tooltip("物体碰到反弹墙发出的声音")]
    private AudioClip clipDing;
    #endregion

    #region 公开接口
    /// <summary>
    /// 播放反弹条被击中碰撞声
    /// </summary>
    public void PlayHit()
    {
        Play(clipDing, false);
    }
    #endregion
}

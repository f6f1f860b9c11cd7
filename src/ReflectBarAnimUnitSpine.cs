/*
 * Plays the bar's Spine animations on track 0: idle loops from Start, and a hit plays "start"
 * once, then resets the skeleton and returns to idle.
 */
using Spine;
using UnityEngine;
using Animation = Spine.Animation;

/// <summary>
/// 反弹条的spine动画播放
/// </summary>
[AddComponentMenu("孤独星球/机关/反弹条/spine动画")]
[RequireComponent(typeof(SkeletonAnimation))]
public class ReflectBarAnimUnitSpine : MonoBehaviour
{
    [SerializeField]
    [Tooltip("spine动画")]
    private SkeletonAnimation anim;

    private void Start()
    {
        anim.state.SetAnimation(0, "idle", true);
    }

    /// <summary>
    /// 播放Hit动画
    /// </summary>
    public void PlayHit()
    {
        // Each call attaches its handler to the new track entry only.
        anim.state.SetAnimation(0, "start", false).Complete += delegate
        {
            anim.Reset();
            anim.AnimationName = "idle";
        };
    }
}

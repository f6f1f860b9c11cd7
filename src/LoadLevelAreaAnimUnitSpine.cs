/*
 * Plays the level exit's Spine animations. PlayTransport resets the skeleton and plays "transfer"
 * once. When it completes, PlayIdle resets the skeleton again and plays "idle" once.
 */
using UnityEngine;

[RequireComponent(typeof(SkeletonAnimation))]
[AddComponentMenu("孤独星球/机关/关卡出口/spine动画")]
public class LoadLevelAreaAnimUnitSpine : MonoBehaviour
{
    SkeletonAnimation anim;

    private void Awake()
    {
        anim = GetComponent<SkeletonAnimation>();
    }
    public void PlayIdle()
    {
        anim.Reset();
        anim.state.SetAnimation(0, "idle", false);
    }
    public void PlayTransport()
    {
        anim.Reset();
        anim.state.SetAnimation(0, "transfer", false).Complete += (a, b, c) =>
         {
             PlayIdle();
         };
    }
}

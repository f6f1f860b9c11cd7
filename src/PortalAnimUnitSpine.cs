/*
 * Plays the portal's Spine animation on track 0. PlayTransport resets the skeleton and runs the
 * disappear clip once, and its Complete handler switches to the looping idle clip.
 */
using UnityEngine;
[RequireComponent(typeof(SkeletonAnimation))]
[AddComponentMenu("孤独星球/机关/传送门/spine动画")]
public class PortalAnimUnitSpine : MonoBehaviour {
    private SkeletonAnimation anim;
    private void Awake()
    {
        anim = GetComponent<SkeletonAnimation>();
    }
    public void PlayTransport()
    {
        anim.Reset();
        anim.state.SetAnimation(0, "disappear", false).Complete += delegate
        {
            PlayIdle();
        };
    }
    public void PlayIdle()
    {
        anim.Reset();
        anim.state.SetAnimation(0, "idle", true);
    }
}

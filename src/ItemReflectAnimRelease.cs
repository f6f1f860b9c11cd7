/*
 * Acts on leaving the state, not on entering it: it calls Release on the Redirector found on the
 * animator's object or a parent.
 */
using UnityEngine;

/// <summary>
/// 道具-反射面-释放完成后的动画类
/// </summary>
public class ItemReflectAnimRelease : StateMachineBehaviour
{
    //override methods
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponentInParent<Redirector>().Release();
    }
}

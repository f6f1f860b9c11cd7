/*
 * Entering the death state calls Death on the ItemBox on this object or a parent.
 */
using UnityEngine;

/// <summary>
/// 道具箱死亡动画类
/// </summary>
public class ItemBoxAnimDeath : StateMachineBehaviour
{

    //override methods
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponentInParent<ItemBox>().Death();
    }
}

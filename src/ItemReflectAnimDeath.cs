/*
 * Entering the death state calls Death on the ItemBox found on the animator's object or its
 * parents.
 */
using UnityEngine;

/// <summary>
/// 道具-反射面-死亡动画类
/// </summary>
public class ItemReflectAnimDeath : StateMachineBehaviour
{
    //override methods
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponentInParent<ItemBox>().Death();
    }
}

/*
 * Entering this state sets the animator's "isRelive" boolean to false, naming the parameter as a
 * literal.
 */
using UnityEngine;

/// <summary>
/// 道具箱恢复闲置动画类
/// </summary>
public class ItemBoxAnimUnlink : StateMachineBehaviour
{

    //override methods
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("isRelive", false);
    }
}

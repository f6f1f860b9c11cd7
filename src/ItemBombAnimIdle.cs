/*
 * Entering idle sets the animator's relive boolean to false; the parameter name comes from a
 * shared constant.
 */
using UnityEngine;

/// <summary>
/// 道具炸弹闲置动画
/// </summary>
public class ItemBombAnimIdle : StateMachineBehaviour
{

    //override methods
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool(ConstValues.MechanismAnimationName.IS_RELIVE, false);
    }
}

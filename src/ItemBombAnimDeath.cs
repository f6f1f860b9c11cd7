/*
 * On entering the death state, calls Death on the parent ItemBox and then on the parent Bomb.
 */
using UnityEngine;

/// <summary>
/// 道具炸弹死亡动画
/// </summary>
public class ItemBombAnimDeath : StateMachineBehaviour
{

    //override methods
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponentInParent<ItemBox>().Death();
        animator.GetComponentInParent<Bomb>().Death();
    }

}

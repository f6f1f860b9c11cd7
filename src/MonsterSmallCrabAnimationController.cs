/*
 * Animation-event hooks that forward to the small crab's attack and post-tumble move, looking up
 * the MonsterSmalCrab component on each call.
 */
using UnityEngine;

public class MonsterSmallCrabAnimationController : MonsterFlowerAnimationController
{

    public void AnimationBind_UseAttackSmallCrab()
    {
        m_Monster.GetComponent<MonsterSmalCrab>().SmallCrabUseAttack();
    }
    public void AnimationBind_SmallCrabAfterTumble2Move()
    {
        m_Monster.GetComponent<MonsterSmalCrab>().SmallCrabAfterTumble2Move();
    }
}

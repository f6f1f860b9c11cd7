/*
 * Animation-event hook that sends the crab into its move state after the tumble animation.
 */
using UnityEngine;

public class MonsterCrabAnimationController : MonsterFlowerAnimationController
{
    public void AnimationBind_CrabAfterTumble2Move()
    {
        m_Monster.GetComponent<MonsterCrab>().CrabAfterTumble2Move();
    }
}

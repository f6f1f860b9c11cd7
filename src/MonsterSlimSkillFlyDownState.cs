/*
 * Fight state for the slime boss's flight. Entering stops the boss and starts the attack
 * animation. While the animator plays Flying, the boss moves at FlySpeed, and within 0.5 units of
 * the target point the fight machine reverts to its previous state.
 */
using UnityEngine;

public class MonsterSlimSkillFlyDownState : MonsterState
{
    float timeDelta;

    public override void Enter(Base activeObject)
    {
        base.Enter(activeObject);
        timeDelta = 0;
        m_Target.MoveSpeed=0f;
        m_Target.mac.MonsterAnimation(ConstValues.MonsterAnimationName.AnimationParameterName.IntAttackState,1);
    }
    public override void Execute(Base activeObject)
    {
        base.Execute(activeObject);
        if (m_Target.mac.anim.GetCurrentAnimatorStateInfo(0).IsName("Flying"))
        {
            if (Vector2.Distance(m_Target.transform.position, m_Target.m_FindPath.TargetPoint) < .5f)
            {
                m_Target.m_FightState.m_MonsterFightStateMachine.RevertToPreviousState();
            }
            if (m_Target.MoveSpeed == 0)
            {               
                m_Target.MoveSpeed = m_Target.GetComponent<MonsterSlim>().currentSlimSkillModel.FlySpeed;
            }
        }       
    }
    public override void Exit(Base activeObject)
    {
        base.Exit(activeObject);
      
        // Reverting calls this Exit, so reaching the target also fires FlyEnd.
        m_Target.mac.MonsterAnimation("FlyEnd");
    }
}

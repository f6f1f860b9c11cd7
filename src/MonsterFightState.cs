/*
 * Fight state of the top-level monster machine. For a Boss, the first Enter creates a nested
 * MonsterFightStateMachine with the be-attacked state as its global state, makes follow the outer
 * global state and starts the nested machine in the FAC skill state. Execute ticks that nested
 * machine and switches the outer global state between follow and static using the animator's
 * attack-state int. For a non-Boss monster tagged Monster, Enter instead calls MeetEnemyDeath on
 * the player.
 */
using UnityEngine;

public class MonsterFightState : MonsterState
{
    public MonsterFightStateMachine m_MonsterFightStateMachine;

    #region All State
    public MonsterBeAttackedState m_MonsterBeAttackedState;

    public MonsterNormalAttackState m_MonsterNormalAttackState;

    public MonsterSkillBuildBodyState m_MonsterSkillBuildBodyState;

    public MonsterSkillCrashState m_MonsterSkillCrashState;

    public MonsterSkillFACState m_MonsterSkillFACState;

    public MonsterSkillLaserAttackState m_MonsterSkillLaserAttackState;
    #endregion

    private bool isInSecondStage;

    public MonsterFightState()
    {
        InitState();
    }

    protected virtual void InitState()
    {
        m_MonsterBeAttackedState = new MonsterBeAttackedState();
        m_MonsterNormalAttackState = new MonsterNormalAttackState();
        m_MonsterSkillBuildBodyState = new MonsterSkillBuildBodyState();
        m_MonsterSkillCrashState = new MonsterSkillCrashState();
        m_MonsterSkillLaserAttackState = new MonsterSkillLaserAttackState();
        m_MonsterSkillFACState = new MonsterSkillFACState();
    }

    public override void Enter(Base activeObject)
    {
        base.Enter(activeObject);
        if (m_Target.tag == "Boss")
        {
            // Runs on every Enter, so re-entering compounds the range: 10 becomes 15, then 22.5.
            this.m_Target.DetectionDistance *= 1.5f;
            m_Target.AttackDistance = 0;
            // Built once; later entries reuse the nested machine as it was left.
            if (m_MonsterFightStateMachine == null)
            {
                m_MonsterFightStateMachine = new MonsterFightStateMachine(activeObject);
                m_MonsterFightStateMachine.SetGlobalState(m_MonsterBeAttackedState);
                m_Target.m_StateMachine.SetGlobalState(this.m_Target.m_FollowState);
                m_MonsterFightStateMachine.ChangeState(m_MonsterSkillFACState);
            }
        }
        else
        {
            if (m_Target.transform.tag == "Monster")
            {
                GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().MeetEnemyDeath();
            }
        }
    }

    public override void Execute(Base activeObject)
    {
        base.Execute(activeObject);
        if (m_MonsterFightStateMachine != null)
        {
            m_MonsterFightStateMachine.OnUpdate();
        }

        // While the attack-state int is 0 follow runs as the global state; any other value swaps
        // in static, and each branch sets the global state only when it is not already the target
        // one.
        if (m_Target.mac.anim.GetInteger(ConstValues.MonsterAnimationName.AnimationParameterName.IntAttackState) == 0 && m_Target.m_StateMachine.GetGlobalState() == m_Target.m_StaticState)
        {
            m_Target.m_StateMachine.SetGlobalState(this.m_Target.m_FollowState);
        }
        else if (m_Target.mac.anim.GetInteger(ConstValues.MonsterAnimationName.AnimationParameterName.IntAttackState) != 0 && m_Target.m_StateMachine.GetGlobalState() != m_Target.m_StaticState)
        {
            m_Target.m_StateMachine.SetGlobalState(m_Target.m_StaticState);
        }
    }


    public override void Exit(Base activeObject)
    {
        base.Exit(activeObject);
    }
}

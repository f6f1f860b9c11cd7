/*
 * Schedules the slime boss's fly-down skill. Enter builds a nested fight state machine once,
 * starting in a static state with a be-attacked global state. Execute runs that machine, counts
 * time spent in the static state and switches to the fly-down state when CoolDown is reached.
 */
using UnityEngine;

public class MonsterSlimFightState : MonsterFightState
{
    /// <summary>
    /// Monster的FlyDown状态
    /// </summary>
    public MonsterSlimSkillFlyDownState m_MonsterSlimSkillFlyDownState;
    /// <summary>
    /// 站立状态机
    /// </summary>
    public MonsterStaticState m_MonsterStaticState;

    float StunTime;
    public float timeCoolDelta = 0;

    private MonsterSlim m_MonsterSlim;

    protected override void InitState()
    {
        m_MonsterBeAttackedState = new MonsterBeAttackedState();
        m_MonsterSlimSkillFlyDownState = new MonsterSlimSkillFlyDownState();
        m_MonsterStaticState = new MonsterStaticState();
    }

    public override void Enter(Base activeObject)
    {
        Init(activeObject);
        // The null check keeps the existing machine and its current state if Enter runs again.
        if (m_MonsterFightStateMachine == null)
        {
            m_MonsterFightStateMachine = new MonsterFightStateMachine(activeObject);
            m_MonsterFightStateMachine.SetGlobalState(m_MonsterBeAttackedState);
            m_Target.m_StateMachine.SetGlobalState(m_Target.m_FollowState);
            m_MonsterFightStateMachine.ChangeState(m_MonsterStaticState);
            m_MonsterSlim = m_Target.GetComponent<MonsterSlim>();
            StunTime = m_MonsterSlim.currentSlimSkillModel.StunDuration;
        }
    }
    public override void Execute(Base activeObject)
    {
        Init(activeObject);
        if (m_MonsterFightStateMachine != null)
        {
            m_MonsterFightStateMachine.OnUpdate();
        }
        // Stun pauses the count and blocks the switch. With CoolDown 3 and frames of 0.02 seconds,
        // about 150 static frames pass before the skill fires. Any state other than static or
        // fly-down also switches at once.
        if (timeCoolDelta<m_MonsterSlim.currentSlimSkillModel.CoolDown&&m_MonsterFightStateMachine.m_CurrentState == m_MonsterStaticState && m_MonsterSlim.isStun == false)
        {
            timeCoolDelta += Time.deltaTime;           
        }
        else if (m_MonsterFightStateMachine.m_CurrentState != m_MonsterSlimSkillFlyDownState && m_MonsterSlim.isStun == false)
        {
            timeCoolDelta = 0;
            m_MonsterFightStateMachine.ChangeState(m_MonsterSlimSkillFlyDownState);
            m_Target.mac.MonsterAnimation(ConstValues.MonsterAnimationName.AnimationParameterName.IntAttackState, 1);
        }


       
    }
    public override void Exit(Base activeObject)
    {
        Init(activeObject);

    }

}

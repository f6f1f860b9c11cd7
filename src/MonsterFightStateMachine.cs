/*
 * Runs a nested state machine for a monster's fight logic. It holds one current state and an
 * optional global state, and each OnUpdate executes both against the same Base target. The last
 * state left is kept for reverting.
 */
using UnityEngine;

public class MonsterFightStateMachine
{
    public MonsterState m_LastState;//上一个状态
    public MonsterState m_CurrentState;//当前状态
    private MonsterState m_GlobalState;//全局状态
    private Base m_Target;//目标
    /// <summary>
    /// 状态机
    /// </summary>
    /// <param name="Target">目标</param>
    public MonsterFightStateMachine(Base Target)
    {
        this.m_Target = Target;
    }
    public void OnUpdate()
    {
        if (m_CurrentState != null)
        {
            // The current state runs before the global one on each call.
            m_CurrentState.Execute(m_Target);
        }
        if (m_GlobalState != null)
        {
            m_GlobalState.Execute(m_Target);
        }
    }
    /// <summary>
    /// 设置一个全局状态
    /// </summary>
    /// <param name="global">全局状态</param>
    public void SetGlobalState(MonsterState global)
    {
        m_GlobalState = global;
    }
    /// <summary>
    /// 改变状态
    /// </summary>
    /// <param name="newState"></param>
    public void ChangeState(MonsterState newState)
    {
        if (m_CurrentState != null)
        {
            m_CurrentState.Exit(m_Target);
            // The old state is remembered only when one existed, so the first ChangeState leaves
            // m_LastState null.
            this.m_LastState = m_CurrentState;
        }
        m_CurrentState = newState;
        newState.Enter(m_Target);
    }
    /// <summary>
    /// 回退上一个状态
    /// </summary>
    public void RevertToPreviousState()
    {
        if (m_LastState != null)
        {
            ChangeState(m_LastState);
        }
        else
        {
            // With no previous state, the current state is exited and entered again, and it also
            // becomes m_LastState.
            this.ChangeState(m_CurrentState);
           
        }
    }
}

using UnityEngine;

/// <summary>
/// Runs the global state before the current one each update, so a global reaction can switch the
/// current state before it executes.
/// </summary>
public class MonsterStateMachine
{
    private MonsterState m_LastState;//上一次状态，当做双方状态，进入->退出->切换状态
    public MonsterState m_CurrentState;//当前状态
    private MonsterState m_GlobalState;//全局状态，用于响应发送到FSM的请求或事件的有关状态
    private Base m_Target;//状态机的拥有者类

    public MonsterStateMachine(Base Target)
    {
        m_Target = Target;
    }

    //执行状态
    public void OnUpdate()
    {
        //如果全局状态机不为空。则执行全局状态
        if (m_GlobalState != null)
            m_GlobalState.Execute(m_Target);
        //如果当前状态不为空，则调用当前状态
        if (m_CurrentState != null)
            m_CurrentState.Execute(m_Target);
    }

    //设置全局状态
    public void SetGlobalState(MonsterState global)
    {
        m_GlobalState = global;
    }

    //获取到当前的全局状态
    public MonsterState GetGlobalState()
    {
        return m_GlobalState;
    }

    //改变状态
    public void ChangeState(MonsterState newState)
    {
        //如果当前状态与想要改变的状态一样，则不用继续往下运行
        if (newState == m_CurrentState)
            return;
        //如果当前状态不为空，则执行退出状态，记录下上一次的状态
        if (m_CurrentState != null)
        {
            m_CurrentState.Exit(m_Target);
            // The last state is recorded only when a current state existed, so after the first
            // ChangeState a revert keeps the current state.
            m_LastState = m_CurrentState;
        }
        //将当前状态等于想要改变的状态
        m_CurrentState = newState;
        //执行新状态的进入方法
        newState.Enter(m_Target);
    }

    //回退到上一状态
    public void RevertToPreviousState()
    {
        ChangeState(m_LastState ?? m_CurrentState);
    }
}

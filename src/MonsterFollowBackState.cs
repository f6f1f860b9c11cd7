/*
 * Returns a monster to startFollowPos. Enter makes that point the path target, and each Execute
 * moves along the path, re-detects the player and faces the target. Seeing the player switches
 * back to follow; an empty path snaps the monster onto the start point, keeping z, and switches to
 * patrol.
 */
using UnityEngine;

public class MonsterFollowBackState : MonsterState
{
    public MonsterFollowBackState()
    {

    }

    public override void Enter(Base activeObject)
    {
        base.Enter(activeObject);
        //记录目标点
        m_Target.m_FindPath.TargetPoint = m_Target.startFollowPos;
    }

    public override void Execute(Base activeObject)
    {
        base.Execute(activeObject);
        //往目标点进行移动
        m_Target.Move();


        //检测玩家是否在检测范围以内
        m_Target.Detection(0);
        m_Target.AmendMoveDirection(m_Target.m_FindPath.TargetPoint);

        // Snaps within 0.01 because the slowing path step never lands exactly on the point.
        if (Vector3.Distance(m_Target.startFollowPos, m_Target.transform.position) < 0.01f)
        {
            m_Target.transform.position = m_Target.startFollowPos;
        }

        //如果发现玩家了
        if (m_Target.lastPlayerPos != ConstValues.ConstVectorValue.ConstVectorValue_Vector2)
        {
            //恢复跟随状态，恢复实际的探测范围，更新玩家位置
            m_Target.m_StateMachine.ChangeState(m_Target.m_FollowState);
        }
        //如果没发现玩家，就看看是否已经回到原点
        else if (m_Target.m_FindPath.m_PathList.Count == 0)
        {
            //回到起始点以后就进入巡逻状态
            m_Target.transform.position = new Vector3(m_Target.startFollowPos.x, m_Target.startFollowPos.y, m_Target.transform.position.z);
            m_Target.m_StateMachine.ChangeState(m_Target.m_PatrolState);
        }

    }

    public override void Exit(Base activeObject)
    {
        base.Exit(activeObject);
    }
}

/*
 * Drives a Monster while it patrols. On entry it clears the remembered player position and saves
 * the move speed. Each update moves along either a random or a sequential patrol route and then
 * runs detection. On exit it records where following starts and restores the saved speed.
 */
using UnityEngine;

public class MonsterPatrolState : MonsterState
{
    private float originMoveSpeed;

    public MonsterPatrolState()
    {
        
    }

    public override void Enter(Base activeObject)
    {
        base.Enter(activeObject);
        // The constant vector serves as the "no player seen" value; Execute switches to the follow
        // state as soon as Detection leaves anything else here.
        m_Target.lastPlayerPos = ConstValues.ConstVectorValue.ConstVectorValue_Vector2;
        // Saved before the 随机巡逻 speed override so that Exit can put it back.
        originMoveSpeed = m_Target.MoveSpeed;
        if(m_Target.currentPatrolMoveMode == Monster.PatrolMoveMode.随机巡逻)
            m_Target.MoveSpeed = m_Target.PatrolMoveSpeed;
    }
    
    public override void Execute(Base activeObject)
    {
        base.Execute(activeObject);
        switch (m_Target.currentPatrolMoveMode)
        {
            case Monster.PatrolMoveMode.随机巡逻:
                m_Target.Patrol(1);
                // With no path points left, a new target point is requested before the direction
                // is amended toward m_FindPath.TargetPoint.
                if (m_Target.m_FindPath.m_PathList.Count == 0)
                    m_Target.UpdatePathMoveTargetPoint();
                m_Target.AmendMoveDirection(m_Target.m_FindPath.TargetPoint);
                break;
            case Monster.PatrolMoveMode.顺序巡逻:
                m_Target.Patrol();
                m_Target.AmendMoveDirection(m_Target.target);
                break;
        }
        m_Target.Detection();
        if (m_Target.lastPlayerPos != ConstValues.ConstVectorValue.ConstVectorValue_Vector2)
        {
            m_Target.m_StateMachine.ChangeState(m_Target.m_FollowState);
        }
    }

    public override void Exit(Base activeObject)
    {
        base.Exit(activeObject);
        // Exit runs inside ChangeState, so for the switch made in Execute this is the position at
        // the moment the player was noticed.
        m_Target.startFollowPos = m_Target.transform.position;
        m_Target.MoveSpeed = originMoveSpeed;
    }
}

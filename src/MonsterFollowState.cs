/*
 * Chase state. Enter saves DetectionDistance, swaps in DetectionDistanceInFollow and targets the
 * player's collider centre. Execute walks the path and faces the target; a non-Boss with no player
 * seen or an empty path switches to follow-back, and otherwise the target is refreshed. Inside
 * AttackDistance it switches to fight, and Exit restores the saved range for non-Boss monsters.
 */
using UnityEngine;

public class MonsterFollowState : MonsterState
{
    private float OriginDetectionDistance;
    /// <summary>
    /// When false, the target stays fixed and the closing re-detection is skipped.
    /// </summary>
    public bool isUpdateTargetPoint = true;

    public MonsterFollowState()
    {

    }

    public override void Enter(Base activeObject)
    {
        base.Enter(activeObject);
        OriginDetectionDistance = m_Target.DetectionDistance;
        m_Target.DetectionDistance = m_Target.DetectionDistanceInFollow;
        m_Target.m_FindPath.TargetPoint = m_Target.player.m_Collider.bounds.center;
    }

    public override void Execute(Base activeObject)
    {
        base.Execute(activeObject);
        m_Target.Move();

        m_Target.AmendMoveDirection(m_Target.m_FindPath.TargetPoint);
        //只要没有在发现角色以内，就会返回起始点
        if (m_Target.lastPlayerPos == ConstValues.ConstVectorValue.ConstVectorValue_Vector2 && m_Target.tag != "Boss")
        {
            //怪物离开
            m_Target.m_StateMachine.ChangeState(m_Target.m_FollowBackState);
        }
        //有障碍物的时候无法跟随，返回起始点
        else if (m_Target.m_FindPath.m_PathList.Count == 0 && m_Target.tag != "Boss")
        {
            m_Target.m_StateMachine.ChangeState(m_Target.m_FollowBackState);
        }
        else if(isUpdateTargetPoint)
        {
            m_Target.m_FindPath.TargetPoint = m_Target.player.m_Collider.bounds.center;
        }

        if (Vector2.Distance(m_Target.transform.position, m_Target.player.m_Collider.bounds.center) < m_Target.AttackDistance)
        {
            m_Target.m_StateMachine.ChangeState(m_Target.m_FightState);
        }
        Vector3 playerPos = new Vector3(m_Target.player.m_Collider.bounds.center.x, m_Target.player.m_Collider.bounds.center.y, m_Target.transform.position.z);
        // Detection runs only once the player is beyond DetectionDistance, so lastPlayerPos keeps
        // its last value while the player is near.
        if (isUpdateTargetPoint && Vector3.Distance(playerPos, m_Target.transform.position) > m_Target.DetectionDistance)
        {
            m_Target.Detection(0);
        }

    }

    public override void Exit(Base activeObject)
    {
        base.Exit(activeObject);
        if (m_Target.tag != "Boss")
        {
            m_Target.DetectionDistance = OriginDetectionDistance;
        }
    }
}

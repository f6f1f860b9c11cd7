/*
 * Movement state: Enter takes the next path point from FlowerMove, Execute walks toward it, then
 * waits there for PathPointStayTime_01Stage before switching to the fight state.
 */
using UnityEngine;

public class MonsterFlowerMoveState : MonsterState
{
    private Vector3 target;

    private MonsterFlower m_MonsterFlower;

    private float TimeDelta = 0f;

    public override void Enter(Base activeObject)
    {

         base.Enter(activeObject);
         if (m_MonsterFlower == null)
         {
             m_MonsterFlower = m_Target.GetComponent<MonsterFlower>();
         }

         target = m_MonsterFlower.FlowerMove();
    }

    public override void Execute(Base activeObject)
    {
        base.Execute(activeObject);

        // Within 0.1 units the flower snaps onto the point, and then MoveEnd and the audio stop
        // run on every frame of the wait.
        if (Vector2.Distance(m_MonsterFlower.transform.position, target) > 0.1f)
        {
            m_MonsterFlower.Move(target);
        }
        else
        {

            m_MonsterFlower.transform.position = target;
            m_MonsterFlower.MoveEnd();
            if (m_MonsterFlower.m_AudioSource!=null)
            {
                m_MonsterFlower.m_AudioSource.Stop();
            }
            //等待一段时间
            if (TimeDelta <= m_MonsterFlower.currentFlowerShootSkillSetting.PathPointStayTime_01Stage)
            {
                // The stay time is read each frame, so a value zeroed by ToMove ends the wait at
                // once; TimeDelta goes back to 0 in Exit.
                TimeDelta += Time.deltaTime;
            }
            else
            {
                m_Target.mac.MonsterAnimation("CanAttack", true);
                m_MonsterFlower.m_StateMachine.ChangeState(m_MonsterFlower.m_MonsterFlowerFightState);
            }
        }
    }

    public override void Exit(Base activeObject)
    {
        base.Exit(activeObject);

        TimeDelta = 0f;
    }
}

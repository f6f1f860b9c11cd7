/*
 * Pause after a tumble: Enter starts a coroutine on the monster that switches back to the move
 * state after one second.
 */
using UnityEngine;
using System.Collections;

public class MonsterFlowerStaticState : MonsterStaticState
{
    MonsterFlower m_MonsterFlower;

    public override void Enter(Base activeObject)
    {
        base.Enter(activeObject);
        if (m_MonsterFlower == null)
        {
            m_MonsterFlower = m_Target.GetComponent<MonsterFlower>();
        }

        m_Target.StartCoroutine(StartMoveDelay(1f));
    }

    public override void Execute(Base activeObject)
    {
        base.Execute(activeObject);
    }

    public override void Exit(Base activeObject)
    {
        base.Exit(activeObject);
    }

    IEnumerator StartMoveDelay(float time)
    {
        yield return new WaitForSeconds(time);

        // The switch happens without checking which state is current by then.
        m_MonsterFlower.m_StateMachine.ChangeState(m_MonsterFlower.m_MonsterFlowerMoveState);
    }
}

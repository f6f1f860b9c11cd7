/*
 * Stun state entered through a bomb hit: it plays BeTumble, counts time up to StunDuration plus
 * 0.5 seconds, then plays Recover and moves to the static state. While it is current, TakeDamage
 * lowers the flower's Hp.
 */
using UnityEngine;

public class MonsterFlowerTumbleState :MonsterState
{
    private MonsterFlower m_MonsterFlower;

    private float timeDelta = 0;

    bool isStunFinish;

    public override void Enter(Base activeObject)
    {
        base.Enter(activeObject);

        if (m_MonsterFlower == null)
        {
            m_MonsterFlower = m_Target.GetComponent<MonsterFlower>();
        }

        isStunFinish = false;

        timeDelta = 0;

        m_MonsterFlower.mac.MonsterAnimation("BeTumble");
    }

    public override void Execute(Base activeObject)
    {
        base.Execute(activeObject);

        // Example: StunDuration 3 keeps the flower stunned for about 3.5 seconds; isStunFinish
        // makes the exit step run only once.
        if (timeDelta < m_MonsterFlower.currentFlowerShootSkillSetting.StunDuration + 0.5f)
        {
            timeDelta += Time.deltaTime;
        }
        else if(!isStunFinish)
        {
            isStunFinish = true;
            m_MonsterFlower.mac.MonsterAnimation("Recover");
            m_MonsterFlower.m_StateMachine.ChangeState(m_MonsterFlower.m_StaticState);
        }
    }

    public override void Exit(Base activeObject)
    {
        base.Exit(activeObject);
    }
}

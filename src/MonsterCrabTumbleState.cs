/*
 * Stun phase for the crab. Enter resets the timer, caches the crab and plays its tumble clip.
 * Execute counts time, then once plays Recover and switches to the static state.
 */
using UnityEngine;

public class MonsterCrabTumbleState : MonsterFlowerTumbleState
{
    private MonsterCrab m_MonsterCrab;
    private bool isStunFinish = false;
    private float timeDelta = 0f;

    public override void Enter(Base activeObject)
    {
        base.Enter(activeObject);
        this.isStunFinish = false;
        this.timeDelta = 0;
        if (m_MonsterCrab==null)
        {
            m_MonsterCrab = m_Target.GetComponent<MonsterCrab>();
        }
        AudioSource.PlayClipAtPoint(m_MonsterCrab.TumbleClip, m_MonsterCrab.transform.position);
    }

    //Execute() 
    public override void Execute(Base activeObject)
    {
        
        // The stun lasts StunDuration plus 0.5 s. With a StunDuration of 2, recovery comes after
        // about 2.5 s. isStunFinish keeps the state change to a single call.
        if (timeDelta < m_MonsterCrab.currentCrabSkillSetting.StunDuration + 0.5f)
        {
            timeDelta += Time.deltaTime;

        }
        else if (!isStunFinish)
        {
            isStunFinish = true;
            m_MonsterCrab.mac.MonsterAnimation("Recover");
            m_MonsterCrab.m_StateMachine.ChangeState(m_MonsterCrab.m_StaticState);

        }
        
    }

    public override void Exit(Base activeObject)
    {
        base.Exit(activeObject);
    }
}

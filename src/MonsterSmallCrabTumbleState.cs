/*
 * Tumble state for the small crab, during which it can be picked up and thrown as an ItemBox.
 * Enter enables SpecialAction and plays BeTumble. Execute keeps the collider solid while linked,
 * and makes it a trigger again once it is neither thrown nor linked. Exit restores full Hp and
 * disables SpecialAction.
 */
using UnityEngine;

public class MonsterSmallCrabTumbleState : MonsterFlowerTumbleState
{
    private float timeDelta = 0f;
    private MonsterSmalCrab m_MonsterSmallCrab;
    private bool isStunFinish = false;

    private ItemBox itembox;
    private SpecialAction specialAction;

    public override void Enter(Base activeObject)
    {
        base.Enter(activeObject);
        if (m_MonsterSmallCrab == null)
        {
            m_MonsterSmallCrab = m_Target.GetComponent<MonsterSmalCrab>();
        }
        this.isStunFinish = false;
        this.itembox = m_MonsterSmallCrab.GetComponent<ItemBox>();
        this.specialAction = m_MonsterSmallCrab.GetComponent<SpecialAction>();
        this.specialAction.enabled = true;
        this.timeDelta = 0;
        m_MonsterSmallCrab.mac.MonsterAnimation("BeTumble");
    }

    //Execute() 
    public override void Execute(Base activeObject)
    {
        if (itembox.isLinking && activeObject.m_Collider.isTrigger)
        {
            activeObject.m_Collider.isTrigger = false;
        }
        else if (!itembox.isThrown && !itembox.isLinking && !activeObject.m_Collider.isTrigger)
        {
            activeObject.m_Collider.isTrigger = true;
        }



        // The timer runs only while the crab is resting, neither held nor thrown. With a
        // StunDuration of 3, it recovers after 3.1 s of resting time.
        if (timeDelta < m_MonsterSmallCrab.currentSmallCrabSkillSetting.StunDuration + 0.1f && !itembox.isThrown && !itembox.isLinking)
        {
            timeDelta += Time.deltaTime;
        }
        else if (!isStunFinish && timeDelta > m_MonsterSmallCrab.currentSmallCrabSkillSetting.StunDuration + 0.1f)
        {
            isStunFinish = true;
            m_MonsterSmallCrab.mac.MonsterAnimation("Recover");
            m_MonsterSmallCrab.m_StateMachine.ChangeState(m_MonsterSmallCrab.m_StaticState);
        }
    }

    public override void Exit(Base activeObject)
    {
        // Full Hp means a later hit at Hp 2 can start another tumble.
        m_Target.Hp = m_Target.FullHp;
        this.specialAction.enabled = false;
    }
}

/*
 * Crab boss built on MonsterFlower. Init copies the path-point stay times from the crab skill
 * settings and swaps in the crab tumble state. A thrown ItemBox entering its trigger knocks it
 * into that tumble state. It takes damage only while tumbling, and its cannons fire the first
 * configured bullet kind.
 */
using UnityEngine;

public class MonsterCrab : MonsterFlower
{
    public MonsterSkillModel.Boss_CrabSkillModel.CrabSkillSetting currentCrabSkillSetting;

    protected override void Init()
    {
        base.Init();
        currentFlowerShootSkillSetting.PathPointStayTime_01Stage = currentCrabSkillSetting.PathPointStayTime_01Stage;
        currentFlowerShootSkillSetting.PathPointStayTime_02Stage = currentCrabSkillSetting.PathPointStayTime_02Stage;
        // These are read after the overwrite, so the "origin" copies also hold the crab values.
        originPathPointStayTime_01Stage = currentFlowerShootSkillSetting.PathPointStayTime_01Stage;
        originPathPointStayTime_02Stage = currentFlowerShootSkillSetting.PathPointStayTime_02Stage;
        m_MonsterFlowerTumbleState = new MonsterCrabTumbleState();

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<ItemBox>() != null)
        {
            ItemBox other_ItemBox = other.GetComponent<ItemBox>();
            // The hit is ignored while the crab is already tumbling, dead or mid-attack.
            if (other_ItemBox.isThrown && m_StateMachine.m_CurrentState != m_MonsterFlowerTumbleState && Hp>0 && !isAttack)
            {
                m_StateMachine.ChangeState(m_MonsterFlowerTumbleState);
            }
        }
    }

    public override void UseAttack()
    {
        isAttack = true;
        // One attack sound plays for each cannon, so several cannons layer the clip.
        for (int i = 0; i < m_MonsterFlowerFightState.cannons.Length; i++)
        {
            AudioSource.PlayClipAtPoint(attackClip, this.transform.position);
            m_MonsterFlowerFightState.cannons[i].ShootBullet(currentCrabSkillSetting.BulletKinds[0]);
        }
    }
    public override void AttackEnd()
    {
        isAttack = false;
        base.AttackEnd();
    }

    public override void TakeDamage(Base origin, float injureValue)
    {
        currentActiveState = ActiveState.BeAttack;
        // Outside the tumble state, hits only set the state to BeAttack and cost no Hp.
        if (m_StateMachine.m_CurrentState == m_MonsterFlowerTumbleState && Hp > 0)
        {
            this.mac.MonsterAnimation("BeHurt");
            Hp -= injureValue;
            if (takeDamageClip)
            {
                AudioSource.PlayClipAtPoint(takeDamageClip, transform.position);
            }
            if (Hp <= 0)
            {
                DeathCameraMove();
            }
        }
    }

    /// <summary>
    /// Called by MonsterCrabAnimationController from an animation event.
    /// </summary>
    public void CrabAfterTumble2Move()
    {
        m_StateMachine.ChangeState(m_MonsterFlowerMoveState);
    }
}

/*
 * Attack state: the first Enter gathers and links the cannon controllers under the flower, every
 * Enter starts the Attack animation, and Exit clears the CanAttack flag and resets
 * hasShootSpecialBullet so the next attack can fire a Model_01 bullet again.
 */
using UnityEngine;

public class MonsterFlowerFightState : MonsterState
{
    public MonsterFlowerCannonContorller[]cannons;

    public override void Enter(Base activeObject)
    {
        base.Enter(activeObject);

        if (cannons == null)
        {
            cannons = m_Target.GetComponentsInChildren<MonsterFlowerCannonContorller>();

            foreach (var item in cannons)
            {
                item.InitFlower(m_Target.GetComponent<MonsterFlower>());

            }
        }

        m_Target.mac.MonsterAnimation("Attack");
    }

    public override void Execute(Base activeObject)
    {
        base.Execute(activeObject);
    }

    public override void Exit(Base activeObject)
    {
        base.Exit(activeObject);

        m_Target.mac.MonsterAnimation("CanAttack",false);
        m_Target.GetComponent<MonsterFlower>().hasShootSpecialBullet =-1;
    }


}

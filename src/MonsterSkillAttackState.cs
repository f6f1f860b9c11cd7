/*
 * On entry it fires 30 yellow bullets 12 degrees apart, a full 360-degree ring, destroys each
 * after 1.7 seconds and at once reverts to the previous fight state.
 */
using System;
using UnityEngine;

public class MonsterSkillAttackState : MonsterState
{
	public MonsterSkillAttackState()
	{
	}

	public override void Enter(Base activeObject)
	{
		base.Enter(activeObject);
		for (int i = 0; i < 30; i++)
		{
			GameObject bullet = this.m_Target.ShootBullet(Quaternion.Euler(0f, 0f, i * 12));
			bullet.GetComponent<SpriteRenderer>().color = Color.yellow;
			UnityEngine.Object.Destroy(bullet, 1.7f);
		}
		this.m_Target.m_FightState.m_MonsterFightStateMachine.RevertToPreviousState();
	}

	public override void Execute(Base activeObject)
	{
		base.Execute(activeObject);
	}

	public override void Exit(Base activeObject)
	{
		base.Exit(activeObject);
	}
}

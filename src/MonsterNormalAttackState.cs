/*
 * Fires one bullet at the player on the first frame of a cycle, then waits shoutRate seconds and
 * hands control back to the previous fight state. timeDelta is the only per-cycle state, and it is
 * zeroed both on reverting and on leaving.
 */
using UnityEngine;

public class MonsterNormalAttackState : MonsterState
{
	private float timeDelta;

	public MonsterNormalAttackState()
	{
	}

	public override void Enter(Base activeObject)
	{
		base.Enter(activeObject);
	}

	public override void Execute(Base activeObject)
	{
		base.Execute(activeObject);
		// Zero marks the first frame of a cycle, so only one bullet is fired per cycle.
		if (this.timeDelta == 0f)
		{
			Vector3 direction = new Vector3(this.m_Target.player.m_Collider.bounds.center.x - this.m_Target.transform.position.x, this.m_Target.player.m_Collider.bounds.center.y - this.m_Target.transform.position.y, 0f);
			// The rotation turns the monster's -right axis onto the aim, which is the flat vector
			// to the player's collider centre.
			this.m_Target.LongAttack(this.m_Target.currentShootBulletSkillSetting.bullet, this.m_Target.transform.position, Quaternion.FromToRotation(-this.m_Target.transform.right, direction), this.m_Target.currentShootBulletSkillSetting.attackDistance, new string[]
			{
				"Player"
			}, this.m_Target.currentShootBulletSkillSetting.ATk);
		}
		if (this.timeDelta > this.m_Target.currentShootBulletSkillSetting.shoutRate)
		{
			this.m_Target.m_FightState.m_MonsterFightStateMachine.RevertToPreviousState();
			this.timeDelta = 0f;
		}
		else
		{
			this.timeDelta += Time.deltaTime;
		}
	}

	public override void Exit(Base activeObject)
	{
		base.Exit(activeObject);
		this.timeDelta = 0f;
		this.m_Target.mac.MonsterAttackAnimation(-1);
	}
}

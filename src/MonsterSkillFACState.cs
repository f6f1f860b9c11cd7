/*
 * Chooses the boss's next attack; useSkillPool counts uses of skills 1 to 3. When the animator is
 * in "BossIdle" and no cooldown runs, Execute picks a chase or stand animation by distance and
 * starts Timer. After the current skill's cooldown, Timer switches to the laser state once Hp
 * falls below the second-stage share, or else calls UseSkill. UseSkill avoids barred repeats and
 * used-up skills, plays its choice and, for skill 3, moves to the rush state. isInCoolDown clears
 * only at Timer's end, so one Timer runs at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonsterSkillFACState : MonsterState
{
	private Dictionary<int, int> useSkillPool = new Dictionary<int, int>();

	private int currentSkill;

	private bool isInCoolDown;

	public MonsterSkillFACState()
	{
	}

	public override void Enter(Base activeObject)
	{
		base.Enter(activeObject);
		if (this.useSkillPool.Count == 0)
		{
			this.Init();
		}
		// Only the first entry picks a skill, 1 or 2, since Random.Range excludes its integer
		// upper bound; later entries keep currentSkill.
		if (!this.isInCoolDown && this.currentSkill == 0)
		{
			this.currentSkill = UnityEngine.Random.Range(1, 3);
			// MonsterAttackAnimation is called first and its return value is the key; the skill's
			// count is incremented and stored under that key.
			this.useSkillPool[this.m_Target.mac.MonsterAttackAnimation(this.currentSkill)] = ++this.useSkillPool[this.currentSkill];
		}
	}

	public void Init()
	{
		this.useSkillPool.Clear();
		this.useSkillPool.Add(1, 0);
		this.useSkillPool.Add(2, 0);
		this.useSkillPool.Add(3, 0);
	}

	public override void Execute(Base activeObject)
	{
		base.Execute(activeObject);
		float distance = Vector2.Distance(this.m_Target.transform.position, GameManager.Instance.Player.transform.position);
		if (this.m_Target.mac.anim.GetCurrentAnimatorStateInfo(0).IsName("BossIdle") && !this.isInCoolDown)
		{
			this.isInCoolDown = true;
			// The threshold is the smaller of the two attack radii: at or beyond it the boss plays
			// animation 0, and inside it plays -1.
			if (distance >= ((this.m_Target.currentFACSkillSetting.AttackMethod_01Radious > this.m_Target.currentFACSkillSetting.AttackMethod_02Radious) ? this.m_Target.currentFACSkillSetting.AttackMethod_02Radious : this.m_Target.currentFACSkillSetting.AttackMethod_01Radious))
			{
				this.m_Target.mac.MonsterAttackAnimation(0);
			}
			else
			{
				this.m_Target.mac.MonsterAttackAnimation(-1);
			}
			this.m_Target.StartCoroutine(this.Timer(this.GetCoolDown(this.currentSkill)));
		}
		else if (this.m_Target.mac.anim.GetCurrentAnimatorStateInfo(0).IsName("BossIdle") && this.isInCoolDown && distance >= ((this.m_Target.currentFACSkillSetting.AttackMethod_01Radious > this.m_Target.currentFACSkillSetting.AttackMethod_02Radious) ? this.m_Target.currentFACSkillSetting.AttackMethod_02Radious : this.m_Target.currentFACSkillSetting.AttackMethod_01Radious))
		{
			this.m_Target.mac.MonsterAttackAnimation(0);
		}
	}

	public override void Exit(Base activeObject)
	{
		base.Exit(activeObject);
	}

	public IEnumerator Timer(float coolTime)
	{
		float time = 0f;
		while (time < coolTime)
		{
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		// SecondStage is a percentage; with FullHp 1000 and SecondStage 40, the laser stage starts
		// below 400 Hp.
		if (this.m_Target.Hp < this.m_Target.FullHp * (this.m_Target.SecondStage * 0.01f))
		{
			this.m_Target.m_FightState.m_MonsterFightStateMachine.ChangeState(this.m_Target.m_FightState.m_MonsterSkillLaserAttackState);
		}
		else
		{
			this.UseSkill();
		}
		// The wait uses the cooldown of the skill just chosen, less 0.1 seconds.
		yield return new WaitForSeconds(this.GetCoolDown(this.currentSkill) - 0.1f);
		this.isInCoolDown = false;
		yield break;
	}

	public void UseSkill()
	{
		int usedTotal = 0;
		int skill = 0;
		// Keys are read as 1 to Count, so the pool must keep the keys 1 to 3 that Init sets.
		for (int i = 0; i < this.useSkillPool.Count; i++)
		{
			usedTotal += this.useSkillPool[i + 1];
		}
		if (usedTotal <= this.m_Target.currentFACSkillSetting.DelayUseSkillNumber)
		{
			skill = UnityEngine.Random.Range(1, 3);
		}
		else
		{
			skill = UnityEngine.Random.Range(1, 4);
		}
		// Until there are more than DelayUseSkillNumber uses, only skills 1 and 2 are drawn and a
		// barred repeat swaps them. After that, a barred repeat steps forward, with 3 wrapping to
		// 1.
		if (skill == this.currentSkill && !this.CanRepeatSkill(skill) && usedTotal <= this.m_Target.currentFACSkillSetting.DelayUseSkillNumber)
		{
			if (skill < 2)
			{
				skill++;
			}
			else
			{
				skill--;
			}
		}
		else if (skill == this.currentSkill && !this.CanRepeatSkill(skill) && usedTotal > this.m_Target.currentFACSkillSetting.DelayUseSkillNumber)
		{
			int next = skill + 1;
			skill = next;
			skill = ((next % 4 != 0) ? skill : 1);
		}
		int tries = 0;
		// Skips skills that reached their use limit, wrapping 3 to 1. For example, from 2 with
		// both 2 and 3 full, it lands on 1. If three steps find no free skill, all counts reset
		// and 1 or 2 is picked.
		while (this.useSkillPool[skill] >= this.GetMaxUseCount(skill))
		{
			int next = skill + 1;
			skill = next;
			skill = ((next % 4 != 0) ? skill : 1);
			tries++;
			if (tries == 3)
			{
				this.Init();
				skill = UnityEngine.Random.Range(1, 3);
				break;
			}
		}
		this.currentSkill = skill;
		this.useSkillPool[this.m_Target.mac.MonsterAttackAnimation(this.currentSkill)] = ++this.useSkillPool[this.currentSkill];
		if (this.currentSkill == 3)
		{
			this.m_Target.mac.MonsterAttackAnimation(ConstValues.MonsterAnimationName.AnimationParameterName.BoolCanUseRushSkill, true);
			this.m_Target.m_FightState.m_MonsterFightStateMachine.ChangeState(this.m_Target.m_FightState.m_MonsterSkillCrashState);
		}
	}

	public float GetCoolDown(int skill)
	{
		switch (skill)
		{
		case 1:
			return this.m_Target.currentFACSkillSetting.Method_01CoolDown;
		case 2:
			return this.m_Target.currentFACSkillSetting.Method_02CoolDown;
		case 3:
			return this.m_Target.currentFACSkillSetting.RushCoolDown;
		default:
			return 0f;
		}
	}

	public bool CanRepeatSkill(int skill)
	{
		switch (skill)
		{
		case 1:
			return this.m_Target.currentFACSkillSetting.isMethod_01CanRepeat;
		case 2:
			return this.m_Target.currentFACSkillSetting.isMethod_02CanRepeat;
		case 3:
			return this.m_Target.currentFACSkillSetting.isRushCanRepeat;
		default:
			return false;
		}
	}

	public int GetMaxUseCount(int skill)
	{
		switch (skill)
		{
		case 1:
			return this.m_Target.currentFACSkillSetting.AttackMethod_01Number;
		case 2:
			return this.m_Target.currentFACSkillSetting.AttackMethod_02Number;
		case 3:
			return this.m_Target.currentFACSkillSetting.AttackRushNumber;
		default:
			return -1;
		}
	}
}

/*
 * Drives the boss's laser stage. Enter finds the object tagged "BossLaser", wires its hit event to
 * UseLaserAttack and passes the trace disappear time to the child LaserTrace. Once the attack is
 * flagged finished, Execute counts laserTimeDelta and chases or stands by distance. After the
 * laser cooldown it re-enters this state. It switches to the build-body state instead when the
 * build cooldown has passed and either a 1-in-9 roll succeeds or the trace touched a wall. Every
 * frame it sizes the beam's line and collider to LaserLength.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class MonsterSkillLaserAttackState : MonsterState
{
	public float LaserLength;

	private GameObject LaserInstance;

	private LaserInstance li;

	private LaserTrace laserLT;

	private LineRenderer LaserLR;

	private BoxCollider2D LaserBC2D;

	private float laserTimeDelta;

	private float buildTimeDelta;

	public MonsterSkillLaserAttackState()
	{
	}

	public override void Enter(Base activeObject)
	{
		base.Enter(activeObject);
		// laserTimeDelta is zero only on a fresh cycle, so only then does the laser animation
		// restart and the finished flag clear for the new attack.
		if (this.laserTimeDelta == 0f)
		{
			this.m_Target.mac.MonsterAttackAnimation(6);
			this.m_Target.currentLaserAttackSkillSetting.isFinishLaserAttack = false;
		}
		this.LaserInstance = GameObject.FindGameObjectWithTag("BossLaser");
		this.li = this.LaserInstance.GetComponent<LaserInstance>();
		// The listener is added once, on the first entry (before the trace is looked up), and only
		// if there are no persistent listeners.
		if (this.laserLT == null && this.li.laserAttackEvent.GetPersistentEventCount() == 0)
		{
			this.li.laserAttackEvent.AddListener(new UnityAction<Collider2D>(this.UseLaserAttack));
		}
		if (this.laserLT == null)
		{
			this.laserLT = this.m_Target.transform.GetComponentInChildren<LaserTrace>();
		}
		this.LaserLR = this.LaserInstance.GetComponent<LineRenderer>();
		this.LaserBC2D = this.LaserInstance.GetComponent<BoxCollider2D>();
		this.laserLT.DestoryTraceTime = this.m_Target.currentLaserAttackSkillSetting.laserTraceDisappearTime;
	}

	public override void Execute(Base activeObject)
	{
		base.Execute(activeObject);
		if (this.m_Target.currentLaserAttackSkillSetting.isFinishLaserAttack)
		{
			this.laserTimeDelta += Time.deltaTime;
			this.li.laser_distace_target = Vector3.zero;
			float distance = Vector2.Distance(this.m_Target.transform.position, GameManager.Instance.Player.transform.position);
			if (distance >= 1f)
			{
				this.m_Target.mac.MonsterAttackAnimation(0);
			}
			else
			{
				this.m_Target.mac.MonsterAttackAnimation(-1);
			}
		}
		if (this.buildTimeDelta >= 0f)
		{
			this.buildTimeDelta += Time.deltaTime;
		}
		if (this.laserTimeDelta > this.m_Target.currentLaserAttackSkillSetting.cooldown && this.buildTimeDelta > this.m_Target.currentBuildBodySkillSetting.cooldown)
		{
			// The integer Range excludes 9 and gives 0 to 8, so this is a 1-in-9 chance.
			if (UnityEngine.Random.Range(0, 9) == 0)
			{
				this.m_Target.mac.MonsterAttackAnimation(4);
				this.m_Target.m_FightState.m_MonsterFightStateMachine.ChangeState(this.m_Target.m_FightState.m_MonsterSkillBuildBodyState);
				this.buildTimeDelta = 0f;
			}
			else
			{
				if (this.laserLT.isTouchedWall)
				{
					this.m_Target.mac.MonsterAttackAnimation(4);
					this.m_Target.m_FightState.m_MonsterFightStateMachine.ChangeState(this.m_Target.m_FightState.m_MonsterSkillBuildBodyState);
					this.buildTimeDelta = 0f;
				}
				// Resetting before re-entry makes Enter see zero and start a new laser.
				this.laserTimeDelta = 0f;
				if (!this.laserLT.isTouchedWall)
					this.m_Target.m_FightState.m_MonsterFightStateMachine.ChangeState(this.m_Target.m_FightState.m_MonsterSkillLaserAttackState);
			}
		}
		else if (this.laserTimeDelta > this.m_Target.currentLaserAttackSkillSetting.cooldown)
		{
			this.laserTimeDelta = 0f;
			if (!this.laserLT.isTouchedWall)
			{
				this.m_Target.m_FightState.m_MonsterFightStateMachine.ChangeState(this.m_Target.m_FightState.m_MonsterSkillLaserAttackState);
			}
			else if (this.buildTimeDelta > this.m_Target.currentBuildBodySkillSetting.cooldown)
			{
				this.m_Target.mac.MonsterAttackAnimation(4);
				this.m_Target.m_FightState.m_MonsterFightStateMachine.ChangeState(this.m_Target.m_FightState.m_MonsterSkillBuildBodyState);
				this.buildTimeDelta = 0f;
			}
		}
		// While the beam fires and has a hit point, its length is cut to that point; with no hit
		// point it uses the configured full length.
		if (this.li.laser_distace_target != Vector3.zero && !this.m_Target.currentLaserAttackSkillSetting.isFinishLaserAttack)
		{
			this.LaserLength = Vector3.Distance(this.LaserInstance.transform.position, this.li.laser_distace_target);
		}
		else if (this.li.laser_distace_target == Vector3.zero)
		{
			this.LaserLength = this.m_Target.currentLaserAttackSkillSetting.LaserLength;
		}
		// The line's end and the collider follow LaserLength along local x. For example, a length
		// of 8 puts the end at (8,0,0) and gives a collider 8 wide centred at offset 4.
		this.LaserLR.SetPosition(1, new Vector3(this.LaserLength, 0f, 0f));
		this.LaserBC2D.offset = new Vector2(this.LaserLength / 2f, 0f);
		this.LaserBC2D.size = new Vector2(this.LaserLength, this.LaserBC2D.size.y);
	}

	public override void Exit(Base activeObject)
	{
		base.Exit(activeObject);
		this.m_Target.mac.MonsterAttackAnimation(0);
	}

	/// <summary>
	/// The laser's hit event calls this, and it deals attackPoint damage with no attacker Base; the
	/// collider must carry a PlayerController.
	/// </summary>
	public void UseLaserAttack(Collider2D target)
	{
		target.GetComponent<PlayerController>().TakeDamage(null, this.m_Target.currentLaserAttackSkillSetting.attackPoint);
	}
}

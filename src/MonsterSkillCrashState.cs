/*
 * Runs a rush at the player. Enter starts a coroutine that waits until the animation controller
 * reports CanRush. Crash then moves the monster each physics step along a direction fixed at its
 * start, with speed taken from a curve. Hitting the player kills it and returns to the skill
 * chooser. Hitting a wall starts a stun timer that returns there after stunTime. Exit stops both
 * coroutines, clears the hit list and resets the rush animation flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonsterSkillCrashState : MonsterState
{
	private bool isTarGet;

	private Vector2 crashDir;

	private Collider2D[] hitColliders;

	private float crashMoveDuration = 3f;

	private float crashSpeed = 10f;

	private List<Transform> hittedList = new List<Transform>();

	private float circleRayRadius = 3f;

	private float circleRayDistance = 1f;

	private Coroutine coroutine;

	private Coroutine preparCoroutine;

	public MonsterSkillCrashState()
	{
	}

	public override void Enter(Base activeObject)
	{
		base.Enter(activeObject);
		// The waiting coroutine is stored, so Exit can stop it before it starts the rush.
		this.preparCoroutine = activeObject.StartCoroutine(this.PreparRush(activeObject));
	}

	private IEnumerator PreparRush(Base activeObject)
	{
		// This is polled once per frame, and the rush never starts while CanRush stays false.
		while (!this.m_Target.mac.CanRush)
		{
			yield return null;
		}
		this.coroutine = activeObject.StartCoroutine(this.Crash(activeObject));
		yield break;
	}

	public override void Execute(Base activeObject)
	{
		base.Execute(activeObject);
	}

	public override void Exit(Base activeObject)
	{
		base.Exit(activeObject);
		if (this.coroutine != null)
		{
			activeObject.StopCoroutine(this.coroutine);
		}
		if (this.preparCoroutine != null)
		{
			activeObject.StopCoroutine(this.preparCoroutine);
		}
		this.hittedList.Clear();
		this.m_Target.mac.MonsterAttackAnimation(ConstValues.MonsterAnimationName.AnimationParameterName.BoolIsFinishRush, true);
		this.m_Target.mac.AnimationBindEvent_ResetRush();
	}

	private IEnumerator Crash(Base body)
	{
		// The aim is taken once, so the rush keeps a straight line even if the player moves.
		Vector3 dir = (GameObject.FindGameObjectWithTag("Player").transform.position - body.transform.position).normalized;
		this.crashDir = new Vector2(dir.x, dir.y);
		AnimationCurve speedCurve = (body as Monster).currentCrashSkillSetting.speedCurve;
		float duration = 0f;
		for (;;)
		{
			duration += Time.fixedDeltaTime;
			// The step length follows speedCurve at the elapsed rush time, so the curve shapes the
			// acceleration. Both the time and the step use fixedDeltaTime to match the
			// WaitForFixedUpdate loop.
			body.transform.Translate(new Vector3(this.crashDir.x, this.crashDir.y, body.transform.position.z) * speedCurve.Evaluate(duration) * Time.fixedDeltaTime);
			// Every collider within 3 units of the monster is checked on each step.
			this.hitColliders = Physics2D.OverlapCircleAll(body.transform.position, this.circleRayRadius);
			for (int i = 0; i < this.hitColliders.Length; i++)
			{
				if (!this.hittedList.Contains(this.hitColliders[i].transform))
				{
					if (this.hitColliders[i].CompareTag("Player"))
					{
						this.hittedList.Add(this.hitColliders[i].transform);
						this.hitColliders[i].transform.GetComponent<PlayerController>().Death();
						this.m_Target.m_FightState.m_MonsterFightStateMachine.ChangeState(this.m_Target.m_FightState.m_MonsterSkillFACState);
						yield break;
					}
					if (this.hitColliders[i].CompareTag("WallCollider") || this.hitColliders[i].CompareTag("WallColliderBroken"))
					{
						this.m_Target.mac.MonsterAttackAnimation(ConstValues.MonsterAnimationName.AnimationParameterName.TriggerHitWall);
						this.m_Target.StartCoroutine(this.CrashWall());
						yield break;
					}
				}
			}
			yield return new WaitForFixedUpdate();
		}
	}

	private IEnumerator CrashWall()
	{
		float timer = 0f;
		float currtHp = this.m_Target.Hp;
		// While the monster is stunned, each drop in Hp since the last check replays the hit
		// animation once.
		while (timer < this.m_Target.currentCrashSkillSetting.stunTime)
		{
			if (currtHp > this.m_Target.Hp)
			{
				this.m_Target.mac.MonsterAnimation(ConstValues.MonsterAnimationName.AnimationParameterName.TriggerBeHit);
				currtHp = this.m_Target.Hp;
			}
			timer += Time.deltaTime;
			yield return null;
		}
		// Only returns to the skill chooser if the boss is still alive (Hp never goes below 0).
		if (this.m_Target.Hp > 0f)
		{
			this.m_Target.m_FightState.m_MonsterFightStateMachine.ChangeState(this.m_Target.m_FightState.m_MonsterSkillFACState);
		}
		yield break;
	}
}

/*
 * Hides the monster and spawns small body copies at configured positions for a set duration. Enter
 * saves the move speed and detection distances and zeroes them, disables the collider, animator,
 * sprite and "root" child, then builds the bodies. Execute counts time and reverts once the
 * duration passes. Exit destroys the bodies and restores everything that was saved or disabled.
 * The saved fields tie Enter to Exit, so Exit must follow an Enter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonsterSkillBuildBodyState : MonsterState
{
	private float timeDelta;

	private float originMoveSpeed;

	private float originDetectionDistance;

	private float originDetectionDistanceInFollow;

	private List<GameObject> bodys = new List<GameObject>();

	private BoxCollider2D bc2D;

	private Animator anim;

	private Rigidbody2D rigid2D;

	private SpriteRenderer sr;

	private Transform rootSkin;

	public MonsterSkillBuildBodyState()
	{
	}

	public override void Enter(Base activeObject)
	{
		base.Enter(activeObject);
		// The values are saved before they are zeroed, so Exit can put back the monster's own
		// settings.
		this.originMoveSpeed = this.m_Target.MoveSpeed;
		this.originDetectionDistance = this.m_Target.DetectionDistance;
		this.originDetectionDistanceInFollow = this.m_Target.DetectionDistanceInFollow;
		this.bc2D = this.m_Target.GetComponent<BoxCollider2D>();
		this.anim = this.m_Target.GetComponent<Animator>();
		this.rigid2D = this.m_Target.GetComponent<Rigidbody2D>();
		this.sr = this.m_Target.GetComponent<SpriteRenderer>();
		this.rootSkin = this.m_Target.transform.FindChild("root");
		this.m_Target.MoveSpeed = 0f;
		this.m_Target.DetectionDistance = 0f;
		this.m_Target.DetectionDistanceInFollow = 0f;
		this.bc2D.enabled = false;
		// The animator, sprite and root child are optional and checked for null, but the
		// BoxCollider2D is not checked, so the monster must have one.
		if (this.anim != null)
		{
			this.anim.enabled = false;
		}
		if (this.sr != null)
		{
			this.sr.enabled = false;
		}
		if (this.rootSkin != null)
		{
			this.rootSkin.gameObject.SetActive(false);
		}
		this.BuildBody();
	}

	public override void Execute(Base activeObject)
	{
		base.Execute(activeObject);
		// Once the full duration has passed the state is left; Exit destroys the bodies.
		if (this.timeDelta > this.m_Target.currentBuildBodySkillSetting.duration)
		{
			this.m_Target.m_FightState.m_MonsterFightStateMachine.RevertToPreviousState();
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
		this.ResetBody();
		this.m_Target.MoveSpeed = this.originMoveSpeed;
		this.m_Target.DetectionDistance = this.originDetectionDistance;
		this.m_Target.DetectionDistanceInFollow = this.originDetectionDistanceInFollow;
		this.bc2D.enabled = true;
		if (this.anim != null)
		{
			this.anim.enabled = true;
		}
		if (this.sr != null)
		{
			this.sr.enabled = true;
		}
		if (this.rootSkin != null)
		{
			this.rootSkin.gameObject.SetActive(true);
		}
		this.m_Target.mac.MonsterAttackAnimation(-1);
	}

	private void BuildBody()
	{
		Transform[] positions = this.m_Target.currentBuildBodySkillSetting.positions;
		// Bodies from an earlier use were already destroyed by ResetBody, so clearing only drops
		// stale references.
		this.bodys.Clear();
		for (int i = 0; i < positions.Length; i++)
		{
			GameObject body = UnityEngine.Object.Instantiate<GameObject>(this.m_Target.currentBuildBodySkillSetting.smallBodyModel, positions[i].position, this.m_Target.transform.rotation);
			// Each body gets its own random start delay between minMoveTime and maxMoveTime, so
			// the copies set off at different times.
			body.GetComponent<MonsterBuildBodyContorller>().moveStartDelayTime = UnityEngine.Random.Range(this.m_Target.currentBuildBodySkillSetting.minMoveTime, this.m_Target.currentBuildBodySkillSetting.maxMoveTime);
			this.bodys.Add(body);
		}
	}

	private void ResetBody()
	{
		for (int i = 0; i < this.bodys.Count; i++)
		{
			UnityEngine.Object.Destroy(this.bodys[i].gameObject);
		}
	}
}

using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 14, jobs 3-7: the boss's skill chooser, rush, laser and build-body skills, and the slime boss. The animator
/// controller's part (moving the state when a clip plays, the clips' events) is played by the test as the clips would.
/// </summary>
public class BossTests
{
	public BossTests()
	{
		Host.Reset();
		Build.Manager();
	}

	static Monster.FACSkillSetting Fac(int close01, int close02, int delayRush, float coolDown = 0.4f)
	{
		return new Monster.FACSkillSetting
		{
			AttackMethod_01Number = close01, Method_01CoolDown = coolDown, AttackMethod_01Radious = 2, N01_AttackPoint = 1,
			AttackMethod_02Number = close02, Method_02CoolDown = coolDown, AttackMethod_02Radious = 2, N02_AttackPoint = 1,
			DelayUseSkillNumber = delayRush, AttackRushNumber = 1, RushCoolDown = coolDown,
		};
	}

	/// <summary>The boss as its scene holds it: standing (speed 0) facing right, its animator starting in BossIdle.</summary>
	static Monster Boss(Vector2 position, float hp, Monster.FACSkillSetting fac, Action<Monster> setup = null, Action<GameObject> parts = null)
	{
		return MonsterTests.Monster<Monster>(position, new[] { position }, "Boss", m =>
		{
			m.Set("hp", hp).Set("fullHp", 100f);
			m.SecondStage = 30;
			m.m_Direction = ActiveObject.MoveDirection.Right;
			m.DetectionDistance = 10;
			m.DetectionDistanceInFollow = 12;
			m.AttackDistance = 8;
			m.MoveSpeed = 0;
			m.currentFACSkillSetting = fac;
			m.currentCrashSkillSetting = new Monster.CrashSkillSetting { stunTime = 0.5f, speedCurve = AnimationCurve.Linear(0, 10, 1, 10) };
			setup?.Invoke(m);
		}, go =>
		{
			EngineStandIn.SetDefaultState(go.AddComponent<Animator>(), "BossIdle");
			go.AddComponent<MonsterAnimationController>();
			parts?.Invoke(go);
		});
	}

	static int AttackState(Monster m) { return m.mac.anim.GetInteger("AttackState"); }

	static MonsterState Skill(Monster m)
	{
		var fsm = m.m_FightState.m_MonsterFightStateMachine;
		return fsm == null ? null : fsm.m_CurrentState;
	}

	/// <summary>The controller playing close attack 1 or 2 from BossIdle: the clip's hit event, then back to idle.</summary>
	static void PlayCloseAttack(Monster boss, int skill)
	{
		EngineStandIn.SetAnimatorState(boss.mac.anim, "BossAttack0" + skill);
		boss.Call("AnimationBindNormalClose_0" + skill + "Attack");
		EngineStandIn.SetAnimatorState(boss.mac.anim, "BossIdle");
	}

	[Fact]
	public void SkillChooserWaitsOutTheCooldownAlternatesTheCloseAttacksThenRushes()
	{
		var player = Build.Player(new Vector2(1.5f, 0), hp: 3);
		var boss = Boss(Vector2.zero, 100, Fac(1, 1, 1));
		Assert.True(EngineStandIn.RunUntil(() => Skill(boss) != null, 10));
		var fac = boss.m_FightState.m_MonsterSkillFACState;
		Assert.Same(fac, Skill(boss));
		int opening = fac.Get<int>("currentSkillQue");
		Assert.InRange(opening, 1, 2);
		Assert.Equal(opening, AttackState(boss));
		PlayCloseAttack(boss, opening);
		Assert.Equal(2f, player.Hp);

		EngineStandIn.RunFrames(15);
		Assert.Equal(-1, AttackState(boss));
		Assert.True(EngineStandIn.RunUntil(() => AttackState(boss) > 0, 15));
		Assert.Equal(3 - opening, AttackState(boss));
		PlayCloseAttack(boss, 3 - opening);
		Assert.Equal(1f, player.Hp);

		Assert.True(EngineStandIn.RunUntil(() => AttackState(boss) == 3, 100));
		Assert.Same(boss.m_FightState.m_MonsterSkillCrashState, Skill(boss));
		Assert.True(boss.mac.anim.GetBool("CanUseRushSkill"));
		Assert.Same(boss.m_StaticState, boss.m_StateMachine.GetGlobalState());
		Host.NoExceptions();
	}

	[Fact]
	public void RushWaitsForTheClipThenChargesStraightAndKillsThePlayer()
	{
		var player = Build.Player(new Vector2(6, 0));
		var boss = Boss(Vector2.zero, 100, Fac(0, 0, 0, 0.1f));
		Assert.True(EngineStandIn.RunUntil(() => Skill(boss) == boss.m_FightState.m_MonsterSkillCrashState, 30));
		EngineStandIn.RunFrames(5);
		Assert.Equal(Vector3.zero, boss.transform.position);

		boss.mac.AnimationBindEvent_PreparedRush();
		Assert.True(EngineStandIn.RunUntil(() => player.currentActiveState == Base.ActiveState.Death, 60));
		Assert.InRange(boss.transform.position.x, 2.4f, 3f);
		Assert.Equal(0f, boss.transform.position.y);
		Assert.Same(boss.m_FightState.m_MonsterSkillFACState, Skill(boss));
		Assert.False(boss.mac.CanRush);
		Assert.True(boss.mac.anim.GetBool("IsFinishRush"));
		Host.NoExceptions();
	}

	[Fact]
	public void RushKeepsItsFirstDirectionIntoAWallAndStunsTheBossForItsStunTime()
	{
		var player = Build.Player(new Vector2(6, 0));
		MonsterTests.Wall(new Vector2(9, 0), new Vector2(0.5f, 4), "WallCollider").layer = 0;
		var boss = Boss(Vector2.zero, 100, Fac(0, 0, 0, 0.1f));
		Assert.True(EngineStandIn.RunUntil(() => Skill(boss) == boss.m_FightState.m_MonsterSkillCrashState, 30));
		boss.mac.AnimationBindEvent_PreparedRush();
		EngineStandIn.RunFrames(1);
		player.transform.position = new Vector3(0, -6, 0);

		Assert.True(EngineStandIn.RunUntil(() => boss.mac.anim.GetBool("HitWall"), 60));
		var stopped = boss.transform.position;
		Assert.InRange(stopped.x, 5.6f, 6f);
		Assert.Equal(0f, stopped.y);
		boss.TakeDamage(player, 5);
		EngineStandIn.RunFrames(20);
		Assert.True(boss.mac.anim.GetBool("BeHit"));
		Assert.Equal(stopped, boss.transform.position);
		Assert.Same(boss.m_FightState.m_MonsterSkillCrashState, Skill(boss));
		Assert.True(EngineStandIn.RunUntil(() => Skill(boss) == boss.m_FightState.m_MonsterSkillFACState, 10));
		Assert.NotEqual(Base.ActiveState.Death, player.currentActiveState);
		Host.NoExceptions();
	}
}

/*
 * Drives the boss Monster and the slime boss through their fight state machines by running frames
 * with EngineStandIn and calling the animation-event methods their clips would fire. The tests
 * then assert on animator parameters, the current fight state, positions and hp. Every test starts
 * from Host.Reset and a new GameManager, then builds a player with Build.Player and a boss through
 * Boss, LaserBoss or Slime. These go through MonsterTests.Monster with one action for the
 * Monster's fields and one for its GameObject's parts. Skill is null until the fight state machine
 * exists, so each test first waits on it with RunUntil, and each ends with Host.NoExceptions.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The boss's skill chooser, rush, laser and build-body skills, and the slime boss. The animator
/// controller's part (moving the state when a clip plays, the clips' events) is played by the test as the clips would.
/// </summary>
public class BossTests
{
	/// <summary>
	/// xUnit makes a new instance for every test, so each test begins with a reset host and a
	/// freshly activated GameManager whose static instance Build.Manager clears first.
	/// </summary>
	public BossTests()
	{
		Host.Reset();
		Build.Manager();
	}

	/// <summary>
	/// close01, close02 and delayRush fill the skill-number fields, and one coolDown is shared by
	/// both close attacks and the rush; both close attacks reach radius 2 and deal 1 point. The
	/// rush tests pass zeros and 0.1 and expect the crash state within 30 frames, while Fac(1, 1,
	/// 1) gives the close-attack alternation.
	/// </summary>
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
		// The only patrol point is the spawn position itself. The hp given here is checked against
		// SecondStage 30: the laser boss passes 20 and reaches the laser state, while the 100-hp
		// boss keeps to close attacks and rush.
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
			// Linear(0, 10, 1, 10) is a flat curve, so the rush runs at the same speed value of 10
			// all the way; stunTime 0.5 is the stun that RushKeepsItsFirstDirection waits out.
			m.currentCrashSkillSetting = new Monster.CrashSkillSetting { stunTime = 0.5f, speedCurve = AnimationCurve.Linear(0, 10, 1, 10) };
			setup?.Invoke(m);
		}, go =>
		{
			// BossIdle is also the state PlayCloseAttack puts the animator back into after each
			// attack.
			EngineStandIn.SetDefaultState(go.AddComponent<Animator>(), "BossIdle");
			go.AddComponent<MonsterAnimationController>();
			parts?.Invoke(go);
		});
	}

	/// <summary>
	/// Values the tests rely on: -1 while a close attack cools down, 1 or 2 for the close attacks,
	/// 3 for the rush, 6 for the laser and 0 after the laser finishes.
	/// </summary>
	static int AttackState(Monster m) { return m.mac.anim.GetInteger("AttackState"); }

	/// <summary>
	/// The fight state machine does not exist at first, so this returns null until the fight begins
	/// rather than throwing.
	/// </summary>
	static MonsterState Skill(Monster m)
	{
		var fsm = m.m_FightState.m_MonsterFightStateMachine;
		return fsm == null ? null : fsm.m_CurrentState;
	}

	/// <summary>The controller playing close attack 1 or 2 from BossIdle: the clip's hit event, then back to idle.</summary>
	static void PlayCloseAttack(Monster boss, int skill)
	{
		// The hit event is called through Call, by name, while the animator is in the attack
		// state, and the helper then returns the animator to idle as the clip's end would.
		EngineStandIn.SetAnimatorState(boss.mac.anim, "BossAttack0" + skill);
		boss.Call("AnimationBindNormalClose_0" + skill + "Attack");
		EngineStandIn.SetAnimatorState(boss.mac.anim, "BossIdle");
	}

	[Fact]
	public void SkillChooserWaitsOutTheCooldownAlternatesTheCloseAttacksThenRushes()
	{
		// The player stands 1.5 to the right, in front of the boss and inside the close radius of
		// 2; with hp 3 each close hit takes exactly 1 point.
		var player = Build.Player(new Vector2(1.5f, 0), hp: 3);
		var boss = Boss(Vector2.zero, 100, Fac(1, 1, 1));
		Assert.True(EngineStandIn.RunUntil(() => Skill(boss) != null, 10));
		var fac = boss.m_FightState.m_MonsterSkillFACState;
		Assert.Same(fac, Skill(boss));
		// The first close attack may be either one, so the test accepts 1 or 2 and only requires
		// the animator to show the same number.
		int opening = fac.Get<int>("currentSkill");
		Assert.InRange(opening, 1, 2);
		Assert.Equal(opening, AttackState(boss));
		PlayCloseAttack(boss, opening);
		Assert.Equal(2f, player.Hp);

		// Right after a hit the state reads -1 while the 0.4 cooldown runs. The next pick is the
		// other attack, 3 - opening, so 1 turns into 2 and 2 into 1.
		EngineStandIn.RunFrames(15);
		Assert.Equal(-1, AttackState(boss));
		Assert.True(EngineStandIn.RunUntil(() => AttackState(boss) > 0, 15));
		Assert.Equal(3 - opening, AttackState(boss));
		PlayCloseAttack(boss, 3 - opening);
		Assert.Equal(1f, player.Hp);

		// Once both close attacks have been used, the chooser turns to the rush (AttackState 3).
		// The crash state is entered and CanUseRushSkill is set, while the global state stays the
		// static one.
		Assert.True(EngineStandIn.RunUntil(() => AttackState(boss) == 3, 100));
		Assert.Same(boss.m_FightState.m_MonsterSkillCrashState, Skill(boss));
		Assert.True(boss.mac.anim.GetBool("CanUseRushSkill"));
		Assert.Same(boss.m_StaticState, boss.m_StateMachine.GetGlobalState());
		Host.NoExceptions();
	}

	[Fact]
	public void CloseAttacksHitOnlyAPlayerInFrontWithinTheirRadius()
	{
		// Hp 9 leaves room to count single hits; a missed attack must leave it at 9.
		var player = Build.Player(new Vector2(1.5f, 0), hp: 9);
		var boss = Boss(Vector2.zero, 100, Fac(1, 1, 1));
		Assert.True(EngineStandIn.RunUntil(() => Skill(boss) != null, 10));
		Assert.Equal(ActiveObject.MoveDirection.Right, boss.m_Direction);
		// Each miss tests one rule: behind the boss (x -1.5), level with it but not in front (0,
		// 1.5), and in front but past the radius 2 (x 2.5).
		foreach (var missed in new[] { new Vector2(-1.5f, 0), new Vector2(0, 1.5f), new Vector2(2.5f, 0) })
		{
			player.transform.position = missed;
			boss.AnimationBindNormalClose_01Attack();
			boss.AnimationBindNormalClose_02Attack();
		}
		Assert.Equal(9f, player.Hp);
		// (1.2, 0.9) is off the boss's axis yet in front and at distance sqrt(1.44 + 0.81) = 1.5 <
		// 2, so it is hit. Together with the miss at (0, 1.5), the same distance, this shows the
		// test is side plus radius, not a straight line.
		player.transform.position = new Vector2(1.2f, 0.9f);
		boss.AnimationBindNormalClose_02Attack();
		Assert.Equal(8f, player.Hp);
		Host.NoExceptions();
	}

	[Fact]
	public void RushWaitsForTheClipThenChargesStraightAndKillsThePlayer()
	{
		var player = Build.Player(new Vector2(6, 0));
		var boss = Boss(Vector2.zero, 100, Fac(0, 0, 0, 0.1f));
		// In the crash state the boss waits for the PreparedRush clip event; five frames without
		// it leave the boss at the origin.
		Assert.True(EngineStandIn.RunUntil(() => Skill(boss) == boss.m_FightState.m_MonsterSkillCrashState, 30));
		EngineStandIn.RunFrames(5);
		Assert.Equal(Vector3.zero, boss.transform.position);
		// Left before the clip allows the rush, the state takes its wait along: a late clip event moves nothing.
		boss.m_FightState.m_MonsterFightStateMachine.ChangeState(boss.m_FightState.m_MonsterSkillFACState);
		boss.mac.AnimationBindEvent_PreparedRush();
		EngineStandIn.RunFrames(2);
		Assert.Equal(Vector3.zero, boss.transform.position);
		Assert.True(EngineStandIn.RunUntil(() => Skill(boss) == boss.m_FightState.m_MonsterSkillCrashState, 30));

		// Only now does the clip allow the charge. It runs toward the player at x 6 until the
		// player dies, ending with the boss between x 2.4 and 3 on the same line. Afterwards the
		// chooser is back in the close-attack state with CanRush cleared and IsFinishRush set.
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
		// The wall at x 9 is 0.5 wide with tag WallCollider and layer 0.
		MonsterTests.Wall(new Vector2(9, 0), new Vector2(0.5f, 4), "WallCollider").layer = 0;
		var boss = Boss(Vector2.zero, 100, Fac(0, 0, 0, 0.1f));
		Assert.True(EngineStandIn.RunUntil(() => Skill(boss) == boss.m_FightState.m_MonsterSkillCrashState, 30));
		boss.mac.AnimationBindEvent_PreparedRush();
		EngineStandIn.RunFrames(1);
		// One frame into the charge the player moves far below. The boss keeps going right along y
		// 0 rather than turning, which is the first-direction rule under test.
		player.transform.position = new Vector3(0, -6, 0);

		Assert.True(EngineStandIn.RunUntil(() => boss.mac.anim.GetBool("HitWall"), 60));
		var stopped = boss.transform.position;
		// The boss stops short of the wall face (9 - 0.25 = 8.75) with x between 5.6 and 6, and
		// HitWall is set.
		Assert.InRange(stopped.x, 5.6f, 6f);
		Assert.Equal(0f, stopped.y);
		// A hit during the stun sets BeHit but does not move the boss or end the crash state
		// before the 0.5 stun runs out; within 10 further frames the chooser takes over.
		boss.TakeDamage(player, 5);
		EngineStandIn.RunFrames(20);
		Assert.True(boss.mac.anim.GetBool("BeHit"));
		Assert.Equal(stopped, boss.transform.position);
		Assert.Same(boss.m_FightState.m_MonsterSkillCrashState, Skill(boss));
		Assert.True(EngineStandIn.RunUntil(() => Skill(boss) == boss.m_FightState.m_MonsterSkillFACState, 10));
		Assert.NotEqual(Base.ActiveState.Death, player.currentActiveState);
		// Killed while stunned by a second rush into the wall, the boss does not go back to choosing skills.
		Assert.True(EngineStandIn.RunUntil(() => Skill(boss) == boss.m_FightState.m_MonsterSkillCrashState, 30));
		// At x 12 the player stands past the wall, so the second charge again ends on the wall and
		// stuns the boss.
		player.transform.position = new Vector3(12, 0, 0);
		boss.mac.AnimationBindEvent_PreparedRush();
		EngineStandIn.RunFrames(5);
		// 100 damage is more than the 95 hp left after the earlier 5, so the boss dies while
		// stunned; 40 frames later the fight machine is still in the crash state.
		boss.TakeDamage(player, 100);
		EngineStandIn.RunFrames(40);
		Assert.Same(boss.m_FightState.m_MonsterSkillCrashState, Skill(boss));
		Host.NoExceptions();
	}

	/// <summary>A second-stage boss: its laser (a child tagged BossLaser, pointing right from the boss) and the laser
	/// trace child; build-body spawns at the given places.</summary>
	static Monster LaserBoss(Vector2 position, GameObject bodyModel = null, params Vector2[] bodies)
	{
		// Hp 20 is below SecondStage 30, which gives the laser state. The setup links the Laser
		// child to this boss and makes one BodyPlace transform per requested position for the
		// build-body skill.
		return Boss(position, 20, Fac(1, 1, 1), m =>
		{
			m.transform.Find("Laser").GetComponent<LaserInstance>().linkParent = m;
			m.currentLaserAttackSkillSetting = new Monster.LaserAttackSkillSetting { LaserLength = 6, cooldown = 0.5f, laserTraceDisappearTime = 1, attackPoint = 1 };
			var places = Array.ConvertAll(bodies, p =>
			{
				var place = new GameObject("BodyPlace").transform;
				place.position = p;
				return place;
			});
			m.currentBuildBodySkillSetting = new Monster.BuildBodySkillSetting { smallBodyModel = bodyModel, positions = places, duration = 1, cooldown = 0.5f, minMoveTime = 0.2f, maxMoveTime = 0.4f };
		}, go =>
		{
			var laser = Build.Child(go, "Laser");
			laser.tag = "BossLaser";
			// The beam starts 0.5 right of the boss with a 1 x 0.4 trigger box. The laser test
			// expects it stretched to LaserLength 6, with the offset at half of that, (3, 0), and
			// the size (6, 0.4).
			laser.transform.localPosition = new Vector3(0.5f, 0, 0);
			laser.AddComponent<LineRenderer>();
			var beam = laser.AddComponent<BoxCollider2D>();
			beam.isTrigger = true;
			beam.size = new Vector2(1, 0.4f);
			laser.AddComponent<LaserInstance>();
			var trace = Build.Child(go, "LaserTrace");
			Build.Child(trace, "Trace").AddComponent<LineRenderer>();
			trace.AddComponent<LaserTrace>();
		});
	}

	[Fact]
	public void SecondStageLaserReachesItsLengthHurtsThePlayerOnceThenTurnsToBuildBody()
	{
		// The wall at x 8 has its face at 7.75, beyond the beam's reach of 0.5 + 6 = 6.5, so the
		// beam still reaches its full length. The player at x 4 stands inside it.
		var player = Build.Player(new Vector2(4, 0), hp: 3);
		MonsterTests.Wall(new Vector2(8, 0), new Vector2(0.5f, 2));
		var boss = LaserBoss(Vector2.zero);
		var laser = boss.transform.Find("Laser");
		var fight = boss.m_FightState;
		Assert.True(EngineStandIn.RunUntil(() => Skill(boss) == fight.m_MonsterSkillLaserAttackState, 40));
		Assert.Equal(6, AttackState(boss));
		EngineStandIn.RunFrames(2);
		Assert.Equal(new Vector3(6, 0, 0), laser.GetComponent<LineRenderer>().GetPosition(1));
		Assert.Equal(new Vector2(3, 0), laser.GetComponent<BoxCollider2D>().offset);
		Assert.Equal(new Vector2(6, 0.4f), laser.GetComponent<BoxCollider2D>().size);
		// Hp 3 becomes 2 after the first frames of the beam and stays 2 over ten more frames, so
		// one beam hurts once.
		Assert.Equal(2f, player.Hp);
		EngineStandIn.RunFrames(10);
		Assert.Equal(2f, player.Hp);

		// After the finish event AttackState drops to 0. During build-body the boss's own collider
		// and animator are disabled.
		boss.mac.AnimationBindEvent_FinishLaserAttack();
		EngineStandIn.RunFrames(1);
		Assert.Equal(0, AttackState(boss));
		Assert.True(EngineStandIn.RunUntil(() => Skill(boss) == fight.m_MonsterSkillBuildBodyState, 40));
		Assert.False(boss.GetComponent<BoxCollider2D>().enabled);
		Assert.False(boss.mac.anim.enabled);
		Host.NoExceptions();
	}

	[Fact]
	public void ATraceOnAWallHoldsTheBuildBodyForItsDurationAndTheLaserStartsAgainAfter()
	{
		var player = Build.Player(new Vector2(4, 0), hp: 9);
		MonsterTests.Wall(new Vector2(8, 0), new Vector2(0.5f, 2));
		var boss = LaserBoss(Vector2.zero);
		var fight = boss.m_FightState;
		Assert.True(EngineStandIn.RunUntil(() => Skill(boss) == fight.m_MonsterSkillLaserAttackState, 40));
		boss.mac.AnimationBindEvent_FinishLaserAttack();
		// The first choice (both cooldowns ready) is the 1-in-9 draw; the next one is the wall's.
		Assert.True(EngineStandIn.RunUntil(() => Skill(boss) == fight.m_MonsterSkillBuildBodyState, 40));
		Assert.True(EngineStandIn.RunUntil(() => Skill(boss) == fight.m_MonsterSkillLaserAttackState, 60));
		Assert.True(EngineStandIn.RunUntil(() => Skill(boss) == fight.m_MonsterSkillBuildBodyState, 60));
		// Moved off the beam line during build-body; 45 frames later the skill is still running,
		// then the laser follows within 10 frames.
		player.transform.position = new Vector3(4, 3, 0);
		EngineStandIn.RunFrames(45);
		Assert.Same(fight.m_MonsterSkillBuildBodyState, Skill(boss));
		Assert.True(EngineStandIn.RunUntil(() => Skill(boss) == fight.m_MonsterSkillLaserAttackState, 10));
		Assert.Equal(6, AttackState(boss));
		// The third beam is as long as the first and, stepped into, costs one hp as the first did.
		player.transform.position = new Vector3(4, 0, 0);
		EngineStandIn.RunFrames(2);
		Assert.Equal(new Vector3(6, 0, 0), boss.transform.Find("Laser").GetComponent<LineRenderer>().GetPosition(1));
		Assert.Equal(7f, player.Hp);
		Assert.False(boss.currentLaserAttackSkillSetting.isFinishLaserAttack);
		Assert.True(boss.GetComponent<BoxCollider2D>().enabled);
		Assert.True(boss.mac.anim.enabled);
		Host.NoExceptions();
	}

	/// <summary>The small body prefab: a monster standing on its spawn point (patrol speed 0), that the player's link skill lifts
	/// (grab) and lets go (release) through its SpecialAction, with a solid inner box.</summary>
	static GameObject SmallBodyModel()
	{
		// The prefab is tagged BossBuildBody, has an inner 0.8 box, four inactive facing children
		// and a single patrol point. PatrolMoveSpeed 0 keeps it standing where it is spawned.
		var prefab = EngineStandIn.NewPrefab("SmallBody");
		prefab.tag = "BossBuildBody";
		Build.Child(prefab, "Body").AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
		foreach (var facing in new[] { "Up", "Down", "Left", "Right" }) Build.Child(prefab, facing).SetActive(false);
		Build.Child(Build.Child(prefab, "PatrolPoints"), "Point");
		prefab.AddComponent<BoxCollider2D>();
		prefab.AddComponent<Rigidbody2D>().drag = 2;
		var anim = prefab.AddComponent<Animator>();
		prefab.AddComponent<MonsterAnimationController>();
		prefab.AddComponent<Monster>().PatrolMoveSpeed = 0;
		prefab.AddComponent<FindPath>();
		var body = prefab.AddComponent<MonsterBuildBodyContorller>();
		body.anim = anim;
		body.isDelayMove = true;
		body.strikeForce = 15;
		var action = prefab.AddComponent<SpecialAction>();
		// The SpecialAction's private grab and release events get persistent listeners calling the
		// body's Lift and Land by name.
		EngineStandIn.AddPersistentListener(action.Get<UnityEngine.Events.UnityEvent>("grabEvt"), body, "Lift");
		EngineStandIn.AddPersistentListener(action.Get<UnityEngine.Events.UnityEvent>("releaseEvt"), body, "Land");
		return prefab;
	}

	/// <summary>
	/// The key is held for exactly one frame, long enough for one press to be read.
	/// </summary>
	static void Tap(KeyCode key)
	{
		EngineStandIn.PressKey(key);
		EngineStandIn.RunFrames(1);
		EngineStandIn.ReleaseKey(key);
	}

	[Fact]
	public void BuildBodyHidesTheBossSpawnsBodiesThePlayerThrowsOneIntoAnotherAndBothDie()
	{
		var player = Build.Player(new Vector2(4, 0), hp: 9);
		// The SpecialAct child gives the player the grab-and-throw skill the test uses on the
		// bodies.
		Build.Child(player.gameObject, "SpecialAct").AddComponent<SpecialAct>();
		var boss = LaserBoss(Vector2.zero, SmallBodyModel(), new Vector2(1.6f, -3), new Vector2(-5, -3));
		boss.currentBuildBodySkillSetting.duration = 3;
		var fight = boss.m_FightState;
		Assert.True(EngineStandIn.RunUntil(() => Skill(boss) == fight.m_MonsterSkillLaserAttackState, 40));
		boss.mac.AnimationBindEvent_FinishLaserAttack();
		Assert.True(EngineStandIn.RunUntil(() => Skill(boss) == fight.m_MonsterSkillBuildBodyState, 40));
		Assert.False(boss.GetComponent<BoxCollider2D>().enabled);
		var bodies = UnityEngine.Object.FindObjectsOfType<MonsterBuildBodyContorller>();
		// Sorted by x, highest first, so bodies[0] is the one spawned at x 1.6 and bodies[1] the
		// one at x -5.
		Array.Sort(bodies, (a, b) => b.transform.position.x.CompareTo(a.transform.position.x));
		Assert.Equal(2, bodies.Length);
		Assert.Equal(new Vector2(1.6f, -3), (Vector2)bodies[0].transform.position);
		Assert.Equal(new Vector2(-5, -3), (Vector2)bodies[1].transform.position);

		// The player steps up facing the first body and grabs it, walks away with it in tow and lets go while walking:
		// it flies on into the second one.
		player.transform.position = new Vector3(0, -3, 0);
		// Two frames of RightArrow turn the player at (0, -3) to face the body at x 1.6 before Q
		// grabs it.
		EngineStandIn.PressKey(KeyCode.RightArrow);
		EngineStandIn.RunFrames(2);
		EngineStandIn.ReleaseKey(KeyCode.RightArrow);
		Tap(KeyCode.Q);
		Assert.True(bodies[0].isLinking);
		EngineStandIn.PressKey(KeyCode.LeftArrow);
		EngineStandIn.RunFrames(20);
		Assert.True(bodies[0].transform.position.x < 1f);
		// Q is tapped while LeftArrow is still held, so the body is let go in motion and thrown
		// left toward the body at x -5. Both bodies die with animator State 2.
		Tap(KeyCode.Q);
		EngineStandIn.ReleaseKey(KeyCode.LeftArrow);
		Assert.False(bodies[0].isLinking);
		Assert.True(bodies[0].isThrown);
		Assert.True(EngineStandIn.RunUntil(() => bodies[1].isDead, 60));
		Assert.True(bodies[0].isDead);
		Assert.Equal(2, bodies[0].GetComponent<Animator>().GetInteger("State"));
		Assert.Equal(2, bodies[1].GetComponent<Animator>().GetInteger("State"));

		Assert.True(EngineStandIn.RunUntil(() => Skill(boss) == fight.m_MonsterSkillLaserAttackState, 150));
		EngineStandIn.RunFrames(1);
		// A destroyed Unity object compares as false, so these check that both bodies are gone one
		// frame after the laser returns.
		Assert.False(bodies[0]);
		Assert.False(bodies[1]);
		Assert.True(boss.GetComponent<BoxCollider2D>().enabled);

		// Left early, the skill takes its bodies along and its next use lasts its whole duration.
		var fsm = fight.m_MonsterFightStateMachine;
		fsm.ChangeState(fight.m_MonsterSkillBuildBodyState);
		EngineStandIn.RunFrames(60);
		fsm.ChangeState(fight.m_MonsterSkillLaserAttackState);
		EngineStandIn.RunFrames(1);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<MonsterBuildBodyContorller>());
		fsm.ChangeState(fight.m_MonsterSkillBuildBodyState);
		// 140 frames after re-entering, build-body is still running, so the 60 frames of the
		// interrupted use did not count against this one.
		EngineStandIn.RunFrames(140);
		Assert.Same(fight.m_MonsterSkillBuildBodyState, Skill(boss));
		Host.NoExceptions();
	}

	/// <summary>The slime boss: the body with its collider, the skin child with the animator and its controller, the
	/// detective point and an area unit that reports the spike traps under it.</summary>
	static MonsterSlim Slime(Vector2 position)
	{
		// Slime gets hp 10 and a fly-fall setting with cooldown 2, stun 1.5, 1 attack point and
		// fly speed 10. Its AreaDetectUnit reports only objects tagged Trap under its centre, with
		// no border tags.
		return MonsterTests.Monster<MonsterSlim>(position, new[] { position }, "Boss", m =>
		{
			m.Set("hp", 10f).Set("fullHp", 10f);
			m.m_Direction = ActiveObject.MoveDirection.Right;
			m.DetectionDistance = 10;
			m.AttackDistance = 8;
			m.MoveSpeed = 0;
			m.currentSlimSkillModel = new MonsterSkillModel.Boss_SlimSkillModel.FlyFallSkillSetting { CoolDown = 2, StunDuration = 1.5f, AttackPoint = 1, FlySpeed = 10 };
		}, go =>
		{
			var skin = Build.Child(go, "Skin");
			EngineStandIn.SetDefaultState(skin.AddComponent<Animator>(), "Idle");
			skin.AddComponent<MonsterSlimAnimationController>();
			Build.Child(go, "DetectivePoint");
			Build.Child(go, "AreaDetect").AddComponent<AreaDetectUnit>().Set("centerTags", new[] { "Trap" }).Set("borderTags", new string[0]);
		});
	}

	[Fact]
	public void SlimeWaitsFliesToThePlayerFallsOnItAndIsStunnedBySpikesOnlyOnceLanded()
	{
		var player = Build.Player(new Vector2(4, 0), hp: 3);
		// The path grid lets the slime fly to the player.
		MonsterTests.PathGrid(new Vector2(20, 20));
		var trap = Build.Area<NeedleLurker>("Spikes", new Vector2(4, 0), new Vector2(1.5f, 1.5f), t =>
		{
			// Mode is a private nested enum of NeedleLurker, reached by reflection and set to
			// Automatic, so the spikes at the player's spot thrust on their own at targets tagged
			// Boss.
			t.Set("targetTag", new[] { "Boss" }).Set("mode", Enum.Parse(t.GetType().GetNestedType("Mode", System.Reflection.BindingFlags.NonPublic), "Automatic"));
			t.sustainTime = 3;
			t.intervalTime = 0.3f;
			t.attackPoint = 1;
		}, "Trap");
		var slime = Slime(Vector2.zero);
		var anim = slime.mac.anim;
		var fight = (MonsterSlimFightState)slime.m_FightState;
		// The slime waits in the static state for at least 90 frames of its cooldown of 2, then
		// picks fly-down (AttackState 1) without having moved yet.
		Assert.True(EngineStandIn.RunUntil(() => Skill(slime) == fight.m_MonsterStaticState, 10));
		EngineStandIn.RunFrames(90);
		Assert.Same(fight.m_MonsterStaticState, Skill(slime));
		Assert.True(EngineStandIn.RunUntil(() => Skill(slime) == fight.m_MonsterSlimSkillFlyDownState, 15));
		Assert.Equal(1, AttackState(slime));
		Assert.Equal(Vector3.zero, slime.transform.position);

		// The fly clip: take off, pick the landing point, fly; it lands where the player stood, over the open spikes.
		slime.mac.Call("AnimationBindEvent_InitFly");
		EngineStandIn.SetAnimatorState(anim, "Flying");
		slime.mac.Call("AnimationBindEvent_Fly_FindFallDownPoint");
		// The flight ends in the static state within 0.5 of the player and over the open spikes.
		// FlyEnd is set and hp is still 10: the spikes cannot hurt the slime while it is in the
		// air.
		Assert.True(EngineStandIn.RunUntil(() => Skill(slime) == fight.m_MonsterStaticState, 100));
		Assert.True(Vector2.Distance(slime.transform.position, player.transform.position) < 0.5f);
		Assert.True(anim.GetBool("FlyEnd"));
		Assert.True(trap.isOpen);
		Assert.Equal(10f, slime.Hp);

		// The fall clip: the body turns solid on the player and hurts it once.
		EngineStandIn.SetAnimatorState(anim, "FallDown");
		slime.mac.Call("AnimationBindEvent_FallDown");
		EngineStandIn.RunFrames(2);
		// The fall event hurts the player once, from 3 to 2.
		Assert.Equal(2f, player.Hp);
		slime.mac.Call("AnimationBindEvent_Fly_FallDownEnd");
		EngineStandIn.SetAnimatorState(anim, "Idle");

		// Landed on the spikes: their next thrust hurts and stuns it; stunned, it does not take off again until it recovers.
		Assert.True(EngineStandIn.RunUntil(() => slime.isStun, 150));
		Assert.Equal(9f, slime.Hp);
		Assert.True(anim.GetBool("BeTrap"));
		// timeCoolDelta stays the same over 60 stunned frames, so the skill cooldown is frozen
		// while the slime is stunned.
		float cooled = fight.timeCoolDelta;
		EngineStandIn.RunFrames(60);
		Assert.Equal(cooled, fight.timeCoolDelta);
		Assert.Same(fight.m_MonsterStaticState, Skill(slime));
		Assert.True(EngineStandIn.RunUntil(() => !slime.isStun, 20));
		Assert.False(anim.GetBool("BeTrap"));
		// After the stun clears, BeTrap is reset and the slime takes off again. The player's hp is
		// still 2 because the new flight has not fallen yet.
		Assert.True(EngineStandIn.RunUntil(() => Skill(slime) == fight.m_MonsterSlimSkillFlyDownState, 100));
		Assert.Equal(2f, player.Hp);
		Host.NoExceptions();
	}
}

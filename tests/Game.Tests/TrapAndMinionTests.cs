using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The spike trap (its controller and toggle), minions and contact damage, the grid path follower,
/// the A* demo and the monster's vision sector.
/// </summary>
public class TrapAndMinionTests
{
	public TrapAndMinionTests()
	{
		Host.Reset();
		Build.Manager();
	}

	/// <summary>The player, whose area detector reports spike traps and switches under it.</summary>
	static PlayerController Player(Vector2 at, float hp)
	{
		var player = Build.Player(at, hp);
		player.GetComponentInChildren<AreaDetectUnit>().Set("borderTags", new[] { "NeedleLurker", "Trigger" });
		return player;
	}

	/// <summary>A spike trap as placed in a level: a one-unit box tagged NeedleLurker, its animator, hurting the player.</summary>
	static NeedleLurker Trap(Vector2 at, string mode, float sustain, float interval, Transform parent = null)
	{
		var go = Host.Inactive("NeedleLurker", parent);
		go.tag = "NeedleLurker";
		go.transform.position = at;
		go.AddComponent<BoxCollider2D>();
		var trap = go.AddComponent<NeedleLurker>();
		trap.anim = Build.Child(go, "Anim").AddComponent<Animator>();
		trap.Set("targetTag", new[] { "Player" }).Set("mode", Enum.Parse(typeof(NeedleLurker).GetNestedType("Mode", System.Reflection.BindingFlags.NonPublic), mode));
		trap.sustainTime = sustain;
		trap.intervalTime = interval;
		trap.attackPoint = 1;
		go.SetActive(true);
		return trap;
	}

	/// <summary>A monster as its prefab holds it: body box, facing children, its patrol points (else one where it stands),
	/// animator with its controller, path finder.</summary>
	static Monster Monster(Vector2 at, string tag, Action<Monster> setup = null, Action<GameObject> parts = null, params Vector2[] patrol)
	{
		var go = Host.Inactive(tag);
		go.tag = tag;
		go.transform.position = at;
		go.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
		foreach (var facing in new[] { "Up", "Down", "Left", "Right" }) Build.Child(go, facing).SetActive(false);
		var points = Build.Child(go, "PatrolPoints");
		foreach (var p in patrol.Length > 0 ? patrol : new[] { at }) Build.Child(points, "Point").transform.position = p;
		go.AddComponent<Animator>();
		go.AddComponent<MonsterAnimationController>();
		go.AddComponent<FindPath>();
		parts?.Invoke(go);
		var monster = go.AddComponent<Monster>();
		setup?.Invoke(monster);
		go.SetActive(true);
		return monster;
	}

	/// <summary>The scene's path grid: 1-unit nodes over 10 x 10 at the origin, blocked by the Obstacle layer, and a wall.</summary>
	static Grid PathGrid(Vector2 wallAt, Vector2 wallSize)
	{
		var wall = Host.Inactive("Wall");
		wall.layer = LayerMask.NameToLayer("Obstacle");
		wall.transform.position = wallAt;
		wall.AddComponent<BoxCollider2D>().size = wallSize;
		wall.SetActive(true);
		var go = Host.Inactive("Grid");
		var grid = go.AddComponent<Grid>();
		grid.gridSize = new Vector2(10f, 10f);
		grid.nodeRadius = 0.5f;
		grid.WhichLayer = 1 << LayerMask.NameToLayer("Obstacle");
		go.SetActive(true);
		return grid;
	}

	static bool StuckOut(NeedleLurker trap) { return trap.anim.GetBool(ConstValues.MechanismAnimationName.IS_STICK_OUT); }

	[Fact]
	public void SpikeTrapHurtsWhatStandsOnItWhileOpenCyclesAndIsSavedRestoredAndRelived()
	{
		var player = Player(Vector2.zero, 9f);
		var level = new GameObject("Level");
		var trap = Trap(Vector2.zero, "Automatic", 0.4f, 0.6f, level.transform);
		Build.Area<ReliveSite>("ReliveSite", new Vector2(3f, 0f), Vector2.one, s => s.Set("resetLevels", new[] { level.transform }));

		// Automatic: out at once for 0.4 s, in for 0.6 s; each time the spikes come out they hit whoever stands on them.
		Assert.True(EngineStandIn.RunUntil(() => trap.isOpen, 3));
		Assert.True(StuckOut(trap));
		Assert.Equal(8f, player.Hp);
		Assert.True(EngineStandIn.RunUntil(() => !trap.isOpen, 25));
		Assert.False(StuckOut(trap));
		Assert.True(EngineStandIn.RunUntil(() => trap.isOpen, 35));
		Assert.Equal(7f, player.Hp);

		// Off the trap nothing is hit; stepping onto spikes that are out hurts at once.
		player.transform.position = new Vector3(3f, 0f, 0f);
		Assert.True(EngineStandIn.RunUntil(() => !trap.isOpen, 25));
		Assert.True(EngineStandIn.RunUntil(() => trap.isOpen, 35));
		Assert.Equal(7f, player.Hp);
		player.transform.position = Vector3.zero;
		EngineStandIn.RunFrames(1);
		Assert.Equal(6f, player.Hp);

		// Saved while cycling, started again, stopped, restored: it cycles again.
		player.transform.position = new Vector3(3f, 0f, 0f);
		GameManager.Instance.UpdateArchiveObjects();
		GameManager.Instance.SaveGameJit();
		trap.StartUp();
		trap.StopAuto();
		Assert.False(EngineStandIn.RunUntil(() => trap.isOpen, 60));
		GameManager.Instance.LoadGameJit();
		Assert.True(EngineStandIn.RunUntil(() => trap.isOpen, 35));

		// Stopped again, the player dies and revives at the site: the trap is back to its start and cycles.
		trap.StopAuto();
		player.Restart();
		Assert.True(EngineStandIn.RunUntil(() => trap.isOpen, 35));
		Assert.True(EngineStandIn.RunUntil(() => !trap.isOpen, 25));

		// Stopped while its delayed opening is pending, it stays in.
		trap.delayTime = 0.2f;
		EngineStandIn.RunFrames(35);
		trap.StopAuto();
		Assert.False(EngineStandIn.RunUntil(() => trap.isOpen, 30));

		// Two players step in turn onto a closed single-shot trap that springs 0.2 s after: it hits each once and stays out 0.4 s.
		var once = Trap(new Vector2(6f, 0f), "Once", 0.4f, 0.6f).Set("isOnceScanAuto", true);
		once.delayTime = 0.2f;
		var other = Player(new Vector2(6f, 3f), 9f);
		float hp = player.Hp;
		player.transform.position = new Vector3(6f, 0f, 0f);
		EngineStandIn.RunFrames(3);
		other.transform.position = new Vector3(6f, 0f, 0f);
		Assert.True(EngineStandIn.RunUntil(() => once.isOpen, 15));
		EngineStandIn.RunFrames(18);
		Assert.True(once.isOpen);
		Assert.Equal(hp - 1, player.Hp);
		Assert.Equal(8f, other.Hp);
		Host.NoExceptions();
	}

	[Fact]
	public void TrapControllerOpensAndShutsItsGroupInOrderAndATrapToggleOpensAndShutsItsTrapWithASwitch()
	{
		var player = Player(new Vector2(0f, 5f), 9f);
		var group = Host.Inactive("Traps");
		group.AddComponent<NeedleLurkerController>().Set("isAutomatic", true).Set("innerInterval", 0.2f)
			.Set("outerOpenDuration", 1f).Set("outerCloseDuration", 1f);
		var first = Trap(new Vector2(10f, 0f), "Automatic", 5f, 5f, group.transform);
		var second = Trap(new Vector2(11f, 0f), "Automatic", 5f, 5f, group.transform);
		group.SetActive(true);

		// The controller takes its traps over (closed, plain) and opens them 0.2 s apart, for 1 s, then shuts them in turn.
		Assert.True(EngineStandIn.RunUntil(() => first.isOpen, 3));
		Assert.False(second.isOpen);
		Assert.False(EngineStandIn.RunUntil(() => second.isOpen, 8));
		Assert.True(EngineStandIn.RunUntil(() => second.isOpen, 3));
		Assert.True(EngineStandIn.RunUntil(() => !first.isOpen, 45));
		Assert.True(second.isOpen);
		Assert.True(EngineStandIn.RunUntil(() => !second.isOpen, 11));

		// A controller driving one assigned by hand opens it in order; stopped, it shuts it; opened again, it opens it.
		var far = Host.Inactive("Far");
		far.AddComponent<NeedleLurkerController>();
		var third = Trap(new Vector2(20f, 0f), "Normal", 5f, 5f, far.transform);
		far.SetActive(true);
		var head = Host.Inactive("Head").AddComponent<NeedleLurkerController>().Set("ctls", new[] { far.GetComponent<NeedleLurkerController>() })
			.Set("isAutomatic", true).Set("innerInterval", 0.2f).Set("outerOpenDuration", 1f).Set("outerCloseDuration", 1f);
		head.gameObject.SetActive(true);
		Assert.True(EngineStandIn.RunUntil(() => third.isOpen, 3));
		head.StopAuto();
		Assert.False(third.isOpen);
		head.Open();
		Assert.True(EngineStandIn.RunUntil(() => third.isOpen, 3));

		// A sustained switch: standing on it starts the toggle's open traps, leaving it retrieves its close traps.
		var trap = Trap(new Vector2(0f, 8f), "Normal", 5f, 5f);
		var trigger = Build.Area<Trigger>("Switch", new Vector2(0f, 0f), Vector2.one, t =>
		{
			t.type = Trigger.TriggerType.Sustained;
			t.targetTag = new[] { "Player" };
		}, "Trigger");
		var toggle = Host.Inactive("Toggle").AddComponent<TrapToggle>();
		toggle.Set("type", ToggleType.Sustained).Set("triggers", new[] { trigger }).Set("openTraps", new[] { trap }).Set("closeTraps", new[] { trap });
		toggle.gameObject.SetActive(true);
		Assert.False(EngineStandIn.RunUntil(() => trap.isOpen, 10));
		player.transform.position = Vector3.zero;
		Assert.True(EngineStandIn.RunUntil(() => trap.isOpen, 5));
		player.transform.position = new Vector3(0f, 5f, 0f);
		Assert.True(EngineStandIn.RunUntil(() => !trap.isOpen, 5));
		Host.NoExceptions();
	}

	[Fact]
	public void BossSpawnerSendsOutMinionsWhoseTouchHurtsThePlayerAndReviveClearsThem()
	{
		var player = Player(Vector2.zero, 50f);
		var spawner = Host.Inactive("Spawner");
		spawner.AddComponent<BossSpawner>();
		var template = Build.Child(spawner, "Minion");
		template.transform.position = new Vector3(3f, 0f, 0f);
		var body = Build.Child(template, "Body");
		body.SetActive(false);
		body.AddComponent<BoxCollider2D>();
		body.AddComponent<Base>();
		var bite = Build.Child(body, "Bite");
		var reach = bite.AddComponent<BoxCollider2D>();
		reach.size = new Vector2(1.5f, 1.5f);
		reach.isTrigger = true;
		bite.AddComponent<MonsterSmallBossAttack>();
		template.AddComponent<Animator>().enabled = false;
		var spawn = template.AddComponent<SpawnMoveControl>();
		spawn.targets = new[] { body };
		spawn.soundSpawn = EngineStandIn.NewAudioClip("spawn");
		spawner.SetActive(true);
		EngineStandIn.RunFrames(1);

		// Spawn (a level event) copies each template to its place; 0.1 s later the copy's body comes out, animated.
		spawner.GetComponent<BossSpawner>().Spawn();
		var minion = Object.FindObjectsOfType<SpawnMoveControl>().Single(m => m != spawn);
		Assert.Equal(new Vector3(3f, 0f, 0f), minion.transform.position);
		Assert.False(minion.targets[0].activeSelf);
		Assert.True(EngineStandIn.RunUntil(() => minion.targets[0].activeSelf, 6));
		Assert.True(minion.GetComponent<Animator>().enabled);
		Assert.False(body.activeSelf);

		// Touching it costs the player 20.
		player.transform.position = new Vector3(2f, 0f, 0f);
		EngineStandIn.RunFrames(2);
		Assert.Equal(30f, player.Hp);

		// When the player revives, the spawned minions are gone and the templates stay.
		player.Restart();
		EngineStandIn.RunFrames(1);
		Assert.True(minion == null);
		Assert.True(spawn != null);
		Host.NoExceptions();
	}

	[Fact]
	public void BossNormalShotFiresOneBulletAtThePlayerThatHurtsOnContactThenGoesBackToItsSkill()
	{
		var player = Player(new Vector2(1f, 1f), 5f);
		var shot = EngineStandIn.NewPrefab("Shot");
		var box = shot.AddComponent<BoxCollider2D>();
		box.size = new Vector2(3f, 3f);
		box.isTrigger = true;
		shot.AddComponent<ActiveAttackContorller>();
		var boss = Monster(Vector2.zero, "Boss", m => m.currentShootBulletSkillSetting = new Monster.ShootBulletSkillSetting
		{
			bullet = shot, shoutRate = 0.5f, attackDistance = 10f, ATk = 1f
		});
		EngineStandIn.RunFrames(1);

		// In reach the boss fights; its fight machine starts on the skill chooser, and the normal shot takes over.
		boss.m_StateMachine.ChangeState(boss.m_FightState);
		var fight = boss.m_FightState.m_MonsterFightStateMachine;
		Assert.Same(boss.m_FightState.m_MonsterSkillFACState, fight.m_CurrentState);
		fight.ChangeState(boss.m_FightState.m_MonsterNormalAttackState);
		EngineStandIn.RunFrames(1);
		var bullet = Object.FindObjectOfType<ActiveAttackContorller>();
		Assert.True(Vector2.Angle(bullet.transform.rotation * Vector3.left, new Vector2(1f, 1f)) < 1f);
		Assert.Equal(Base.ActiveState.Attack, boss.currentActiveState);

		// The bullet hits the player and is gone; after shoutRate the skill chooser is back, and no second shot came.
		EngineStandIn.RunFrames(1);
		Assert.True(bullet == null);
		Assert.Equal(4f, player.Hp);
		Assert.True(EngineStandIn.RunUntil(() => fight.m_CurrentState == boss.m_FightState.m_MonsterSkillFACState, 30));
		Assert.Equal(-1, boss.mac.anim.GetInteger(ConstValues.MonsterAnimationName.AnimationParameterName.IntAttackState));
		Assert.Equal(4f, player.Hp);
		Host.NoExceptions();
	}

	[Fact]
	public void GridFollowerWalksTheFoundPathAroundAWallNodeByNode()
	{
		var grid = PathGrid(new Vector2(0f, -1f), new Vector2(1f, 6f));
		var go = Host.Inactive("Walker");
		go.transform.position = new Vector3(-3.5f, -0.5f, 0f);
		var finder = go.AddComponent<FindPath>();
		finder.grid = grid;
		var move = go.AddComponent<Move>();
		move.grid = grid;
		move.MoveSpeed = 10f;
		go.SetActive(true);
		finder.TargetPoint = new Vector3(3.5f, -0.5f, 0f);

		// The way round the wall (x -0.5..0.5, y -4..2) goes over its top; the walker never enters it, and stops once the
		// target's node is the one it stands in (the path is then empty).
		float highest = float.MinValue;
		Assert.True(EngineStandIn.RunUntil(() =>
		{
			var p = go.transform.position;
			Assert.False(Mathf.Abs(p.x) < 1f && p.y < 2.5f, "in the wall at " + p);
			highest = Mathf.Max(highest, p.y);
			return EngineStandIn.Frame > 1 && grid.pathList.Count == 0;
		}, 200));
		Assert.True(highest > 3f);
		Assert.True(Vector2.Distance(go.transform.position, finder.TargetPoint) < 0.5f);
		EngineStandIn.RunFrames(20);
		Assert.Same(grid.GetFromPosition(finder.TargetPoint), grid.GetFromPosition(go.transform.position));
		Host.NoExceptions();
	}

	[Fact]
	public void AStarDemoBuildsItsRandomMapAndWalksTheCapsuleOverOpenCellsToTheGoal()
	{
		var maps = new GameObject("Maps");
		maps.tag = "Maps";
		new GameObject("Demo").AddComponent<AStarNavigation>();
		EngineStandIn.RunFrames(1);

		// 36 cubes, green where open, red where blocked; the capsule starts at (0,0) and the sphere marks (5,5).
		Assert.Equal(36, maps.transform.childCount);
		var open = maps.transform.Cast<Transform>().Where(c => c.GetComponent<Renderer>().material.color == Color.green)
			.Select(c => (Mathf.RoundToInt(c.position.x), Mathf.RoundToInt(c.position.z))).ToList();
		Assert.Contains((0, 0), open);
		Assert.Contains((5, 5), open);
		Assert.True(open.Count < 36);
		var capsule = GameObject.Find("Capsule").transform;
		Assert.True(Vector3.Distance(new Vector3(0f, 1f, 0f), capsule.position) <= 0.02f);

		// At one unit a second it goes cell to cell, over open cells only, to the goal, also in long frames.
		Time.timeScale = 3f;
		Assert.True(EngineStandIn.RunUntil(() =>
		{
			var p = capsule.position;
			Assert.Contains((Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.z)), open);
			Assert.True(Mathf.Abs(p.x - Mathf.Round(p.x)) < 0.01f || Mathf.Abs(p.z - Mathf.Round(p.z)) < 0.01f);
			return p == new Vector3(5f, 1f, 5f);
		}, 2000));
		Host.NoExceptions();
	}

	[Fact]
	public void VisionSectorIsAFanOfTheMonstersRangeShownWhilePatrollingOrReturningOnly()
	{
		PathGrid(new Vector2(-4.5f, 4.5f), new Vector2(0.5f, 0.5f));
		var player = Player(new Vector2(20f, 20f), 3f);
		DeteAreaShow sector = null;
		var monster = Monster(new Vector2(-4f, 0f), "Monster", m => m.DetectionAngle = 90f, go =>
		{
			var fan = Build.Child(Build.Child(go, "Vision"), "Sector");
			fan.AddComponent<MeshRenderer>().enabled = false;
			sector = fan.AddComponent<DeteAreaShow>();
		}, new Vector2(-4f, 0f), new Vector2(-2f, 0f));
		EngineStandIn.RunFrames(2);

		// A fan of DetectionDistance and DetectionAngle (one triangle per 5 degrees), shown while the monster patrols.
		var mesh = sector.GetComponent<MeshFilter>().mesh;
		Assert.Equal(20, mesh.vertices.Length);
		Assert.Equal(54, mesh.triangles.Length);
		Assert.All(mesh.vertices.Skip(1), v => Assert.Equal(10f, v.magnitude, 3));
		Assert.Same(monster.m_PatrolState, monster.m_StateMachine.m_CurrentState);
		Assert.True(sector.GetComponent<MeshRenderer>().enabled);

		// Seen, the player is chased and the fan hidden; lost, the monster heads back and the fan shows again.
		player.transform.position = new Vector3(3.5f, 0f, 0f);
		Assert.True(EngineStandIn.RunUntil(() => monster.m_StateMachine.m_CurrentState == monster.m_FollowState, 10));
		EngineStandIn.RunFrames(1);
		Assert.False(sector.GetComponent<MeshRenderer>().enabled);
		player.transform.position = new Vector3(20f, 20f, 0f);
		Assert.True(EngineStandIn.RunUntil(() => monster.m_StateMachine.m_CurrentState == monster.m_FollowBackState, 10));
		EngineStandIn.RunFrames(1);
		Assert.True(sector.GetComponent<MeshRenderer>().enabled);
		Host.NoExceptions();
	}

	[Fact]
	public void AutomaticTrapGroupKeepsCyclingAfterThePlayerRevives()
	{
		var player = Player(new Vector2(3f, 0f), 3f);
		var level = new GameObject("Level");
		var group = Host.Inactive("Traps", level.transform);
		group.AddComponent<NeedleLurkerController>().Set("isAutomatic", true).Set("outerOpenDuration", 0.5f).Set("outerCloseDuration", 0.5f);
		var trap = Trap(new Vector2(10f, 0f), "Normal", 5f, 5f, group.transform);
		group.SetActive(true);
		Build.Area<ReliveSite>("ReliveSite", new Vector2(3f, 0f), Vector2.one, s => s.Set("resetLevels", new[] { level.transform }));
		Assert.True(EngineStandIn.RunUntil(() => trap.isOpen, 3));
		Assert.True(EngineStandIn.RunUntil(() => !trap.isOpen, 30));

		player.Restart();
		Assert.True(EngineStandIn.RunUntil(() => trap.isOpen, 30));
		Assert.True(EngineStandIn.RunUntil(() => !trap.isOpen, 30));
		Assert.True(EngineStandIn.RunUntil(() => trap.isOpen, 30));

		// Saved and restored while out, it cycles on; stopped while out, it stays in through a revive.
		GameManager.Instance.UpdateArchiveObjects();
		GameManager.Instance.SaveGameJit();
		GameManager.Instance.LoadGameJit();
		Assert.True(EngineStandIn.RunUntil(() => !trap.isOpen, 60));
		Assert.True(EngineStandIn.RunUntil(() => trap.isOpen, 30));
		group.GetComponent<NeedleLurkerController>().StopAuto();
		player.Restart();
		Assert.False(EngineStandIn.RunUntil(() => trap.isOpen, 30));
		Host.NoExceptions();
	}
}

/*
 * Builds monsters, walls and a path grid while they are inactive, sets their fields, activates
 * them, and then runs frames until a monster's position, its shown facing child or its state
 * matches what the test expects. The patrol tests cover points visited in order and random grid
 * paths around a wall. The chase test runs patrol, follow, follow back, patrol and fight in turn.
 * The sentry test moves the player in and out of the monster's sight.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// A monster's patrol (sequential and random over the path grid) and its vision, chase, return home
/// and kill on touch.
/// </summary>
public class MonsterTests
{
	/// <summary>
	/// xUnit makes a fresh instance for each test, so every test starts from a reset host with a
	/// new manager.
	/// </summary>
	public MonsterTests()
	{
		Host.Reset();
		Build.Manager();
	}

	/// <summary>The scene's path grid: half-unit nodes over size, centred at the origin, blocked by the Obstacle layer.</summary>
	internal static Grid PathGrid(Vector2 size)
	{
		// The fields are set while the object is inactive, so the grid's Awake and OnEnable run
		// only at SetActive(true) and see the test's values.
		var go = Host.Inactive("Grid");
		var grid = go.AddComponent<Grid>();
		grid.gridSize = size;
		grid.nodeRadius = 0.25f;
		grid.WhichLayer = 1 << LayerMask.NameToLayer("Obstacle");
		go.SetActive(true);
		return grid;
	}

	internal static GameObject Wall(Vector2 position, Vector2 size, string tag = "Untagged")
	{
		var go = Host.Inactive("Wall");
		go.tag = tag;
		go.layer = LayerMask.NameToLayer("Obstacle");
		go.transform.position = position;
		go.AddComponent<BoxCollider2D>().size = size;
		go.SetActive(true);
		return go;
	}

	/// <summary>A monster as its prefab holds it: collider, animator with its controller, path finder, the facing
	/// children Up/Down/Left/Right and the PatrolPoints child with one child per point.</summary>
	internal static T Monster<T>(Vector2 position, Vector2[] patrol, string tag = "Monster", Action<T> setup = null, Action<GameObject> parts = null) where T : Monster
	{
		var go = Host.Inactive(tag);
		go.tag = tag;
		go.transform.position = position;
		go.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
		foreach (var facing in new[] { "Up", "Down", "Left", "Right" }) Build.Child(go, facing).SetActive(false);
		var points = Build.Child(go, "PatrolPoints");
		foreach (var p in patrol) Build.Child(points, "Point").transform.position = p;
		// parts runs before the monster component exists, so a test can add the animator pair or
		// rename a facing child; setup runs after it, still inactive, so the monster wakes with
		// the test's values.
		parts?.Invoke(go);
		var monster = go.AddComponent<T>();
		go.AddComponent<FindPath>();
		setup?.Invoke(monster);
		go.SetActive(true);
		return monster;
	}

	internal static Monster Monster(Vector2 position, Vector2[] patrol, string tag = "Monster", Action<Monster> setup = null)
	{
		return Monster<Monster>(position, patrol, tag, setup, go =>
		{
			go.AddComponent<Animator>();
			go.AddComponent<MonsterAnimationController>();
		});
	}

	/// <summary>
	/// Returns the name of the one shown facing child, or null if none is shown; the Null assert
	/// fails the test when two are shown at once.
	/// </summary>
	static string Facing(Monster m)
	{
		string shown = null;
		foreach (var name in new[] { "Up", "Down", "Left", "Right" })
		{
			var child = m.transform.Find(name);
			if (child != null && child.gameObject.activeSelf)
			{
				Assert.Null(shown);
				shown = name;
			}
		}
		return shown;
	}

	static bool Near(Component c, Vector2 p, float d = 0.01f) { return Vector2.Distance(c.transform.position, p) < d; }

	[Fact]
	public void SequentialPatrolVisitsThePointsInOrderFacingEachLeg()
	{
		// At (-8, -8) the player stays over 11 units from every patrol point, well past the 3-unit
		// detection distance.
		Build.Player(new Vector2(-8, -8));
		var m = Monster<Monster>(Vector2.zero, new[] { Vector2.zero, new Vector2(2, 0), new Vector2(2, 2) }, setup: x => x.DetectionDistance = 3, parts: go =>
		{
			go.AddComponent<Animator>();
			go.AddComponent<MonsterAnimationController>();
			go.transform.Find("Left").name = "NoLeft";     // a monster without a Left facing child
		});
		m.m_StateMachine.RevertToPreviousState();          // nothing to go back to yet: it keeps patrolling

		Assert.True(EngineStandIn.RunUntil(() => Near(m, new Vector2(2, 0)), 60));
		Assert.Equal("Right", Facing(m));
		Assert.True(EngineStandIn.RunUntil(() => Near(m, new Vector2(2, 2)), 60));
		Assert.Equal("Up", Facing(m));
		Assert.True(EngineStandIn.RunUntil(() => Near(m, Vector2.zero), 60));
		// The closing leg from (2, 2) back to (0, 0) runs down and to the left at 45 degrees, and
		// the test expects Down for it.
		Assert.Equal("Down", Facing(m));
		Assert.True(EngineStandIn.RunUntil(() => Near(m, new Vector2(2, 0)), 60));
		Assert.Same(m.m_PatrolState, m.m_StateMachine.m_CurrentState);
		Host.NoExceptions();
	}

	[Fact]
	public void RandomPatrolWalksTheGridPathsBetweenPointsAroundAWall()
	{
		Build.Player(new Vector2(-8, -8));
		// The wall covers x from -0.5 to 0.5 and y from -2.5 to 2.5, so the straight line between
		// the first two points, at y 0.5, crosses it and the path has to go around.
		var wall = Wall(new Vector2(0, 0), new Vector2(1, 5));
		PathGrid(new Vector2(10, 10));
		var points = new[] { new Vector2(-2.5f, 0.5f), new Vector2(2.5f, 0.5f), new Vector2(2.5f, -3.5f) };
		var m = Monster(points[0], points, setup: x =>
		{
			x.currentPatrolMoveMode = global::Monster.PatrolMoveMode.随机巡逻;
			x.DetectionDistance = 3;
			x.PatrolMoveSpeed = 10;
		});
		var lone = Monster(new Vector2(4, 4), new[] { new Vector2(4, 4) }, setup: x => x.currentPatrolMoveMode = global::Monster.PatrolMoveMode.随机巡逻);

		var visited = new bool[points.Length];
		var facings = new System.Collections.Generic.HashSet<string>();
		var wallBox = wall.GetComponent<Collider2D>().bounds;
		for (int frame = 0; frame < 1500; frame++)
		{
			EngineStandIn.RunFrames(1);
			for (int i = 0; i < points.Length; i++) visited[i] |= Near(m, points[i], 0.6f);
			facings.Add(Facing(m));
			var p = m.transform.position;
			// The bounds are open, so standing on the wall's edge passes, while any point strictly
			// inside fails at once and reports the position.
			Assert.False(p.x > wallBox.min.x && p.x < wallBox.max.x && p.y > wallBox.min.y && p.y < wallBox.max.y, "walked into the wall at " + p);
		}
		Assert.All(visited, Assert.True);
		Assert.True(Near(lone, new Vector2(4, 4)));
		// Going around a wall 5 units tall needs vertical steps, so Up and Down must both have
		// been shown.
		Assert.Contains("Up", facings);
		Assert.Contains("Down", facings);
		Host.NoExceptions();
	}

	[Fact]
	public void SeenPlayerIsChasedUntilLostThenTheMonsterGoesHomeAndPatrolsAndKillsOnTouch()
	{
		var player = Build.Player(new Vector2(-4, 0));
		PathGrid(new Vector2(20, 20)).nodeRadius = 0.5f; // 1-unit cells: the path home ends once on home's node
		var m = Monster(Vector2.zero, new[] { Vector2.zero, new Vector2(3, 0) }, setup: x =>
		{
			x.DetectionDistance = 5;
			x.DetectionDistanceInFollow = 7;
			x.AttackDistance = 1;
		});

		// Walking right it has its back to the player; on the way back it sees it.
		Assert.True(EngineStandIn.RunUntil(() => m.m_StateMachine.m_CurrentState == m.m_FollowState, 200));
		Assert.Equal("Left", Facing(m));
		// startFollowPos records where the chase began, on the return leg past x 0.5; the monster
		// must end there after following back.
		var home = m.startFollowPos;
		Assert.True(home.x > 0.5f);
		float before = Vector2.Distance(m.transform.position, player.transform.position);
		EngineStandIn.RunFrames(30);
		Assert.True(Vector2.Distance(m.transform.position, player.transform.position) < before - 0.5f);
		// Just out of range and hidden behind a wall, the player keeps its last seen place and is still chased.
		var at = m.transform.position;
		Wall(at + Vector3.left * 3, new Vector2(0.5f, 2));
		player.transform.position = at + Vector3.left * 7.2f;
		EngineStandIn.RunFrames(2);
		Assert.Same(m.m_FollowState, m.m_StateMachine.m_CurrentState);

		player.transform.position = new Vector3(-9, 9, 0);
		Assert.True(EngineStandIn.RunUntil(() => m.m_StateMachine.m_CurrentState == m.m_FollowBackState, 5));
		Assert.True(EngineStandIn.RunUntil(() => m.m_StateMachine.m_CurrentState == m.m_PatrolState, 200));
		Assert.True(Near(m, home));
		Assert.Equal(5, m.DetectionDistance);

		// Three units to the left of the monster at y 1 lies inside the 5-unit detection distance,
		// so the player is seen, chased and touched, and the touch kills.
		player.transform.position = new Vector3(m.transform.position.x - 3, 1, 0);
		Assert.True(EngineStandIn.RunUntil(() => player.currentActiveState == Base.ActiveState.Death, 300));
		Assert.Same(m.m_FightState, m.m_StateMachine.m_CurrentState);
		Host.NoExceptions();
	}

	[Fact]
	public void AStandingSentrySeesOnlyWithinItsRangeAndConeAndNotThroughWalls()
	{
		var player = Build.Player(new Vector2(-8, -8));
		Wall(new Vector2(1.5f, 0), new Vector2(0.5f, 1));
		PathGrid(new Vector2(20, 20));
		var m = Monster(Vector2.zero, new[] { Vector2.zero }, setup: x =>
		{
			// The test treats the 90-degree angle as the whole cone, 45 degrees on either side of
			// the x axis.
			x.m_Direction = ActiveObject.MoveDirection.Right;
			x.DetectionDistance = 5;
			x.DetectionAngle = 90;
			x.AttackDistance = 1;
		});

		// (3, 0) is straight ahead but behind the wall, which spans x 1.25 to 1.75; (3, 3.5) is
		// 4.6 units away but about 49 degrees up; (6, 1) is about 6.1 units away; (-2, 0) is
		// behind the monster.
		foreach (var unseen in new[] { new Vector2(3, 0), new Vector2(3, 3.5f), new Vector2(6, 1), new Vector2(-2, 0) })
		{
			player.transform.position = unseen;
			EngineStandIn.RunFrames(2);
			Assert.Same(m.m_PatrolState, m.m_StateMachine.m_CurrentState);
		}
		// This point is about 3.2 units away and 22 degrees up, so it is inside both the range and
		// the cone.
		player.transform.position = new Vector2(3, 1.2f);
		EngineStandIn.RunFrames(2);
		Assert.Same(m.m_FollowState, m.m_StateMachine.m_CurrentState);
		Host.NoExceptions();
	}
}

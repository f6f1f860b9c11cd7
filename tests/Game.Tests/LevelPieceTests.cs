/*
 * Checks level pieces by building them as scene objects, stepping simulated frames and touches,
 * and asserting on positions, angles, colours, animation names and loaded scenes. The pieces
 * covered are occlusion fading, the free area and turn cube, rotation items, the bump charge,
 * random decor animations, Spine animation choice and the scripted test-scene fights. Objects are
 * mostly built inactive, given their components and fields, and only then activated, so their
 * start-up code runs with everything assigned. Frame counts convert to time at 50 frames per
 * second, as the five seconds written as 5 * 50 frames show.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Other level pieces (occlusion, free area, turn cube, rotation puzzle, bump, decor, Spine animation choice)
/// and the test scenes' scripts.</summary>
public class LevelPieceTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this reset runs before every one of them and
	/// nothing built or loaded carries over.
	/// </summary>
	public LevelPieceTests() { Host.Reset(); }

	/// <summary>
	/// Returns the object still inactive and already positioned, so components the caller adds
	/// don't start until it calls SetActive(true), and they then see the final position.
	/// </summary>
	static GameObject Thing(string name, Vector2 position, Transform parent = null)
	{
		var go = Host.Inactive(name, parent);
		go.transform.position = position;
		return go;
	}

	/// <summary>
	/// Tagging it MainCamera lets Camera.main find it, and at z = -10 it faces the pieces on the z
	/// = 0 plane, so screen touches can be projected onto them.
	/// </summary>
	static Camera SceneCamera()
	{
		var go = new GameObject("Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0f, 0f, -10f);
		return go.AddComponent<Camera>();
	}

	/// <summary>A monster as its prefab holds it (no path grid, so it stays put), with the given children added first.</summary>
	static Monster Monster(System.Action<GameObject> parts)
	{
		var go = Thing("Monster", Vector2.zero);
		go.tag = "Monster";
		go.AddComponent<BoxCollider2D>();
		foreach (var facing in new[] { "Up", "Down", "Left", "Right" }) Build.Child(go, facing).SetActive(false);
		Build.Child(Build.Child(go, "PatrolPoints"), "Point");
		go.AddComponent<Animator>();
		go.AddComponent<MonsterAnimationController>();
		// The caller's children, such as a Skin with Spine components, are added while the object
		// is still inactive and before Monster and FindPath, so they are in place when those
		// components start.
		parts(go);
		var monster = go.AddComponent<Monster>();
		go.AddComponent<FindPath>();
		// Activating last starts every component at once over the finished hierarchy.
		go.SetActive(true);
		return monster;
	}

	[Fact]
	public void SceneryInFrontOfThePlayerFadesWhileItsDetectorIsInsideAndComesBackAfter()
	{
		// The player starts at y = -4, well below the tree's 2 × 2 collider centred at y = 2,
		// which spans y 1 to 3.
		var player = Build.Player(new Vector2(0f, -4f));
		var detector = Thing("OcclusionDetect", Vector2.zero, player.transform);
		detector.transform.localPosition = Vector3.zero;
		// The 0.5 × 0.5 detector box sits on the player's origin, so it moves with the player.
		detector.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
		detector.AddComponent<OcclusionDetect>();
		detector.SetActive(true);
		var tree = Thing("Tree", new Vector2(0f, 2f));
		tree.tag = "Occlusion";
		tree.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
		var sprite = Build.Child(tree, "Leaves").AddComponent<SpriteRenderer>();
		var mesh = Build.Child(tree, "Spine").AddComponent<MeshRenderer>();
		var faded = new Color(1f, 1f, 1f, 0.4f);
		tree.AddComponent<Occlusion>().Set("transparentColor", faded).Set("sprites", new[] { sprite }).Set("spineMeshs", new[] { mesh })
			.Set("ignoreColliders", new Collider2D[] { player.GetComponent<BoxCollider2D>() });
		tree.SetActive(true);
		EngineStandIn.RunFrames(2);
		// After two frames the Occlusion component has made the tree's collider a trigger with a
		// kinematic Rigidbody2D, so overlaps are reported without anything being pushed.
		Assert.True(tree.GetComponent<Collider2D>().isTrigger && tree.GetComponent<Rigidbody2D>().isKinematic);

		// At y = 2.5 the detector spans y 2.25 to 2.75, inside the tree's 1 to 3, so both the
		// sprite and the Spine mesh material take the faded colour on the next frame.
		player.transform.position = new Vector2(0f, 2.5f);
		EngineStandIn.RunFrames(1);
		Assert.Equal((faded, faded), (sprite.color, mesh.material.color));
		// Moving back to y = -4 ends the overlap, and both renderers return to white.
		player.transform.position = new Vector2(0f, -4f);
		EngineStandIn.RunFrames(1);
		Assert.Equal((Color.white, Color.white), (sprite.color, mesh.material.color));
		Host.NoExceptions();
	}

	[Fact]
	public void TheFreeAreaStopsTheCameraAtItsCentreAndTheTurnCubeTurnsWhenThePlayerComes()
	{
		var player = Build.Player(new Vector2(0.5f, 0f));
		// The free area is centred at the origin with size 2 × 2, so it spans x -1 to 1; the
		// player starts inside it at x 0.5.
		var area = Build.Area<FreeAreaDete>("FreeArea", Vector2.zero, new Vector2(2f, 2f));
		var cube = new GameObject("C1");
		// The turn cube sits at x 6 with c1 set to the cube object, which ends at the 90 given in
		// parentFloat_03, as asserted below.
		Build.Area<TurnCube>("TurnCube", new Vector2(6f, 0f), Vector2.one, t => { t.c1 = cube; t.parentFloat_03 = 90f; });
		EngineStandIn.RunFrames(2);

		// At x 3 the player is outside the free area, so the camera may move.
		player.transform.position = new Vector2(3f, 0f);
		EngineStandIn.RunFrames(1);
		Assert.True(area.CameraCanMove);
		// Back at the area's centre, the camera is held again within two frames.
		player.transform.position = Vector2.zero;
		EngineStandIn.RunFrames(2);
		Assert.False(area.CameraCanMove);

		player.transform.position = new Vector2(6f, 0f);
		// 25 frames is 0.5 s, and the turn is under way between 10 and 80 degrees; 30 more frames,
		// 1.1 s in all, finish it at 90 to two decimals.
		EngineStandIn.RunFrames(25);
		Assert.InRange(cube.transform.eulerAngles.z, 10f, 80f);
		EngineStandIn.RunFrames(30);
		Assert.Equal(90f, cube.transform.eulerAngles.z, 2);
		Host.NoExceptions();
	}

	[Fact]
	public void ATouchOnARotationPuzzleItemTurnsItAQuarter()
	{
		SceneCamera();
		var go = Thing("Item", Vector2.zero);
		// Only objects tagged RotationPuzzleItem are turned; the untagged one below stays at 0.
		go.tag = "RotationPuzzleItem";
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<RotationItem>();
		go.SetActive(true);
		var other = new GameObject("Other").AddComponent<RotationItem>();   // untagged, not touched
		EngineStandIn.RunFrames(1);

		// A single Began touch at (640, 360) turns the item once, even though it is held over two
		// frames: 90 degrees, not 180.
		EngineStandIn.Touch(0, new Vector2(640f, 360f), TouchPhase.Began);
		EngineStandIn.RunFrames(2);                       // held: one quarter
		Assert.Equal(90f, go.transform.eulerAngles.z, 3);
		Assert.Equal(0f, other.transform.eulerAngles.z);
		Host.NoExceptions();
	}

	[Fact]
	public void BumpTintsTheBodyChargesItToTheTargetAndIsReadyAgainAfter()
	{
		var body = Thing("Body", Vector2.zero);
		var sr = body.AddComponent<SpriteRenderer>();
		body.AddComponent<Rigidbody2D>().isKinematic = true;
		body.SetActive(true);
		var target = new GameObject("Target").transform;
		target.position = new Vector2(4f, 0f);
		// The bump lives on a child of the body and drives the body's Rigidbody2D, given as
		// mainBody, towards the target at x 4.
		var bump = Thing("Bump", Vector2.zero, body.transform).AddComponent<Bump>();
		bump.target = target;
		bump.Set("mainBody", body.GetComponent<Rigidbody2D>()).Set("preTime", 0.2f).Set("duration", 0.3f).Set("laterTime", 0.2f);
		bump.gameObject.SetActive(true);
		EngineStandIn.RunFrames(1);

		// The first Cast starts the bump, and a second one made while it runs is refused.
		Assert.True(bump.Cast());
		Assert.False(bump.Cast());
		// 11 more frames make 0.22 s, just past the 0.2 s preTime: the body is red and has barely
		// moved.
		EngineStandIn.RunFrames(11);
		Assert.Equal(Color.red, sr.color);
		Assert.True(body.transform.position.x < 0.1f);
		// 16 more frames, 0.54 s in all, pass 0.2 + 0.3 s: the body sits exactly on the target,
		// yet Cast is still refused.
		EngineStandIn.RunFrames(16);
		Assert.Equal(new Vector3(4f, 0f, 0f), body.transform.position);
		Assert.False(bump.Cast());
		// 12 more frames, 0.78 s in all, pass the whole 0.2 + 0.3 + 0.2 = 0.7 s: the tint is back
		// to white and Cast works again.
		EngineStandIn.RunFrames(12);
		Assert.Equal(Color.white, sr.color);
		Assert.True(bump.Cast());
		Host.NoExceptions();
	}

	[Fact]
	public void StarsSparkleAndLavaSmokesAtTheirRandomTimes()
	{
		var star = Thing("Star", Vector2.zero);
		var anim = star.AddComponent<Animator>();
		// Equal minTime and maxTime pin the random wait at 0.5 s, or 25 frames, so the checks
		// below can bracket it.
		star.AddComponent<StarBlink>().Set("minTime", 0.5f).Set("maxTime", 0.5f);
		star.SetActive(true);
		var smoke = Thing("Smoke", Vector2.zero);
		var spine = smoke.AddComponent<SkeletonAnimation>();
		smoke.AddComponent<LavaSmokeAnimUnitSpine>();
		smoke.SetActive(true);

		// At 20 frames, 0.4 s, neither object has started an animation.
		EngineStandIn.RunFrames(20);
		Assert.Null(EngineStandIn.AnimatorState(anim));
		Assert.Null(spine.AnimationName);
		// At 30 frames, 0.6 s, the star has entered starSparkling2.
		EngineStandIn.RunFrames(10);
		Assert.Equal("starSparkling2", EngineStandIn.AnimatorState(anim));
		// Five more seconds give the smoke time to pick one of its animations, 1 or 2.
		EngineStandIn.RunFrames(5 * 50);
		Assert.Contains(spine.AnimationName, new[] { "1", "2" });
		Host.NoExceptions();
	}

	[Fact]
	public void TheSpineAnimationFollowsTheMonstersOrPlayersStateWithTheMoveNameFromTheDropdown()
	{
		// The player is placed at y -8, away from the monster at the origin, and its Skin has an
		// empty run-name list.
		var skin = Host.Inactive("Skin", Build.Player(new Vector2(0f, -8f)).transform);
		var playerSpine = skin.AddComponent<SkeletonAnimation>();
		skin.AddComponent<AnimationPlayControl>().runsName = new System.Collections.Generic.List<string>();
		skin.SetActive(true);
		// The dropdown exists before anything starts; after start-up its options hold the
		// monster's run names, as asserted below.
		var dropdown = new GameObject("Dropdown_ChooseAnimaiton").AddComponent<Dropdown>();
		SkeletonAnimation spine = null;
		var monster = Monster(go =>
		{
			var skin = Build.Child(go, "Skin");
			spine = skin.AddComponent<SkeletonAnimation>();
			skin.AddComponent<AnimationPlayControl>().runsName = new System.Collections.Generic.List<string> { "run", "dash" };
		});
		EngineStandIn.RunFrames(2);
		// At start the monster's Spine plays its first run name, while the player's plays idle.
		Assert.Equal("run", spine.AnimationName);
		Assert.Equal("idle", playerSpine.AnimationName);
		Assert.Equal(new[] { "run", "dash" }, dropdown.options.Select(o => o.text));

		// Option 1 chooses dash: the Idle state still plays idle, and Move then plays the chosen
		// name.
		dropdown.value = 1;
		monster.currentActiveState = Base.ActiveState.Idle;
		EngineStandIn.RunFrames(1);
		Assert.Equal("idle", spine.AnimationName);
		monster.currentActiveState = Base.ActiveState.Move;
		EngineStandIn.RunFrames(1);
		Assert.Equal("dash", spine.AnimationName);
		Host.NoExceptions();
	}

	/// <summary>What the test scenes hold: the joystick (tagged MoveJoystick), a main camera and a plain player body.</summary>
	static (GameObject joystick, Camera camera, GameObject player) TestScene(string scene, Vector2 playerAt)
	{
		// Registering the scene lets the fights' final reload be seen in LoadedScenes.
		EngineStandIn.RegisterScenes(scene);
		var joystick = new GameObject("MoveJoystick");
		joystick.tag = "MoveJoystick";
		var camera = SceneCamera();
		// Size 9 is the baseline that the fights zoom in from and must return to.
		camera.orthographicSize = 9f;
		var player = Thing("Player", playerAt);
		player.tag = "Player";
		player.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
		player.AddComponent<Rigidbody2D>().isKinematic = true;
		// The Test child is where TestFight reparents the crystal, as the fight test asserts.
		Build.Child(player, "Test");
		player.SetActive(true);
		return (joystick, camera, player);
	}

	/// <summary>
	/// Copies made from this prefab are named with (Clone) after the name, as Unity's Instantiate
	/// does, and the tests count them by that name.
	/// </summary>
	static GameObject Prefab(string name, params System.Type[] components)
	{
		var prefab = EngineStandIn.NewPrefab(name);
		foreach (var type in components) prefab.AddComponent(type);
		return prefab;
	}

	/// <summary>
	/// A coloured trigger with a kinematic body, so its overlap with the crystal is reported
	/// without a physics push.
	/// </summary>
	static GameObject ShotAt(Vector2 at, Color color)
	{
		var go = Thing("Bullet", at);
		go.AddComponent<SpriteRenderer>().color = color;
		go.AddComponent<BoxCollider2D>().isTrigger = true;
		go.AddComponent<Rigidbody2D>().isKinematic = true;
		go.SetActive(true);
		return go;
	}

	[Fact]
	public void TestFightTheCrystalJoinsThePlayerStartsTheBossesAndRedHitsEndTheFightWithAReload()
	{
		var (joystick, camera, player) = TestScene("TestFight", new Vector2(-3f, 0f));
		var boss = new GameObject("Boss");
		boss.SetActive(false);
		var fx = new GameObject("Fx").AddComponent<ParticleSystem>();
		fx.gameObject.SetActive(false);
		var tgc = new GameObject("Control").AddComponent<TestGameControl>();
		tgc.particles = new[] { fx };
		tgc.bosses = new[] { boss };
		var crystal = Thing("Crystal", new Vector2(2f, 0f));
		crystal.AddComponent<BoxCollider2D>().isTrigger = true;
		var shine = Build.Child(crystal, "Shine").AddComponent<SpriteRenderer>();
		var fight = crystal.AddComponent<TestFight>();
		fight.tgc = tgc;
		fight.bullet_01 = Prefab("Bullet_01", typeof(SpriteRenderer), typeof(GunBullet));
		fight.boss = new[] { boss };
		crystal.SetActive(true);
		EngineStandIn.RunFrames(1);

		// Stepping onto the crystal at x 2 reparents it under the player's Test child, sets its
		// shine to half alpha and turns on the boss and the particles.
		player.transform.position = new Vector2(2f, 0f);
		EngineStandIn.RunFrames(1);
		Assert.Same(player.transform.Find("Test"), crystal.transform.parent);
		Assert.Equal(0.5f, shine.color.a, 3);
		Assert.True(boss.activeSelf && fx.gameObject.activeSelf && fx.isPlaying);

		// The first red shot raises the shine's alpha from 0.5 to 0.75.
		ShotAt(new Vector2(2f, 0f), Color.red);
		EngineStandIn.RunFrames(1);
		Assert.Equal(0.75f, shine.color.a, 3);
		// The second red shot ends the fight: within 50 frames the joystick is hidden and the
		// camera has zoomed below 8, and within 60 more it comes back with size 9.
		ShotAt(new Vector2(2f, 0f), Color.red);
		EngineStandIn.RunFrames(50);
		Assert.False(joystick.activeSelf);
		Assert.True(camera.orthographicSize < 8f);
		Assert.True(EngineStandIn.RunUntil(() => joystick.activeSelf, 60));
		Assert.Equal(9f, camera.orthographicSize);
		// 20 frames later at least nine bullets from bullet_01 are out, each one following the
		// boss.
		EngineStandIn.RunFrames(20);
		var shots = Object.FindObjectsOfType<GunBullet>();
		Assert.True(shots.Length >= 9 && shots.All(b => b.isFollow && b.target == boss.transform));
		// Within 200 frames TestFight is reloaded, and it is the only load.
		Assert.True(EngineStandIn.RunUntil(() => EngineStandIn.LoadedScenes.Count == 1, 200));
		Assert.Equal("TestFight", EngineStandIn.LoadedScenes[0]);
		Host.NoExceptions();
	}

	[Fact]
	public void TestFight02AndTestGameBeginRideThePathThenEightTapsRemoveTheBossAndReload()
	{
		var (joystick, camera, player) = TestScene("Boss", new Vector2(0f, -6f));
		var director = Thing("Director", Vector2.zero);
		var fight = director.AddComponent<TestFight_02>();
		// path_01 runs along y 0 from (1, 0) to (5, 0); path_02 then climbs along x 5 from (5, 1)
		// to (5, 3).
		fight.path_01 = Enumerable.Range(1, 5).Select(i => { var t = new GameObject("P1").transform; t.position = new Vector2(i, 0f); return t; }).ToArray();
		fight.path_02 = Enumerable.Range(1, 3).Select(i => { var t = new GameObject("P2").transform; t.position = new Vector2(5f, i); return t; }).ToArray();
		fight.boomEffect = Prefab("Boom");
		fight.deathEffect = Prefab("Death");
		fight.boss = new GameObject("Boss");
		fight.boomPosition = new GameObject("BoomAt").transform;
		director.SetActive(true);
		// The Begin area at (0, -3) starts the ride through the fight given in tf_02.
		Build.Area<TestGameBegin>("Begin", new Vector2(0f, -3f), Vector2.one, b => b.tf_02 = fight);
		EngineStandIn.RunFrames(1);

		// Entering it hides the joystick; after 160 frames, 3.2 s, the player rests at (5, 0), the
		// end of path_01, with the camera zoomed to 5 or less.
		player.transform.position = new Vector2(0f, -3f);
		EngineStandIn.RunFrames(1);
		Assert.False(joystick.activeSelf);
		EngineStandIn.RunFrames(160);
		Assert.Equal(new Vector3(5f, 0f, 0f), player.transform.position);
		Assert.True(camera.orthographicSize <= 5f);

		// Each tap is a Began, one frame, an Ended and 30 frames; from the first tap on, the
		// player stays at (5, 3), the end of path_02.
		for (int i = 0; i < 8; i++)
		{
			EngineStandIn.Touch(0, new Vector2(640f, 360f), TouchPhase.Began);
			EngineStandIn.RunFrames(1);
			EngineStandIn.Touch(0, new Vector2(640f, 360f), TouchPhase.Ended);
			EngineStandIn.RunFrames(30);
			Assert.Equal(new Vector3(5f, 3f, 0f), player.transform.position);
		}
		// Eight taps leave eight Boom copies, the boss hidden, one Death copy and the camera back
		// at 9, followed by a reload within 200 frames.
		Assert.Equal(8, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Boom(Clone)"));
		Assert.False(fight.boss.activeSelf);
		Assert.NotNull(GameObject.Find("Death(Clone)"));
		Assert.Equal(9f, camera.orthographicSize);
		Assert.True(EngineStandIn.RunUntil(() => EngineStandIn.LoadedScenes.Count == 1, 200));
		Host.NoExceptions();
	}

	[Fact]
	public void TestFight03ATouchOnABallKicksItsForceLightensItAndTheForceEasesBack()
	{
		// Only the joystick is kept from the scene, and the director hides it at start.
		var (joystick, _, _) = TestScene("Balls", new Vector2(0f, -8f));
		new GameObject("Glass").AddComponent<BoxCollider2D>().isTrigger = true; // hit first, in front of the ball
		var ball = Thing("EnemyBall", Vector2.zero);
		ball.AddComponent<BoxCollider2D>();
		ball.AddComponent<Rigidbody2D>();
		var force = ball.AddComponent<ConstantForce2D>();
		// The ball's force starts at (0, 5), and its colour is 0.5 in each channel.
		force.force = new Vector2(0f, 5f);
		var sr = ball.AddComponent<SpriteRenderer>();
		sr.color = new Color(0.5f, 0.5f, 0.5f);
		ball.SetActive(true);
		var director = Thing("Director", Vector2.zero).AddComponent<TestFight_03>();
		director.m_CF2D = new[] { force };
		director.boomEffect = Prefab("Boom");
		director.gameObject.SetActive(true);
		EngineStandIn.RunFrames(1);
		Assert.False(joystick.activeSelf);

		// A touch on the ball spawns a Boom at once.
		EngineStandIn.Touch(0, new Vector2(640f, 360f), TouchPhase.Began);
		EngineStandIn.RunFrames(1);
		Assert.NotNull(GameObject.Find("Boom(Clone)"));
		EngineStandIn.Touch(0, new Vector2(640f, 360f), TouchPhase.Ended);
		// 10 frames after the release, the red channel has risen from 0.5 into the range 0.555 to
		// 0.63.
		EngineStandIn.RunFrames(10);
		Assert.InRange(sr.color.r, 0.555f, 0.63f);
		// 50 frames later the Boom is gone and the force is back to (0, 5) within 0.01.
		EngineStandIn.RunFrames(50);
		Assert.Null(GameObject.Find("Boom(Clone)"));
		Assert.True(Vector2.Distance(new Vector2(0f, 5f), force.force) < 0.01f);
		Host.NoExceptions();
	}

	[Fact]
	public void TestShootBulletFiresEachPeriodRotationTestSpinsAndAnimationPlayTestPicksTheFacingAnimation()
	{
		TestScene("Pattern", new Vector2(0f, -8f));
		var shooter = Thing("Shooter", Vector2.zero);
		Build.Child(shooter, "Orbit").AddComponent<SpriteRenderer>();
		var shoot = shooter.AddComponent<TestShootBullet>();
		shoot.bullet_01 = Prefab("Bullet_01", typeof(SpriteRenderer));
		shoot.shoutRate = 0.15f;
		var spin = shooter.AddComponent<rotationTest>();
		// A speed of 3 turns the shooter 3 degrees per frame, so 1 + 44 = 45 frames give 135.
		spin.speed = 3f;
		shooter.SetActive(true);
		System.Func<int> shots = () => Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.name == "Bullet_01(Clone)");

		EngineStandIn.RunFrames(1);
		// One bullet is fired on the first frame, and the Orbit child is hidden once the shooter
		// starts.
		Assert.Equal(1, shots());
		Assert.False(shooter.transform.Find("Orbit").gameObject.activeSelf);
		EngineStandIn.RunFrames(44);
		Assert.InRange(shots(), 4, 6);
		Assert.Equal(135f, shooter.transform.eulerAngles.z, 2);
		// After Stop the angle holds at 135 while shooting goes on.
		spin.Stop();
		EngineStandIn.RunFrames(260);
		Assert.Equal(135f, shooter.transform.eulerAngles.z, 2);
		Assert.InRange(shots(), 26, 31);

		SkeletonAnimation spine = null;
		var monster = Monster(go => { var skin = Build.Child(go, "Skin"); spine = skin.AddComponent<SkeletonAnimation>(); skin.AddComponent<AnimationPlayTest>(); });
		// Each facing picks its Spine animation on the next frame: Up plays frontmove, Left plays
		// sidemove and Down plays backmove.
		foreach (var (facing, name) in new[] { (ActiveObject.MoveDirection.Up, "frontmove"), (ActiveObject.MoveDirection.Left, "sidemove"), (ActiveObject.MoveDirection.Down, "backmove") })
		{
			monster.m_Direction = facing;
			EngineStandIn.RunFrames(1);
			Assert.Equal(name, spine.AnimationName);
		}
		Host.NoExceptions();
	}
}

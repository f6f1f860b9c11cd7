/*
 * Builds moving platforms while inactive, each one a floating isle or saw whose child carries the
 * move unit, then runs frames and checks positions against speed per frame. The unit's step for
 * one frame is held in its offset and moves the parent, while the unit's own local position stays
 * at zero. Relive puts a unit back at its start. Private fields are set and read by name through
 * Set and Get.
 */
using UnityEngine;
using Xunit;

/// <summary>Moving pieces: MoveUnit offsets, Spiral with a floating isle, Pedestal paths, Saw.</summary>
public class PlatformTests
{
	public PlatformTests() { Host.Reset(); }

	static void Near(Vector2 expected, Vector3 actual, float eps = 0.05f)
	{
		Assert.True(Vector2.Distance(expected, actual) < eps, "expected " + expected + ", got " + actual);
	}

	/// <summary>A floating isle (trigger box tagged FloatIsle) whose child holds the move unit T.</summary>
	static T Isle<T>(Vector2 position, System.Action<T> setup) where T : MoveUnit
	{
		// The isle is built inactive, so the unit's setup is already in place when FloatIsle and
		// the unit wake together at SetActive(true).
		var go = Host.Inactive("Isle");
		go.tag = "FloatIsle";
		go.transform.position = position;
		var box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(3f, 3f);
		box.isTrigger = true;
		go.AddComponent<FloatIsle>();
		var unit = Build.Child(go, "Move").AddComponent<T>();
		setup(unit);
		go.SetActive(true);
		return unit;
	}

	/// <summary>A path object with waypoint children, each with a PathSite (stay, speed).</summary>
	static Transform Path(string name, params (float x, float y, float stay)[] points)
	{
		var path = new GameObject(name).transform;
		foreach (var p in points)
		{
			var site = Build.Child(path.gameObject, "P").AddComponent<PathSite>();
			site.transform.position = new Vector2(p.x, p.y);
			site.stayTime = p.stay;
		}
		return path;
	}

	[Fact]
	public void SpiralOrbitsItsCentreCarryingTheRiderOfItsFloatingIsleAndReliveRestartsTheOrbit()
	{
		Build.Manager();
		var center = new GameObject("Center").transform;
		var spiral = Isle<Spiral>(new Vector2(2f, 0f), s => s.Set("center", center).Set("radius", 2f).Set("maxRadius", 2.5f)
			.Set("deltaAngle", 90f).Set("deltaRadius", 10f));
		var player = Build.Player(new Vector2(2f, 0f));
		player.GetComponentInChildren<AreaDetectUnit>().Set("centerTags", new[] { "FloatIsle" });
		var isle = spiral.transform.parent;

		// 90 degrees a second at 50 frames a second is 1.8 degrees a frame, so 50 frames make a
		// quarter turn from the +x axis to the +y axis.
		EngineStandIn.RunFrames(50);
		Near(new Vector2(0f, 2.6f), isle.position);
		Assert.True(player.isOnFloatIsle);
		// The offset is one frame's step: an arc of 1.8 degrees, in radians, at the 2.6 radius the
		// isle has reached.
		Assert.Equal(2.6f * 1.8f * Mathf.Deg2Rad, spiral.offset.magnitude, 3);
		spiral.Stop();
		EngineStandIn.RunFrames(2);
		Near(isle.position, player.transform.position);

		spiral.Relive();
		EngineStandIn.RunFrames(1);
		// Relive starts the orbit again on the +x side, and that jump does not carry the rider,
		// who stays at (0, 2.6).
		Near(new Vector2(2.2f, 0.07f), isle.position);
		Near(new Vector2(0f, 2.6f), player.transform.position);
		Host.NoExceptions();
	}

	[Fact]
	public void PedestalFollowsItsPathStayingAtWaypointsFiresItsEndEventAndReliveStartsItOver()
	{
		Build.Manager();
		var path = Path("Path", (0f, 0f, 0f), (4f, 0f, 0.5f), (4f, 4f, 0f));
		int completed = 0;
		var pedestal = Isle<Pedestal>(Vector2.zero, p =>
		{
			p.isMoveAuto = true;
			p.path = path;
			p.Set("MoveSpeed", 4f);
			p.Get<UnityEngine.Events.UnityEvent>("moveCompleteEvt").AddListener(() => completed++);
		});
		var isle = pedestal.transform.parent;

		EngineStandIn.RunFrames(45);
		Near(Vector2.zero, isle.position, 1e-4f);
		Assert.True(EngineStandIn.RunUntil(() => isle.position.x > 1f, 60));
		// Speed 4 at 50 frames a second is 0.08 units a frame, which is the step held in offset.
		Near(new Vector2(0.08f, 0f), pedestal.offset, 1e-3f);
		Assert.True(EngineStandIn.RunUntil(() => isle.position.x >= 4f, 60));
		// The 0.5-second stay at (4, 0) lasts 25 frames, so 20 frames after arriving the isle has
		// not yet moved on.
		EngineStandIn.RunFrames(20);
		Near(new Vector2(4f, 0f), isle.position, 1e-4f);
		Assert.True(EngineStandIn.RunUntil(() => completed == 1, 80));
		Near(new Vector2(4f, 4f), isle.position, 1e-4f);

		// Relive puts the isle back on the first waypoint at once, without running a frame.
		pedestal.Relive();
		Near(Vector2.zero, isle.position, 1e-4f);
		Assert.True(EngineStandIn.RunUntil(() => isle.position.x > 1f, 60));
		Assert.Equal(0f, isle.position.y);
		var blockers = pedestal.Get<System.Collections.Generic.List<GameObject>>("blockList");
		// Listing the isle in blockList stops the pedestal from the next frame on; clearing the
		// list lets it move again.
		blockers.Add(isle.gameObject);
		EngineStandIn.RunFrames(1);
		var held = isle.position;
		EngineStandIn.RunFrames(10);
		Near(held, isle.position, 1e-4f);
		blockers.Clear();
		// With looping and inverse moves on, the pedestal turns back along the path; turning the
		// loop off then lets it finish at the first waypoint, which fires the end event a second
		// time.
		pedestal.isLoop = pedestal.isInverseMoveEnabled = true;
		Assert.True(EngineStandIn.RunUntil(() => pedestal.Get<bool>("isOnInversePath"), 200));
		pedestal.SetLoop(false);
		Assert.True(EngineStandIn.RunUntil(() => completed == 2, 300));
		Near(Vector2.zero, isle.position, 1e-4f);
		pedestal.StartMove();
		EngineStandIn.RunFrames(5);
		Host.NoExceptions();
	}

	[Fact]
	public void PedestalChangingPathTakesTheShorterWayRoundToTheNewPathAtItsSpeed()
	{
		Build.Manager();
		var loop = Path("Loop", (0f, 0f, 0f), (8f, 0f, 0f), (8f, 4f, 0f), (0f, 4f, 0f));
		var next = Path("Next", (0f, 8f, 0f), (4f, 8f, 0f));
		var pedestal = Isle<Pedestal>(Vector2.zero, p => { p.isMoveAuto = true; p.isLoop = true; p.path = loop; p.Set("MoveSpeed", 4f); });
		var isle = pedestal.transform.parent;
		Assert.True(EngineStandIn.RunUntil(() => isle.position.x >= 2f, 200));

		pedestal.ChangePath(next);
		// (8, 4) is listed only to prove it is never reached: from x 2 on the first leg, the way
		// back through (0, 0) and (0, 4) to the new path is 10 units, against 22 going on around.
		var corners = new[] { new Vector2(0f, 0f), new Vector2(8f, 4f), new Vector2(0f, 4f), new Vector2(0f, 8f), new Vector2(4f, 8f) };
		var visited = new System.Collections.Generic.List<(Vector2 at, int frame)>();
		for (int i = 0; i < 300 && visited.Count < 4; i++)
		{
			EngineStandIn.RunFrames(1);
			foreach (var corner in corners)
			{
				if (Vector2.Distance(corner, isle.position) < 1e-3f && !visited.Exists(v => v.at == corner)) visited.Add((corner, EngineStandIn.Frame));
			}
		}
		Assert.Equal(new[] { corners[0], corners[2], corners[3], corners[4] }, visited.ConvertAll(v => v.at));
		// 4 units at speed 4 take a second (50 frames), give or take the zero-length legs at the joins.
		Assert.InRange(visited[1].frame - visited[0].frame, 49, 53);
		// The move went to the isle, so the pedestal's own local position is still zero.
		Near(Vector2.zero, pedestal.transform.localPosition, 1e-4f);
		Host.NoExceptions();
	}

	[Fact]
	public void SawSpinsRidesItsPathAndHurtsOnlyTaggedTargetsOnEntry()
	{
		Build.Manager();
		var player = Build.Player(new Vector2(0f, 3f));
		Build.CameraRig();
		var crate = Build.Area<Mechanism>("Crate", new Vector2(0f, 1.5f), Vector2.one);
		crate.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
		crate.Set("hp", 3f).Set("fullHp", 3f);
		Build.Child(crate.gameObject, "Injure").AddComponent<InjureModule>();
		var hum = EngineStandIn.NewAudioClip("saw");
		var path = Path("SawPath", (0f, 0f, 0f), (0f, 3f, 0f));

		var go = Host.Inactive("Saw");
		var box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		var saw = go.AddComponent<Saw>();
		saw.speedRotation = 5f;
		saw.saw = Build.Child(go, "Blade");
		saw.sawShadow = Build.Child(go, "Shadow");
		saw.targetTags = new[] { "Player" };
		saw.attackPoint = 1;
		saw.soundNormal = hum;
		var pedestal = Build.Child(go, "Move").AddComponent<Pedestal>();
		pedestal.isMoveAuto = true;
		pedestal.path = path;
		pedestal.Set("MoveSpeed", 3f);
		go.SetActive(true);

		EngineStandIn.RunFrames(10);
		// Speed 5 turns the blade 5 degrees a frame clockwise, so 10 frames give -50, which reads
		// back as 310 in eulerAngles; the shadow turns with the blade.
		Assert.Equal(-50f, saw.saw.transform.eulerAngles.z - 360f, 3);
		Assert.Equal(saw.saw.transform.eulerAngles.z, saw.sawShadow.transform.eulerAngles.z, 3);
		// The test adds no AudioSource itself; the saw supplies one and plays the hum on a loop.
		var src = go.GetComponent<AudioSource>();
		Assert.True(src.clip == hum && src.loop && src.isPlaying);

		Assert.True(EngineStandIn.RunUntil(() => go.transform.position.y >= 3f, 150));
		EngineStandIn.RunFrames(5);
		// The saw rises through the crate at y 1.5 and reaches the player at y 3, but only the
		// Player-tagged target loses a point, 3 down to 2, while the crate keeps its 3.
		Assert.Equal(2f, player.Hp);
		Assert.Equal(3f, crate.Hp);
		Assert.Equal(0.3f, go.transform.position.z, 3);
		Host.NoExceptions();
	}
}

/*
 * Drives the level's ground and area mechanics frame by frame. Each test builds a level with
 * Mech.Level, adds the areas under test, and moves things with Mech.Put or held keys. It then
 * asserts on animator flags, collider states, land counts and the player's active state. The
 * constructor's Host.Reset gives every test a clean engine, fresh static input and pool state, and
 * a new save folder. Each test ends with Host.NoExceptions, which fails if the game's code logged
 * any exception.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GroundTests
{
	public GroundTests()
	{
		// xunit builds a new instance for every test, so this runs before each one. Without it,
		// pooled prefabs, input mode and saved prefs would carry over between tests.
		Host.Reset();
	}

	/// <summary>
	/// Built inactive, so the animator and its state behaviours are in place before Awake runs. The
	/// Bridge tag matches the border tags Mech.Level gives the player, and the collider is enabled
	/// only when up is true, so a brick built with false starts sunk and holds nothing.
	/// </summary>
	static BridgeBrick Brick(Vector2 at, bool up)
	{
		var go = Host.Inactive("BridgeBrick");
		go.tag = "Bridge";
		go.transform.position = at;
		go.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
		var brick = go.AddComponent<BridgeBrick>();
		brick.anim = go.AddComponent<Animator>();
		// The test later reads the animator state by these names, so they must match the strings
		// passed here.
		EngineStandIn.AttachStateBehaviour(brick.anim, "vanish", new BridgeBrickAnimVanish());
		EngineStandIn.AttachStateBehaviour(brick.anim, "visible", new BridgeBrickAnimVisible());
		EngineStandIn.AttachStateBehaviour(brick.anim, "hidden", new BridgeBrickAnimHidden());
		go.GetComponent<BoxCollider2D>().enabled = up;
		go.SetActive(true);
		return brick;
	}

	[Fact]
	public void AreaDetectorEntersBorderAreasOnTouchAndCentreAreasOnlyWithItsCentreAndLeavesBoth()
	{
		// The player waits at y 5, far from the switches, so only the box can press them.
		Mech.Level(new Vector2(0f, 5f));
		// The second argument is hp, not size: the box's collider is 1 by 1. The tags are set in
		// setup, before the box is activated.
		var box = Mech.Box(Vector2.zero, 2f, b => b.transform.Find("AreaDetect").GetComponent<AreaDetectUnit>()
			.Set("centerTags", new[] { "Centre" }).Set("borderTags", new[] { "Border" }));
		// The switches are 1 by 1, so the one at x 3 spans 2.5 to 3.5. Sustained switches stay on
		// only while something is inside, which is why leaving turns byBorder off.
		var byCentre = Mech.Switch(new Vector2(3f, 0f), Trigger.TriggerType.Sustained);
		var byBorder = Mech.Switch(new Vector2(-3f, 0f), Trigger.TriggerType.Sustained);
		byCentre.tag = "Centre";
		byBorder.tag = "Border";
		// The two frames let the new objects start up before the first move.
		EngineStandIn.RunFrames(2);
		// At x 2.2 the box's right edge is at 2.7, inside the switch, but its centre is not; at
		// 2.6 the centre is inside too.
		Mech.Put(box, new Vector2(2.2f, 0f));                 // edge on the centre area, centre not
		Assert.Equal(0, byCentre.InsideCount);
		Mech.Put(box, new Vector2(2.6f, 0f));
		Assert.Equal(1, byCentre.InsideCount);
		Assert.True(byCentre.IsTriggerOn);
		Mech.Put(box, Vector2.zero);
		Assert.Equal(0, byCentre.InsideCount);

		Mech.Put(box, new Vector2(-2.2f, 0f));                // edge on the border area: that is enough
		Assert.Equal(1, byBorder.InsideCount);
		Mech.Put(box, Vector2.zero);
		Assert.Equal(0, byBorder.InsideCount);
		Assert.False(byBorder.IsTriggerOn);
		Host.NoExceptions();
	}

	[Fact]
	public void RidersOfBridgeBricksOverAChasmAreHeldAndFallWhenTheBricksVanish()
	{
		var player = Mech.Level(new Vector2(-3f, 0f));
		var box = Mech.Box(new Vector2(3f, 2.5f));
		Mech.Area<Chasm>("Chasm", new Vector2(3f, 1.25f), new Vector2(4f, 6f));
		BridgeBrick under = Brick(new Vector2(3f, 0f), false), underBox = Brick(new Vector2(3f, 2.5f), true);
		// This shows underBox without the rise animation, so toEmerge stays false and the box
		// placed over the chasm is held from the start.
		new BridgeBrickView(underBox).EmergeAnim("immedient");  // shown at once, not risen again
		Assert.False(underBox.anim.GetBool("toEmerge"));
		// under was built down. Emerge sets toEmerge at once, but the collider comes on only after
		// the rise, between 5 and 15 frames later.
		under.Emerge();
		EngineStandIn.RunFrames(5);
		Assert.True(under.anim.GetBool("toEmerge"));
		Assert.False(under.GetComponent<Collider2D>().enabled);
		EngineStandIn.RunFrames(10);
		Assert.True(under.GetComponent<Collider2D>().enabled);
		// Standing on the raised brick inside the chasm area, the player and the box each count
		// one land, so the chasm leaves them alive.
		Mech.Put(player, new Vector2(3f, 0f));
		EngineStandIn.RunFrames(5);
		Assert.Equal(1, player.m_StateEffect.land);
		Assert.Equal(1, box.m_StateEffect.Land);
		Assert.Equal(Base.ActiveState.Idle, player.currentActiveState);
		Assert.False(box.anim.GetBool("isDeath"));

		under.Emerge();                                       // raised again and sunk within 0.2 s: they stay sunk
		underBox.Emerge();
		// VanishImmediently sends under straight to hidden, while Vanish plays underBox's vanish
		// state. Both colliders turn off, and the riders, with no land left, fall and die.
		under.VanishImmediently();
		underBox.Vanish();
		EngineStandIn.RunFrames(12);
		Assert.False(under.GetComponent<Collider2D>().enabled || underBox.GetComponent<Collider2D>().enabled);
		Assert.True(under.anim.GetBool("toHidden"));
		Assert.Equal("vanish", EngineStandIn.AnimatorState(underBox.anim));
		Assert.Equal(Base.ActiveState.Death, player.currentActiveState);
		Assert.True(player.anim.GetBool("toFall"));
		Assert.True(box.anim.GetBool("isDeath"));
		Assert.True(box.anim.GetBool("toFall"));
		Host.NoExceptions();
	}

	[Fact]
	public void IceLetsThePlayerSlideWhileOnItMirrorsHimAndFadesAwayAndBack()
	{
		var player = Mech.Level(Vector2.zero);
		// Friction -45 and speed 2 go to the player while it touches the ice, and
		// invertReflectOffset feeds the mirror's clip plane.
		var ice = Mech.Area<Ice>("Ice", new Vector2(4f, -1f), new Vector2(4f, 4f), "friction", -45f, "speed", 2f, "invertReflectOffset", 0.5f);
		var sprite = Build.Child(ice.gameObject, "Sprite").AddComponent<SpriteRenderer>();
		var mirror = ice.gameObject.AddComponent<Mirror>();
		EngineStandIn.RunFrames(2);
		// The offset tracks the player's height: 1.5 with the player at the origin, then 4.5 once
		// it stands at y 3 (1.5 + 3).
		Assert.Equal(1.5f, mirror.m_ClipPlaneOffset, 3);

		Mech.Hold(KeyCode.RightArrow, 40);
		Assert.Equal(-45f, player.externFriction);
		Assert.Equal(7f, player.velocity.x, 3);               // top speed 5 plus the ice's 2
		EngineStandIn.RunFrames(15);
		Assert.True(player.velocity.magnitude > 1f);          // on plain ground it would have stopped by now
		// The slide must still come to rest within 100 frames.
		Assert.True(EngineStandIn.RunUntil(() => player.velocity == Vector2.zero, 100));
		Mech.Put(player, new Vector2(0f, 3f));
		Assert.Equal(0f, player.externFriction);
		Assert.Equal(0f, player.externAdditionSpeed);
		Assert.Equal(4.5f, mirror.m_ClipPlaneOffset, 3);

		Mech.Put(player, new Vector2(4f, -1f));
		Assert.Equal(-45f, player.externFriction);
		// The sprite fades out: about halfway after 25 frames the collider still holds, and only
		// at alpha 0 does it turn off, so the player's friction drops to 0.
		ice.Vanish();
		EngineStandIn.RunFrames(25);
		Assert.InRange(sprite.color.a, 0.3f, 0.7f);
		Assert.True(ice.GetComponent<Collider2D>().enabled);
		EngineStandIn.RunFrames(30);
		Assert.Equal(0f, sprite.color.a);
		Assert.False(ice.GetComponent<Collider2D>().enabled);
		Assert.Equal(0f, player.externFriction);              // nothing to slide on any more

		// The player has not moved, so once the ice is back its friction returns without a new
		// entry.
		ice.Emerge();
		EngineStandIn.RunFrames(55);
		Assert.Equal(1f, sprite.color.a);
		Assert.True(ice.GetComponent<Collider2D>().enabled);
		Assert.Equal(-45f, player.externFriction);
		Host.NoExceptions();
	}

	[Fact]
	public void OnARightupLadderRightClimbsLeftGoesDownAndLettingGoStopsThePush()
	{
		var player = Mech.Level(Vector2.zero);
		// The 20 by 20 area covers the whole walk, so the player never leaves the ladder.
		Mech.Area<Ladder>("Ladder", Vector2.zero, new Vector2(20f, 20f), "direction", 1, "offset", Vector2.one);   // Rightup
		EngineStandIn.RunFrames(2);
		Vector2 from = Vector2.zero;
		foreach (var key in new[] { KeyCode.RightArrow, KeyCode.LeftArrow })
		{
			Mech.Hold(key, 20);
			// After the key is released the player must reach Idle, and 10 more frames must not
			// move it, so nothing pushes once the key is up.
			Assert.True(EngineStandIn.RunUntil(() => player.currentActiveState == Base.ActiveState.Idle, 20));
			Vector2 at = player.transform.position;
			EngineStandIn.RunFrames(10);
			Assert.Equal(at, (Vector2)player.transform.position);
			Assert.True(key == KeyCode.RightArrow ? at.y - from.y > 1f : at.y - from.y < -1f, $"{at} from {from}");
			// Equal changes in x and y mean the motion follows a 45-degree slope: right climbs and
			// left goes down.
			Assert.Equal(at.x - from.x, at.y - from.y, 2);     // along the slope
			from = at;
		}
		Host.NoExceptions();
	}

	[Fact]
	public void FloatingIsleCarriesItsRidersOverTheChasmAndWhatLeavesItThereFalls()
	{
		// Both riders start inside the 3 by 3 isle trigger, and the 14 by 8 chasm spans x -3 to
		// 11, so the isle holds them over the chasm from the first frame.
		var player = Mech.Level(new Vector2(0.8f, 0f));
		var box = Mech.Box(new Vector2(-0.6f, 0f));
		box.transform.rotation = Quaternion.Euler(0f, 180f, 0f);   // facing left
		Mech.Area<Chasm>("Chasm", new Vector2(4f, 0f), new Vector2(14f, 8f));
		var path = new GameObject("Path");
		Build.Child(path, "Start");
		// The mover is set to run along this path from its origin to x 6.
		Build.Child(path, "End").transform.position = new Vector3(6f, 0f, 0f);
		var isle = Host.Inactive("FloatIsle");
		isle.tag = "FloatIsle";
		var area = isle.AddComponent<BoxCollider2D>();
		area.size = new Vector2(3f, 3f);
		area.isTrigger = true;
		isle.AddComponent<FloatIsle>();
		var mover = Build.Child(isle, "Mover").AddComponent<Pedestal>();
		mover.path = path.transform;
		mover.isMoveAuto = true;
		mover.Set("MoveSpeed", 2f);
		isle.SetActive(true);
		EngineStandIn.RunFrames(10);
		Assert.Equal(1, box.m_StateEffect.Land);
		Assert.True(player.isOnFloatIsle);

		Assert.True(EngineStandIn.RunUntil(() => isle.transform.position.x >= 6f, 300));
		EngineStandIn.RunFrames(5);
		// The riders keep their offsets: the box goes from -0.6 to 5.4 and the player from 0.8 to
		// 6.8.
		Assert.Equal(5.4f, box.transform.position.x, 1);
		Assert.Equal(6.8f, player.transform.position.x, 1);
		Assert.False(box.anim.GetBool("isDeath"));
		Assert.Equal(Base.ActiveState.Idle, player.currentActiveState);

		Mech.Put(box, new Vector2(6f, 3f));                    // pushed off the isle, over the chasm
		Assert.True(box.anim.GetBool("isDeath"));
		Assert.True(box.anim.GetBool("toFall"));
		Host.NoExceptions();
	}

	[Fact]
	public void BrokenGroundOverAChasmBreaksUnderARiderDropsItWhatWalksOffFallsAndItIsWholeAgainWhenThePlayerRelives()
	{
		var player = Mech.Level(new Vector2(0f, 4f));
		Build.Area<ReliveSite>("ReliveSite", new Vector2(0f, 4f), Vector2.one);
		var box = Mech.Box(new Vector2(6f, 0f));
		Mech.Area<Chasm>("Chasm", new Vector2(3f, 0f), new Vector2(3f, 6f));
		var ground = Mech.Area<BrokenGround>("Ground", new Vector2(3f, 0f), new Vector2(3f, 3f), "targetTag", new[] { "Item", "Player" },
			"dropTime", 0.5f, "landTime", 1f);
		ground.anim = ground.gameObject.AddComponent<Animator>();
		// resetLevels holds the ground, so a relive at this site restores it.
		GameObject.Find("ReliveSite").GetComponent<ReliveSite>().Set("resetLevels", new[] { ground.transform });
		EngineStandIn.RunFrames(2);
		Mech.Put(box, new Vector2(3f, 0f));
		Assert.Equal(1, box.m_StateEffect.Land);
		// A box landing starts the break while the collider still holds.
		Assert.Equal("break", EngineStandIn.AnimatorState(ground.anim));
		Assert.True(ground.GetComponent<Collider2D>().enabled);
		Mech.Put(player, new Vector2(3.6f, 0f));
		Assert.Equal(1, player.m_StateEffect.land);
		// The ground spans y -1.5 to 1.5, but the chasm spans y -3 to 3, so y 2.2 is chasm with no
		// land under it.
		Mech.Put(player, new Vector2(3.6f, 2.2f));               // off its far side, over the chasm
		Assert.Equal(Base.ActiveState.Death, player.currentActiveState);

		// Once the ground drops, its collider is off, and the box loses its land and falls.
		EngineStandIn.RunFrames(30);
		Assert.False(ground.GetComponent<Collider2D>().enabled);
		Assert.Equal(0, box.m_StateEffect.Land);
		Assert.True(box.anim.GetBool("isDeath"));
		Assert.True(box.anim.GetBool("toFall"));
		EngineStandIn.RunFrames(5);
		Assert.Equal(0, box.m_StateEffect.Land);

		// The relive starts the ground's recover state and turns its collider back on.
		Assert.True(EngineStandIn.RunUntil(() => player.currentActiveState == Base.ActiveState.Idle, 200));
		Assert.Equal("recover", EngineStandIn.AnimatorState(ground.anim, 1));
		Assert.True(ground.GetComponent<Collider2D>().enabled);
		Mech.Put(player, new Vector2(3f, 0f));
		Assert.Equal(1, player.m_StateEffect.land);             // it holds what stands on it again
		Host.NoExceptions();
	}

	[Fact]
	public void GrassRustlesAsThePlayerGoesInMovesAndComesOutAndPuffsLeavesOncePerInterval()
	{
		var player = Mech.Level(Vector2.zero);
		var detector = player.GetComponentInChildren<AreaDetectUnit>();
		// Grass is added to the border tags Mech.Level set, so the detector reacts as soon as the
		// player's edge touches the grass.
		detector.Set("borderTags", new List<string>(detector.Get<string[]>("borderTags")) { "Grass" }.ToArray());
		// The inOut clip plays on going in and out, and shake plays while moving inside.
		// spawnInterval 1 spaces the leaf puffs.
		var grass = Build.Area<GrassAudioUnit>("Grass", new Vector2(3f, 0f), new Vector2(3f, 3f), g => Mech.SetAll(g,
			"clipInOut", EngineStandIn.NewAudioClip("inOut", 0.2f), "clipShake", EngineStandIn.NewAudioClip("shake", 0.3f),
			"targetTags", new[] { "Player" }).gameObject.AddComponent<GrassParticle>().Set("spawnInterval", 1f), "Grass");
		var source = grass.GetComponent<AudioSource>();
		var leaves = grass.GetComponent<GrassParticle>();
		EngineStandIn.RunFrames(2);
		EngineStandIn.PressKey(KeyCode.RightArrow);
		Assert.True(EngineStandIn.RunUntil(() => source.isPlaying, 30));
		Assert.Equal("inOut", source.clip.name);
		EngineStandIn.RunFrames(2);
		// Leaves puffed on entry, so isEmitable stays false until the interval has passed.
		Assert.False(leaves.Get<bool>("isEmitable"));
		Assert.True(EngineStandIn.RunUntil(() => source.clip.name == "shake", 20));
		Assert.True(source.isPlaying);
		// Hearing inOut again means the player has walked out of the far side of the 3-wide grass
		// centred at x 3, past its edge at 4.5.
		Assert.True(EngineStandIn.RunUntil(() => source.clip.name == "inOut", 40));
		EngineStandIn.ReleaseKey(KeyCode.RightArrow);
		Assert.True(player.transform.position.x > 4.5f);
		Assert.True(EngineStandIn.RunUntil(() => leaves.Get<bool>("isEmitable"), 60));
		Host.NoExceptions();
	}
}

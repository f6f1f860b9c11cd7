/*
 * Drives floor switches (Trigger) and the TriggerToggle listening to them, checking the bridge
 * bricks the toggle raises and lowers. Each toggle gets one Target built by reflection: a
 * persistent Emerge or Vanish call on a brick plus a duplicate brick. Mech helpers put the player
 * or a box on a switch; the switch's tag filter, its type (Sustained, Duration, Instant) and the
 * toggle's type decide whether targets start up, stay up or are taken back. Also covered are JIT
 * snapshots keeping toggles apart, a bullet pressing a switch, and reliving resetting both.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class SwitchTests
{
	/// <summary>
	/// Lets GetNestedType find Target whether it is public or not.
	/// </summary>
	const System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;

	public SwitchTests()
	{
		Host.Reset();
	}

	/// <summary>A bridge brick of the level, sunk (collider off) until something raises it.</summary>
	static BridgeBrick Brick(Vector2 at)
	{
		var go = Host.Inactive("BridgeBrick");
		go.tag = "Bridge";
		go.transform.position = at;
		// The collider starts off, as for a sunk brick; the tests read it as on after Emerge and
		// off after Vanish.
		go.AddComponent<BoxCollider2D>().enabled = false;
		var brick = go.AddComponent<BridgeBrick>();
		brick.anim = go.AddComponent<Animator>();
		go.SetActive(true);
		return brick;
	}

	/// <summary>A toggle over the switches: on StartUp the first brick emerges (a persistent call) and the second as its
	/// duplicate (by SendMessage); on Retrieve both vanish.</summary>
	static TriggerToggle Toggle(ToggleType type, Trigger[] triggers, BridgeBrick brick, BridgeBrick duplicate)
	{
		var go = Host.Inactive("TriggerToggle");
		var toggle = go.AddComponent<TriggerToggle>().Set("type", type).Set("triggers", triggers);
		// StartUp runs Emerge on both bricks, Retrieve runs Vanish on both.
		toggle.Set("targetGroupStartUp", Targets(brick, "Emerge", duplicate)).Set("targetGroupRetrieve", Targets(brick, "Vanish", duplicate));
		go.SetActive(true);
		return toggle;
	}

	static Array Targets(BridgeBrick brick, string method, BridgeBrick duplicate)
	{
		// GetField without flags finds only public fields, so Target needs public fields named
		// targetMethod and duplicaters or SetValue is called on null.
		var type = typeof(TriggerToggle).GetNestedType("Target", Any);
		object target = Activator.CreateInstance(type);
		var evt = new UnityEvent();
		EngineStandIn.AddPersistentListener(evt, brick, method);
		type.GetField("targetMethod").SetValue(target, evt);
		type.GetField("duplicaters").SetValue(target, new[] { duplicate.gameObject });
		// The group is an array of the nested Target type, one element long, so it matches the
		// toggle's field type.
		var array = Array.CreateInstance(type, 1);
		array.SetValue(target, 0);
		return array;
	}

	[Fact]
	public void SustainedSwitchHoldsItsTogglesTargetsUpOnlyWhileATaggedObjectStandsOnIt()
	{
		var player = Mech.Level(new Vector2(1f, 0f));
		var box = Mech.Box(new Vector2(3f, 3f));
		var plate = Mech.Switch(new Vector2(3f, 0f), Trigger.TriggerType.Sustained, 0f, "Player");
		BridgeBrick a = Brick(new Vector2(0f, 5f)), b = Brick(new Vector2(1f, 5f));
		Toggle(ToggleType.Sustained, new[] { plate }, a, b);
		EngineStandIn.RunFrames(2);
		// The box's tag is not in the switch's list, so the switch stays off and InsideCount stays
		// 0: the box is not even counted.
		Mech.Put(box, new Vector2(3f, 0f));                   // not a tag the switch answers to
		Assert.False(plate.IsTriggerOn);
		Assert.Equal(0, plate.InsideCount);
		Mech.Put(box, new Vector2(3f, 3f));

		// From x = 1 the player speeds right for 25 frames, and the 20 frames after let the slide
		// finish on the plate at x = 3.
		Mech.Hold(KeyCode.RightArrow, 25);                    // the player walks onto the plate
		EngineStandIn.RunFrames(20);
		Assert.True(plate.IsTriggerOn);
		Assert.True(plate.anim.GetBool("toOn"));
		Assert.True(a.anim.GetBool("toEmerge"));
		Assert.True(b.anim.GetBool("toEmerge"));
		Assert.True(a.GetComponent<Collider2D>().enabled && b.GetComponent<Collider2D>().enabled);

		// Thirty more frames of walking carry the player past the plate, so both bricks sink:
		// colliders off, animators in "vanish".
		Mech.Hold(KeyCode.RightArrow, 30);                    // and off it again
		EngineStandIn.RunFrames(20);
		Assert.False(plate.IsTriggerOn);
		Assert.True(plate.anim.GetBool("toOff"));
		Assert.False(a.GetComponent<Collider2D>().enabled || b.GetComponent<Collider2D>().enabled);
		Assert.Equal("vanish", EngineStandIn.AnimatorState(a.anim));
		Assert.Equal("vanish", EngineStandIn.AnimatorState(b.anim));
		Host.NoExceptions();
	}

	[Fact]
	public void TimedSwitchTurnsOffWhenItsTimeIsUpAndPopsBackUpOnceLeft()
	{
		var player = Mech.Level(new Vector2(0f, 3f));
		var plate = Mech.Switch(new Vector2(3f, 0f), Trigger.TriggerType.Duration, 1f, "Player");
		EngineStandIn.RunFrames(2);
		Mech.Put(player, new Vector2(3f, 0f));
		Assert.True(plate.IsTriggerOn);
		// Fifty frames are the switch's 1 s duration.
		EngineStandIn.RunFrames(50);                          // still pressed when the time is up: only the logic goes off
		Assert.False(plate.IsTriggerOn);
		Assert.False(plate.anim.GetBool("toOff"));
		Mech.Put(player, new Vector2(0f, 3f));
		// The off animation waits until the player steps away.
		Assert.True(plate.anim.GetBool("toOff"));

		plate.anim.ResetTrigger("toOff");
		// Stepping on then straight off keeps the switch on until its time runs out, within 60
		// frames (1.2 s).
		Mech.Put(player, new Vector2(3f, 0f));                // stepped on and off: stays on for its time
		Mech.Put(player, new Vector2(0f, 3f));
		Assert.True(plate.IsTriggerOn);
		Assert.True(EngineStandIn.RunUntil(() => !plate.IsTriggerOn, 60));
		Assert.True(plate.anim.GetBool("toOff"));
		Host.NoExceptions();
	}

	[Fact]
	public void SequenceToggleStartsItsTargetsOnlyForSwitchesPressedInOrderAndResetsAWrongOrder()
	{
		var player = Mech.Level(new Vector2(0f, 3f));
		Trigger first = Mech.Switch(new Vector2(3f, 0f), Trigger.TriggerType.Instant, 0f, "Player");
		Trigger second = Mech.Switch(new Vector2(-3f, 0f), Trigger.TriggerType.Instant, 0f, "Player");
		BridgeBrick a = Brick(new Vector2(0f, 5f)), b = Brick(new Vector2(1f, 5f));
		Toggle(ToggleType.Sequence, new[] { first, second }, a, b);
		EngineStandIn.RunFrames(2);
		// The second switch pressed first: both switches turn on, yet the bricks do not emerge.
		Mech.Put(player, new Vector2(-3f, 0f));
		Mech.Put(player, new Vector2(3f, 0f));
		Assert.True(first.IsTriggerOn && second.IsTriggerOn);
		Assert.False(a.anim.GetBool("toEmerge"));
		Mech.Put(player, new Vector2(0f, 3f));                // wrong order: both pop up once left
		Assert.False(first.IsTriggerOn || second.IsTriggerOn);

		// First then second is the listed order, so both bricks emerge.
		Mech.Put(player, new Vector2(3f, 0f));
		Mech.Put(player, new Vector2(-3f, 0f));
		Assert.True(a.anim.GetBool("toEmerge"));
		Assert.True(b.anim.GetBool("toEmerge"));
		Host.NoExceptions();
	}

	[Fact]
	public void SustainedSequenceToggleTakesItsTargetsBackWhenASwitchIsLetGo()
	{
		var player = Mech.Level(new Vector2(0f, 3f));
		var box = Mech.Box(new Vector2(0f, -3f));
		Trigger first = Mech.Switch(new Vector2(3f, 0f), Trigger.TriggerType.Sustained);
		Trigger second = Mech.Switch(new Vector2(-3f, 0f), Trigger.TriggerType.Sustained);
		BridgeBrick a = Brick(new Vector2(0f, 5f)), b = Brick(new Vector2(1f, 5f));
		Toggle(ToggleType.SustainedSequence, new[] { first, second }, a, b);
		EngineStandIn.RunFrames(2);
		Mech.Put(box, new Vector2(3f, 0f));                   // held in order: the box on the first, the player on the second
		Mech.Put(player, new Vector2(-3f, 0f));
		Assert.True(a.anim.GetBool("toEmerge"));
		Mech.Put(player, new Vector2(0f, 3f));                // the second let go
		Assert.False(second.IsTriggerOn);
		// Letting go of one switch takes both bricks back.
		Assert.Equal("vanish", EngineStandIn.AnimatorState(a.anim));
		Assert.Equal("vanish", EngineStandIn.AnimatorState(b.anim));
		Host.NoExceptions();
	}

	[Fact]
	public void JitSnapshotGivesEachToggleBackItsOwnState()
	{
		var player = Mech.Level(new Vector2(0f, 3f));
		var held = Mech.Switch(new Vector2(3f, 0f), Trigger.TriggerType.Sustained);
		var free = Mech.Switch(new Vector2(-3f, 0f), Trigger.TriggerType.Sustained);
		BridgeBrick a = Brick(new Vector2(0f, 5f)), b = Brick(new Vector2(1f, 5f));
		// Each toggle uses one brick as both target and duplicate, so the first toggle moves only
		// a and the second only b.
		Toggle(ToggleType.Sustained, new[] { held }, a, a);
		Toggle(ToggleType.Sustained, new[] { free }, b, b);
		EngineStandIn.RunFrames(2);
		Mech.Put(player, new Vector2(3f, 0f));                // the player holds the first toggle's brick up
		Assert.True(a.anim.GetBool("toEmerge"));
		GameManager.Instance.UpdateArchiveObjects();
		GameManager.Instance.SaveGameJit();
		// Clearing the trigger means any Emerge fired by the reload would show up as toEmerge
		// again.
		a.anim.ResetTrigger("toEmerge");
		GameManager.Instance.LoadGameJit();
		EngineStandIn.RunFrames(2);                           // neither toggle takes the other's state for its own
		// After the reload a's trigger must stay clear and b must not be put into "vanish".
		Assert.False(a.anim.GetBool("toEmerge"));
		Assert.NotEqual("vanish", EngineStandIn.AnimatorState(b.anim));
		Host.NoExceptions();
	}

	[Fact]
	public void BulletHitsAnInstantSwitchAndItsToggleStartsTheTargetsForGood()
	{
		var player = Mech.Level(new Vector2(0f, 3f));
		var target = Mech.Switch(new Vector2(3f, 0f), Trigger.TriggerType.Instant, 0f, "Bullet");
		BridgeBrick a = Brick(new Vector2(0f, 5f)), b = Brick(new Vector2(1f, 5f));
		Toggle(ToggleType.Instant, new[] { target }, a, b);
		EngineStandIn.RunFrames(2);
		Mech.Put(player, new Vector2(3f, 0f));                // the player is not what this switch answers to
		Assert.False(target.IsTriggerOn);
		Mech.Put(player, new Vector2(0f, 3f));

		var shot = Host.Inactive("Bullet");
		shot.tag = "Bullet";
		shot.transform.position = new Vector3(-2f, 0f, 0f);
		shot.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
		shot.GetComponent<BoxCollider2D>().isTrigger = true;
		// Trigger callbacks in 2D need a Rigidbody2D on one of the two colliders; a kinematic body
		// keeps gravity from moving the shot.
		shot.AddComponent<Rigidbody2D>().isKinematic = true;
		shot.AddComponent<Bullet>().speed = 10f;
		shot.SetActive(true);
		// The plate at x = 3 is 5 units from x = -2, 0.5 s or 25 frames at speed 10, well inside
		// the 60-frame limit.
		Assert.True(EngineStandIn.RunUntil(() => target.IsTriggerOn, 60));
		EngineStandIn.RunFrames(2);
		Assert.True(a.anim.GetBool("toEmerge") && b.anim.GetBool("toEmerge"));

		target.Retrieve();                                    // an instant toggle never takes its targets back
		EngineStandIn.RunFrames(10);
		Assert.False(target.IsTriggerOn);
		// The switch goes off, but the brick keeps its collider and never enters "vanish".
		Assert.True(a.GetComponent<Collider2D>().enabled);
		Assert.NotEqual("vanish", EngineStandIn.AnimatorState(a.anim));
		Host.NoExceptions();
	}

	[Fact]
	public void RelivingPutsTheSwitchAndItsToggleBackSoTheyWorkAgain()
	{
		var player = Mech.Level(new Vector2(0f, 3f));
		// The site covers the player's start at (0, 3), so reliving puts it back there.
		var site = Build.Area<ReliveSite>("ReliveSite", new Vector2(0f, 3f), Vector2.one);
		var plate = Mech.Switch(new Vector2(3f, 0f), Trigger.TriggerType.Instant, 0f, "Player");
		BridgeBrick a = Brick(new Vector2(0f, 5f)), b = Brick(new Vector2(1f, 5f));
		var toggle = Toggle(ToggleType.Instant, new[] { plate }, a, b);
		// Both the switch and the toggle are listed for reset, so reliving restores each of them.
		site.Set("resetLevels", new[] { plate.transform, toggle.transform });
		EngineStandIn.RunFrames(2);
		Mech.Put(player, new Vector2(3f, 0f));
		Assert.True(plate.IsTriggerOn);
		Assert.True(a.anim.GetBool("toEmerge"));

		a.anim.ResetTrigger("toEmerge");
		player.MeetEnemyDeath();
		// Up to 200 frames (4 s) for the death and relive to turn the switch off.
		Assert.True(EngineStandIn.RunUntil(() => !plate.IsTriggerOn, 200));
		Assert.True(plate.anim.GetBool("toOff"));
		Assert.Equal(new Vector2(0f, 3f), (Vector2)player.transform.position);
		EngineStandIn.RunFrames(20);
		// Stepping on again fires the switch and its toggle once more after the reset.
		Mech.Put(player, new Vector2(3f, 0f));
		Assert.True(plate.IsTriggerOn);
		Assert.True(a.anim.GetBool("toEmerge"));
		Host.NoExceptions();
	}
}

using System;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>
/// The level objects of the mechanism tests (item box, bomb, switches, ground areas), built from the game's own
/// components with the fields their prefabs would hold.
/// </summary>
static class Mech
{
	const System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;

	/// <summary>A level: the manager, its camera (AudioMgr plays from it), the player with the grab unit its prefab holds.</summary>
	public static PlayerController Level(Vector2 playerAt)
	{
		Build.Manager();
		Build.CameraRig();
		var player = Build.Player(playerAt);
		player.GetComponentInChildren<AreaDetectUnit>().Set("borderTags", new[] { "Bridge", "FloatIsle", "Ice", "Trigger" }).Set("centerTags", new[] { "Chasm", "Portal" });
		var act = Build.Child(player.gameObject, "SpecialAct");
		var sense = act.AddComponent<BoxCollider2D>();
		sense.size = new Vector2(3f, 3f);
		sense.isTrigger = true;
		act.AddComponent<SpecialAct>();
		return player;
	}

	/// <summary>A trigger area of the level with the given component, tag and fields.</summary>
	public static T Area<T>(string tag, Vector2 at, Vector2 size, params object[] fields) where T : Component
	{
		return Build.Area<T>(typeof(T).Name, at, size, c => SetAll(c, fields), tag);
	}

	public static T SetAll<T>(T c, params object[] fields)
	{
		for (int i = 0; i < fields.Length; i += 2) c.Set((string)fields[i], fields[i + 1]);
		return c;
	}

	/// <summary>The item box prefab: body, animator child (death/unlink behaviours), audio, injure module with its hp
	/// events, break skeleton, area detector, and the grab hooks (SpecialAction → Lift / Land).</summary>
	public static ItemBox Box(Vector2 at, float hp = 2f, Action<ItemBox> setup = null)
	{
		var go = Host.Inactive("ItemBox");
		go.tag = "Item";
		go.transform.position = at;
		go.AddComponent<BoxCollider2D>().size = Vector2.one;
		go.AddComponent<Rigidbody2D>().drag = 3f;
		var animGo = Build.Child(go, "Anim");
		animGo.AddComponent<SpriteRenderer>();
		var anim = animGo.AddComponent<Animator>();
		EngineStandIn.AttachStateBehaviour(anim, "death", new ItemBoxAnimDeath());
		EngineStandIn.AttachStateBehaviour(anim, "unlink", new ItemBoxAnimUnlink());
		var audio = Build.Child(go, "Audio");
		audio.AddComponent<AudioSource>();
		var unit = audio.AddComponent<ItemBoxAudioUnit>();
		foreach (var clip in new[] { "clipLink", "clipBreakLink", "clipFlying", "clipFall", "clipBroken" })
			unit.Set(clip, EngineStandIn.NewAudioClip(clip, 0.5f));
		Build.Child(go, "Injure").AddComponent<InjureModule>();
		var skeleton = Build.Child(go, "Break").AddComponent<SkeletonAnimation>();
		Build.Child(go, "AreaDetect").AddComponent<AreaDetectUnit>()
			.Set("borderTags", new[] { "Bridge", "FloatIsle", "Trigger", "NeedleLurker" }).Set("centerTags", new[] { "Chasm", "Portal" });
		var box = go.AddComponent<ItemBox>();
		box.Set("hp", hp).Set("fullHp", hp);
		box.anim = anim;
		box.breakAnim = skeleton;
		box.strikeForce = 15f;
		var action = go.AddComponent<SpecialAction>();
		EngineStandIn.AddPersistentListener(action.Get<UnityEvent>("grabEvt"), box, "Lift");
		EngineStandIn.AddPersistentListener(action.Get<UnityEvent>("releaseEvt"), box, "Land");
		setup?.Invoke(box);
		go.SetActive(true);
		return box;
	}

	/// <summary>The item bomb prefab: an item box with a Bomb beside it, its animator states idle, countdown and death
	/// carrying the bomb behaviours.</summary>
	public static Bomb ItemBomb(Vector2 at)
	{
		Bomb bomb = null;
		Box(at, 2f, box =>
		{
			EngineStandIn.AttachStateBehaviour(box.anim, "idle", new ItemBombAnimIdle());
			EngineStandIn.AttachStateBehaviour(box.anim, "countdown", new ItemBombAnimCountdown());
			EngineStandIn.AttachStateBehaviour(box.anim, "death", new ItemBombAnimDeath());
			EngineStandIn.SetDefaultState(box.anim, "idle");
			bomb = box.gameObject.AddComponent<Bomb>();
			bomb.anim = box.anim;
			bomb.soundCountdown = EngineStandIn.NewAudioClip("tick", 0.2f);
		});
		return bomb;
	}

	/// <summary>A breakable wall whose injure module kills it when its hp runs out.</summary>
	public static Wall Wall(Vector2 at, float hp)
	{
		var go = Host.Inactive("Wall");
		go.transform.position = at;
		go.AddComponent<BoxCollider2D>();
		var wall = go.AddComponent<Wall>().Set("hp", hp).Set("fullHp", hp);
		wall.anim = go.AddComponent<Animator>();
		HpEvent(Build.Child(go, "Injure").AddComponent<InjureModule>(), 0, 1, wall, "Death");
		go.SetActive(true);
		return wall;
	}

	/// <summary>A switch of the given kind that the tagged objects press.</summary>
	public static Trigger Switch(Vector2 at, Trigger.TriggerType type, float duration = 0f, params string[] tags)
	{
		return Build.Area<Trigger>("Trigger", at, Vector2.one, t => SetAll(t, "type", type, "duration", duration, "targetTag",
			tags.Length > 0 ? tags : new[] { "Player", "Item" }, "anim", t.gameObject.AddComponent<Animator>()), "Trigger");
	}

	/// <summary>An hp event of an InjureModule as the inspector sets it: percent range [min, max) calls target.method.</summary>
	public static void HpEvent(InjureModule injure, int min, int max, UnityEngine.Object target, string method)
	{
		var type = typeof(InjureModule).GetNestedType("HpEvtStruct", Any);
		object evt = Activator.CreateInstance(type);
		var call = new UnityEvent();
		EngineStandIn.AddPersistentListener(call, target, method);
		type.GetField("minPercent", Any).SetValue(evt, min);
		type.GetField("maxPercent", Any).SetValue(evt, max);
		type.GetField("evt", Any).SetValue(evt, call);
		var array = Array.CreateInstance(type, 1);
		array.SetValue(evt, 0);
		injure.Set("hpEvts", array);
	}

	/// <summary>A prefab Resources serves, holding a particle system.</summary>
	public static void ParticlePrefab(string name, float duration = 5f)
	{
		var prefab = EngineStandIn.NewPrefab(name);
		var main = prefab.AddComponent<ParticleSystem>().main;
		main.duration = duration;
		EngineStandIn.RegisterResource(name, prefab);
	}

	/// <summary>Two portals leading to each other, as a level holds them (spine animation and audio children).</summary>
	public static Portal[] Portals(Vector2 a, Vector2 b)
	{
		var portals = new Portal[2];
		var objects = new[] { Host.Inactive("PortalA"), Host.Inactive("PortalB") };
		for (int i = 0; i < 2; i++)
		{
			var go = objects[i];
			go.tag = "Portal";
			go.transform.position = i == 0 ? a : b;
			var box = go.AddComponent<BoxCollider2D>();
			box.size = new Vector2(1.5f, 1.5f);
			box.isTrigger = true;
			Build.Child(go, "Anim").AddComponent<PortalAnimUnitSpine>();
			Build.Child(go, "Audio").AddComponent<PortalAudioUnit>().Set("clipTransport", EngineStandIn.NewAudioClip("transport", 1f));
			portals[i] = go.AddComponent<Portal>().Set("exit", objects[1 - i]).Set("cameraCruiseDuration", 0.2f);
		}
		foreach (var go in objects) go.SetActive(true);
		return portals;
	}

	/// <summary>Holds the key down for some frames and lets it go.</summary>
	public static void Hold(KeyCode key, int frames)
	{
		EngineStandIn.PressKey(key);
		EngineStandIn.RunFrames(frames);
		EngineStandIn.ReleaseKey(key);
	}

	/// <summary>Moves the thing there (as a push or a carry would) and lets the detectors see it.</summary>
	public static void Put(Component thing, Vector2 at)
	{
		thing.transform.position = at;
		EngineStandIn.RunFrames(2);
	}

	/// <summary>One press of the grab key (Q) as the player's SpecialAct reads it.</summary>
	public static void Grab()
	{
		Hold(KeyCode.Q, 1);
		EngineStandIn.RunFrames(1);
	}
}

public class ItemBoxTests
{
	public ItemBoxTests()
	{
		Host.Reset();
	}

	[Fact]
	public void NearBoxIsPerceivedLiftedTetheredAndSetDownWhenThePlayerStops()
	{
		var player = Mech.Level(Vector2.zero);
		var box = Mech.Box(new Vector2(1.2f, 0f));
		EngineStandIn.RunFrames(2);
		Assert.True(box.inPerceiveArea);
		Assert.True(box.anim.GetBool("toPerceive"));

		Mech.Hold(KeyCode.RightArrow, 3);                     // face the box (it blocks the way)
		EngineStandIn.RunFrames(20);
		Mech.Grab();
		Assert.Equal(ItemBox.State.Lift, box.state);
		Assert.True(box.isLinking);
		Assert.True(box.anim.GetBool("isLinking"));

		Mech.Hold(KeyCode.LeftArrow, 60);                     // walk away: the box trails on its tether
		Assert.True(player.transform.position.x < -2f);
		Assert.InRange(box.transform.position.x - player.transform.position.x, 1f, 3f);
		EngineStandIn.RunFrames(20);
		Mech.Grab();                                          // let go while standing: set down
		Assert.Equal(ItemBox.State.Idle, box.state);
		Assert.False(box.anim.GetBool("isLinking"));
		Assert.True(box.m_Rigidbody.isKinematic);

		Mech.Hold(KeyCode.RightArrow, 40);                    // lift it again, walk off, die and relive
		Mech.Grab();
		Mech.Hold(KeyCode.LeftArrow, 30);
		player.MeetEnemyDeath();
		Assert.True(EngineStandIn.RunUntil(() => player.currentActiveState != Base.ActiveState.Death, 300));
		EngineStandIn.RunFrames(10);
		Assert.Equal(ItemBox.State.Idle, box.state);
		Mech.Hold(KeyCode.RightArrow, 40);                    // the box stops the player at its edge again
		Assert.True(player.transform.position.x < box.transform.position.x - 0.8f);
		Host.NoExceptions();
	}

	/// <summary>Player at the origin, box to its right: face it, lift it, walk left with it and let go while walking,
	/// which throws it left.</summary>
	static void LiftAndThrowLeft(int walkFrames)
	{
		Mech.Hold(KeyCode.RightArrow, 3);
		EngineStandIn.RunFrames(20);
		Mech.Grab();
		EngineStandIn.PressKey(KeyCode.LeftArrow);
		EngineStandIn.RunFrames(walkFrames);
		Mech.Grab();
		EngineStandIn.ReleaseKey(KeyCode.LeftArrow);
	}

	[Fact]
	public void BoxLetGoWhileWalkingIsThrownTheWayThePlayerFacesAndRestsAgain()
	{
		var player = Mech.Level(Vector2.zero);
		var box = Mech.Box(new Vector2(1.2f, 0f));
		EngineStandIn.RunFrames(2);
		LiftAndThrowLeft(30);
		Assert.Equal(ItemBox.State.Flying, box.state);
		Assert.True(box.isThrown);
		Assert.True(box.m_Rigidbody.velocity.x < -10f);

		Assert.True(EngineStandIn.RunUntil(() => box.state == ItemBox.State.Idle, 200));
		Assert.False(box.isThrown);
		Assert.True(box.transform.position.x < player.transform.position.x - 1.5f);
		Assert.Equal(Vector2.zero, box.m_Rigidbody.velocity);
		Host.NoExceptions();
	}

	[Fact]
	public void ThrownBoxFallsIntoAChasmAndComesBackWhenThePlayerRelives()
	{
		var player = Mech.Level(Vector2.zero);
		var site = Build.Area<ReliveSite>("ReliveSite", Vector2.zero, Vector2.one);
		var box = Mech.Box(new Vector2(1.2f, 0f), 2.5f);
		site.Set("resetLevels", new[] { box.transform });
		Mech.Area<Chasm>("Chasm", new Vector2(-9.25f, 0f), new Vector2(9.5f, 6f));
		EngineStandIn.RunFrames(2);
		LiftAndThrowLeft(30);
		Assert.True(EngineStandIn.RunUntil(() => box.anim.GetBool("isDeath"), 100));
		Assert.True(box.anim.GetBool("toFall"));
		Assert.False(box.m_Collider.enabled);
		Assert.Equal("Ground", box.anim.GetComponent<SpriteRenderer>().sortingLayerName);
		EngineStandIn.SetAnimatorState(box.anim, "death");    // the fall clip ends in the death state
		EngineStandIn.RunFrames(5);
		Assert.False(box.m_Collider.enabled);

		player.MeetEnemyDeath();
		Assert.True(EngineStandIn.RunUntil(() => box.state == ItemBox.State.Idle, 200));
		Assert.Equal(new Vector2(1.2f, 0f), (Vector2)box.transform.position);
		Assert.Equal(2.5f, box.Hp);
		Assert.True(box.m_Collider.enabled);
		Assert.False(box.anim.GetBool("isDeath"));
		Assert.Equal("Wall.Role.Trigger.Item", box.anim.GetComponent<SpriteRenderer>().sortingLayerName);
		Host.NoExceptions();
	}

	[Fact]
	public void SpikesAndASawWearTheBoxDownUntilItBreaksAndDropsItsKey()
	{
		Mech.Level(Vector2.zero);
		Mech.ParticlePrefab("SmokeBroken");
		var keyPrefab = EngineStandIn.NewPrefab("ItemKey");
		EngineStandIn.RegisterResource("ItemKey", keyPrefab);
		var box = Mech.Box(new Vector2(4f, 0f), 2f, b => Mech.HpEvent(b.transform.Find("Injure").GetComponent<InjureModule>(), 0, 1, b, "DestroyAndGetKey"));
		var spikes = Mech.Area<NeedleLurker>("NeedleLurker", new Vector2(4f, 0f), new Vector2(2f, 2f), "targetTag", new[] { "Item" }, "attackPoint", 1);
		EngineStandIn.RunFrames(2);
		spikes.StartUp();
		Assert.Equal(1f, box.Hp);
		Assert.False(box.anim.GetBool("isDeath"));

		var saw = Mech.Area<Saw>("Saw", new Vector2(4f, 3f), Vector2.one, "targetTags", new[] { "Item" }, "attackPoint", 1);
		saw.saw = Build.Child(saw.gameObject, "Blade");
		saw.sawShadow = Build.Child(saw.gameObject, "Shadow");
		EngineStandIn.RunFrames(1);
		saw.transform.position = new Vector3(4f, 0.5f, 0f);      // the saw runs into the box
		EngineStandIn.RunFrames(1);
		Assert.Equal(0f, box.Hp);
		Assert.True(box.anim.GetBool("isDeath"));
		var key = GameObject.Find("ItemKey(Clone)");
		Assert.NotNull(key);
		Assert.Equal(new Vector2(4f, 0f), (Vector2)key.transform.position);
		Assert.True(GameObject.Find("SmokeBroken(Clone)").GetComponent<ParticleSystem>().isPlaying);
		EngineStandIn.RunFrames(2);
		Assert.False(box.anim.gameObject.activeSelf);
		Assert.True(box.breakAnim.gameObject.activeSelf);
		EngineStandIn.RunFrames(110);
		Assert.False(box.breakAnim.gameObject.activeSelf);
		Host.NoExceptions();
	}

	[Fact]
	public void ThrownBoxReachingAPortalComesOutOfTheOtherOne()
	{
		Mech.Level(Vector2.zero);
		var box = Mech.Box(new Vector2(1.2f, 0f));
		Mech.Portals(new Vector2(-5f, 0f), new Vector2(10f, 5f));
		EngineStandIn.RunFrames(2);
		LiftAndThrowLeft(30);
		Assert.True(EngineStandIn.RunUntil(() => box.transform.position.x > 5f, 60));
		Assert.Equal(new Vector2(10f, 5f), (Vector2)box.transform.position);
		EngineStandIn.RunFrames(60);
		Assert.Equal(ItemBox.State.Idle, box.state);
		Assert.InRange(box.transform.position.x, 8f, 10f);   // slid on out of the exit, not sent back
		Assert.Equal(0, box.m_StateEffect.Transport);
		Host.NoExceptions();
	}

	[Fact]
	public void PlayerWalkingIntoAPortalTakesTheTetheredBoxAlong()
	{
		Mech.ParticlePrefab("startTransportParticle", 0.4f);
		Mech.ParticlePrefab("endTransportParticle", 0.4f);
		var player = Mech.Level(Vector2.zero);
		var box = Mech.Box(new Vector2(1.2f, 0f));
		Mech.Portals(new Vector2(-5f, 0f), new Vector2(10f, 5f));
		EngineStandIn.RunFrames(2);
		Mech.Hold(KeyCode.RightArrow, 3);
		EngineStandIn.RunFrames(20);
		Mech.Grab();
		EngineStandIn.PressKey(KeyCode.LeftArrow);
		Assert.True(EngineStandIn.RunUntil(() => player.m_StateEffect.Transport > 0, 100));
		EngineStandIn.ReleaseKey(KeyCode.LeftArrow);
		Assert.True(EngineStandIn.RunUntil(() => player.transform.position.x > 5f, 300));
		Assert.Equal(new Vector2(10f, 5f), (Vector2)player.m_Collider.bounds.center);
		Assert.Equal(new Vector2(10f, 5f), (Vector2)box.transform.position);
		Assert.Equal(ItemBox.State.Lift, box.state);
		Assert.True(EngineStandIn.RunUntil(() => player.m_StateEffect.Transport == 0, 100));
		Host.NoExceptions();
	}

	[Fact]
	public void BombCountsDownFasterAndFasterThenBlastsEverythingInReachAndDies()
	{
		var player = Mech.Level(Vector2.zero);
		var bomb = Mech.ItemBomb(new Vector2(1.5f, 0f));
		var near = Mech.Switch(new Vector2(3f, 0f), Trigger.TriggerType.Instant);
		var far = Mech.Switch(new Vector2(8f, 0f), Trigger.TriggerType.Instant);
		var wall = Mech.Wall(new Vector2(1.5f, 1.8f), 1f);
		EngineStandIn.RunFrames(2);
		bomb.Boom();
		EngineStandIn.RunFrames(50);
		Assert.Equal("countdown", EngineStandIn.AnimatorState(bomb.anim));
		Assert.InRange(bomb.anim.speed, 1.5f, 4f);
		Assert.True(bomb.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(3f, player.Hp);

		EngineStandIn.RunFrames(60);
		Assert.Equal(2f, player.Hp);
		Assert.True(near.IsTriggerOn);
		Assert.False(far.IsTriggerOn);
		Assert.Equal(Base.ActiveState.Death, wall.currentActiveState);
		Assert.False(wall.m_Collider.enabled);
		Assert.Equal("death", EngineStandIn.AnimatorState(bomb.anim));
		Assert.Equal(1f, bomb.anim.speed);
		Assert.False(bomb.GetComponent<AudioSource>().isPlaying);
		Assert.True(bomb.anim.GetBool("isDeath"));
		Assert.Equal(Base.ActiveState.Death, bomb.currentActiveState);
		EngineStandIn.RunFrames(60);
		Assert.Equal(2f, player.Hp);                           // one blast only
		Host.NoExceptions();
	}
}

using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>
/// The hazards reach the player through IEffect.Affect — the ground areas through the player's
/// AreaDetectUnit, the saw through its trigger, the bomb through its blast — and hurt it through InjureModule.
/// </summary>
public class PlayerHazardTests
{
	public PlayerHazardTests()
	{
		Host.Reset();
		Build.Manager();
	}

	/// <summary>The player, whose area detector enters the ground areas by its centre and the spikes by its border.</summary>
	static PlayerController Player(Vector2 position)
	{
		var player = Build.Player(position);
		player.GetComponentInChildren<AreaDetectUnit>()
			.Set("centerTags", new[] { "Chasm", "Bridge", "FloatIsle", "Ice" })
			.Set("borderTags", new[] { "NeedleLurker" });
		return player;
	}

	static FiniteState State(PlayerController player)
	{
		return player.Get<StateMachine>("sm").Get<FiniteState>("state");
	}

	/// <summary>Holds an arrow until the condition holds, then lets go and waits for the player to stand.</summary>
	static void Walk(PlayerController player, KeyCode key, Func<Vector2, bool> until)
	{
		EngineStandIn.PressKey(key);
		Assert.True(EngineStandIn.RunUntil(() => until(player.transform.position), 300));
		EngineStandIn.ReleaseKey(key);
		Assert.True(EngineStandIn.RunUntil(() => State(player) is PlayerIdleState, 100));
	}

	static Chasm Chasm(Vector2 position, Vector2 size)
	{
		return Build.Area<Chasm>("Chasm", position, size, null, "Chasm");
	}

	[Fact]
	public void ABridgeHoldsThePlayerOverAChasmUntilItVanishesAndThePlayerFalls()
	{
		Chasm(new Vector2(3f, 0f), new Vector2(2f, 4f));
		var bridge = Build.Area<BridgeBrick>("Bridge", new Vector2(3f, 0f), new Vector2(3f, 1f), b => b.anim = b.gameObject.AddComponent<Animator>(), "Bridge");
		var player = Player(Vector2.zero);
		EngineStandIn.RunFrames(1);

		Walk(player, KeyCode.RightArrow, p => p.x >= 2.8f);
		EngineStandIn.RunFrames(2);
		Assert.IsType<PlayerIdleState>(State(player));
		Assert.Equal(1, player.m_StateEffect.Fall);
		Assert.Equal(1, player.m_StateEffect.Land);

		bridge.Vanish();
		EngineStandIn.RunFrames(1);
		Assert.IsType<PlayerDeathState>(State(player));
		Assert.Equal(Base.ActiveState.Death, player.currentActiveState);
		Assert.True(player.anim.GetBool("toFall"));
		Host.NoExceptions();
	}

	[Fact]
	public void IceLowersTheFrictionSoThePlayerSlidesFarUntilLeavingIt()
	{
		Build.Area<Ice>("Ice", new Vector2(7f, 0f), new Vector2(10f, 4f), ice => ice.Set("friction", -45f), "Ice");
		var player = Player(Vector2.zero);
		EngineStandIn.RunFrames(1);

		EngineStandIn.PressKey(KeyCode.RightArrow);
		Assert.True(EngineStandIn.RunUntil(() => player.transform.position.x >= 4f, 100));
		Assert.Equal(-45f, player.externFriction);
		var from = player.transform.position.x;
		EngineStandIn.ReleaseKey(KeyCode.RightArrow);
		Assert.True(EngineStandIn.RunUntil(() => State(player) is PlayerIdleState, 100));
		// Friction 50 - 45 = 5: from 5 units/s the slide takes a second, some 2.5 units (on plain ground 0.25).
		Assert.InRange(player.transform.position.x - from, 2f, 3f);

		// Setting off on the ice and stepping off it keeps the speed: minSpeed is a first step's.
		EngineStandIn.PressKey(KeyCode.LeftArrow);
		Assert.True(EngineStandIn.RunUntil(() => player.m_StateEffect.Ice == 0, 200));
		EngineStandIn.RunFrames(1);
		Assert.Equal(5f, player.velocity.magnitude, 3);
		Walk(player, KeyCode.LeftArrow, p => p.x < 1.5f);
		Assert.Equal(0, player.m_StateEffect.Ice);
		Assert.Equal(0f, player.externFriction);
		Assert.True(player.transform.position.x > 1f);
		Host.NoExceptions();
	}

	[Fact]
	public void IceSlipperierThanThePlayerIsGripTakesAllFrictionAwayWithoutPushing()
	{
		Build.Area<Ice>("Ice", new Vector2(7f, 0f), new Vector2(10f, 4f), ice => ice.Set("friction", -60f), "Ice");
		var player = Player(Vector2.zero);
		EngineStandIn.RunFrames(1);

		EngineStandIn.PressKey(KeyCode.RightArrow);
		Assert.True(EngineStandIn.RunUntil(() => player.transform.position.x >= 3f, 100));
		EngineStandIn.ReleaseKey(KeyCode.RightArrow);
		EngineStandIn.RunFrames(10);
		Assert.Equal(0f, player.friction + player.externFriction);
		Assert.Equal(5f, player.velocity.magnitude, 3);
		Host.NoExceptions();
	}

	[Fact]
	public void AFloatingIsleCarriesThePlayerOverAChasmAndSteppingOffIsAFall()
	{
		Chasm(new Vector2(11f, 0f), new Vector2(17f, 10f));
		var path = new GameObject("Path");
		Build.Child(path, "Point").transform.position = new Vector3(6f, 0f, 0f);
		var isle = Build.Area<FloatIsle>("Isle", new Vector2(1f, 0f), new Vector2(2f, 2f), i =>
			Build.Child(i.gameObject, "Mover").AddComponent<Pedestal>()
				.Set("isMoveAuto", true).Set("path", path.transform).Set("MoveSpeed", 2f).Set("moveCompleteEvt", new UnityEvent()), "FloatIsle");
		var player = Player(new Vector2(1f, 0f));
		EngineStandIn.RunFrames(1);
		Assert.True(player.isOnFloatIsle);

		Assert.True(EngineStandIn.RunUntil(() => isle.transform.position.x >= 6f, 250));
		EngineStandIn.RunFrames(2);
		Assert.InRange(player.transform.position.x, 5.9f, 6.1f);
		Assert.Equal(1, player.m_StateEffect.Fall);
		Assert.IsType<PlayerIdleState>(State(player));

		EngineStandIn.PressKey(KeyCode.UpArrow);
		Assert.True(EngineStandIn.RunUntil(() => State(player) is PlayerDeathState, 30));
		Assert.True(player.transform.position.y > 1f);
		Assert.False(player.isOnFloatIsle);
		Assert.True(player.anim.GetBool("toFall"));
		Host.NoExceptions();
	}

	/// <summary>InjureModule's HP bands as the inspector holds them: [min %, max %) and the event fired on entering.</summary>
	static void Bands(InjureModule injure, params (int min, int max, UnityEvent evt)[] bands)
	{
		var type = typeof(InjureModule).GetNestedType("HpEvtStruct", BindingFlags.NonPublic);
		var array = Array.CreateInstance(type, bands.Length);
		for (int i = 0; i < bands.Length; i++)
		{
			var band = Activator.CreateInstance(type).Set("minPercent", bands[i].min).Set("maxPercent", bands[i].max).Set("evt", bands[i].evt);
			array.SetValue(band, i);
		}
		injure.Set("hpEvts", array);
	}

	[Fact]
	public void SawSpikesAndBombHurtThroughInjureModuleWhoseHpBandsFireOnEntering()
	{
		var player = Player(Vector2.zero);
		Build.CameraRig();
		var saw = Build.Area<Saw>("Saw", new Vector2(2f, 0f), Vector2.one, s =>
		{
			s.targetTags = new[] { "Player" };
			s.attackPoint = 1;
			s.saw = Build.Child(s.gameObject, "Blade");
			s.sawShadow = Build.Child(s.gameObject, "Shadow");
		});
		Build.Area<NeedleLurker>("Spikes", new Vector2(4.5f, 0f), Vector2.one, n =>
		{
			n.Set("targetTag", new[] { "Player" }).Set("anims", new Animator[0]);
			n.isOpen = true;
			n.attackPoint = 1;
		}, "NeedleLurker");
		var bomb = Build.Area<Bomb>("Bomb", new Vector2(6f, 3f), Vector2.one, b =>
		{
			b.anim = Build.Child(b.gameObject, "Anim").AddComponent<Animator>();
			EngineStandIn.AttachStateBehaviour(b.anim, "countdown", new ItemBombAnimCountdown());
			b.delayTime = 0.5f;
			b.explodeRadius = 3f;
		});
		var hurt = new UnityEvent();
		EngineStandIn.AddPersistentListener(hurt, player.anim, "SetTrigger", "hurt");
		var dying = new UnityEvent();
		EngineStandIn.AddPersistentListener(dying, player, "Death");
		Bands(player.GetComponentInChildren<InjureModule>(), (1, 100, hurt), (0, 1, dying));
		EngineStandIn.RunFrames(1);

		// Through the saw, hit once on entering it; the band [1, 100) fires.
		Walk(player, KeyCode.RightArrow, p => p.x >= 3f);
		Assert.Equal(2f, player.Hp);
		Assert.True(player.anim.GetBool("hurt"));
		player.anim.ResetTrigger("hurt");

		// Onto the spikes, which are out: hit on stepping on; still in the band, so it does not fire again.
		Walk(player, KeyCode.RightArrow, p => p.x >= 4.3f);
		Assert.Equal(1f, player.Hp);
		Assert.False(player.anim.GetBool("hurt"));
		Assert.IsType<PlayerIdleState>(State(player));

		// The bomb's blast takes the last point: the band [0, 1) kills.
		bomb.Boom();
		Assert.True(EngineStandIn.RunUntil(() => player.Hp == 0f, 40));
		Assert.IsType<PlayerDeathState>(State(player));
		Assert.True(player.anim.GetBool("toInjure"));
		Host.NoExceptions();
	}
}

using Immersion;
using UnityEngine;
using Xunit;

/// <summary>
/// Moving with the keyboard, the touch joystick and a gamepad; idle and the ball pose; the
/// dodge. Input goes through InputUnit → Inputs → the direction mode → the player's state machine.
/// </summary>
public class PlayerMoveTests
{
	public PlayerMoveTests()
	{
		Host.Reset();
	}

	/// <summary>The player prefab, with the dodge effect its dodge state shows (an animator "anim" and the "smoke").</summary>
	static PlayerController Player(Vector2 position)
	{
		var player = Build.Player(position);
		var effect = Build.Child(player.gameObject, "dodgeEffect");
		var anim = Build.Child(effect, "anim");
		anim.AddComponent<Animator>();
		anim.SetActive(false);
		Build.Child(effect, "smoke").AddComponent<ParticleSystem>();
		return player;
	}

	static FiniteState State(PlayerController player)
	{
		return player.Get<StateMachine>("sm").Get<FiniteState>("state");
	}

	static void Near(Vector2 expected, Vector2 actual)
	{
		Assert.True((expected - actual).magnitude < 1e-3f, $"expected ({expected.x:F4}, {expected.y:F4}), got ({actual.x:F4}, {actual.y:F4})");
	}

	static bool Idle(PlayerController player)
	{
		return State(player) is PlayerIdleState;
	}

	[Fact]
	public void ArrowKeysSlideThePlayerInEightDirectionsFacingTheFirstKeyAndIdleAfterTheSlide()
	{
		var player = Player(Vector2.zero);
		EngineStandIn.RunFrames(1);
		Assert.True(Idle(player));

		EngineStandIn.PressKey(KeyCode.RightArrow);
		EngineStandIn.RunFrames(2);
		Assert.IsType<PlayerSlipMoveEightDirState>(State(player));
		Assert.True(player.anim.GetBool("isMoving"));
		// The first step jumps to minSpeed (1) and, like each step after, adds friction × fixed step (50 × 0.02 = 1), up to maxSpeed.
		Assert.Equal(2f, player.velocity.x, 3);
		EngineStandIn.RunFrames(1);
		Assert.Equal(3f, player.velocity.x, 3);
		EngineStandIn.RunFrames(10);
		Near(new Vector2(5f, 0f), player.velocity);
		Assert.True(player.transform.position.x > 0.5f);
		Assert.Equal(PlayerController.MoveDirection.Right, player.m_Direction);
		Assert.Equal((int)InputUnit.EightDirection.Right, player.anim.GetInteger("faceDir"));

		// Up pressed while Right is held: the last two arrows make a diagonal; the facing stays Right.
		EngineStandIn.PressKey(KeyCode.UpArrow);
		EngineStandIn.RunFrames(15);
		Near(new Vector2(1f, 1f).normalized * 5f, player.velocity);
		Assert.Equal(PlayerController.MoveDirection.Right, player.m_Direction);

		// Released: the player slides on, slowing by 1 a step, then idles.
		EngineStandIn.ReleaseKey(KeyCode.RightArrow);
		EngineStandIn.ReleaseKey(KeyCode.UpArrow);
		EngineStandIn.RunFrames(2);
		Assert.Equal(4f, player.velocity.magnitude, 3);
		Assert.False(Idle(player));
		var slideFrom = player.transform.position;
		Assert.True(EngineStandIn.RunUntil(() => Idle(player), 5));
		Assert.True(player.transform.position.x > slideFrom.x && player.transform.position.y > slideFrom.y);
		Assert.Equal(Vector2.zero, player.velocity);
		Assert.False(player.anim.GetBool("isMoving"));
		Assert.True(player.anim.GetBool("isIdle"));

		// Down then Left: the diagonal faces the key pressed first when it was alone.
		EngineStandIn.PressKey(KeyCode.DownArrow);
		EngineStandIn.RunFrames(3);
		EngineStandIn.PressKey(KeyCode.LeftArrow);
		EngineStandIn.RunFrames(15);
		Near(new Vector2(-1f, -1f).normalized * 5f, player.velocity);
		Assert.Equal(PlayerController.MoveDirection.Down, player.m_Direction);
		Assert.Equal((int)InputUnit.EightDirection.Down, player.anim.GetInteger("faceDir"));
		Host.NoExceptions();
	}

	[Fact]
	public void TheNewestOfTwoOppositeArrowsWinsAndTurningAtSpeedPuffsRunSmoke()
	{
		var player = Player(Vector2.zero);
		EngineStandIn.RunFrames(1);
		EngineStandIn.PressKey(KeyCode.RightArrow);
		EngineStandIn.RunFrames(10);
		Assert.False(player.runSmoke.isPlaying);

		EngineStandIn.PressKey(KeyCode.LeftArrow);
		EngineStandIn.RunFrames(1);
		Assert.Equal(PlayerController.MoveDirection.Left, player.m_Direction);
		Assert.True(player.runSmoke.isPlaying);
		Assert.True((new Vector3(0f, 90f, 270f) - player.runSmoke.transform.localEulerAngles).magnitude < 0.01f);
		EngineStandIn.RunFrames(15);
		Near(new Vector2(-5f, 0f), player.velocity);

		// Letting go of the newest falls back to the arrow still held.
		EngineStandIn.ReleaseKey(KeyCode.LeftArrow);
		EngineStandIn.RunFrames(15);
		Near(new Vector2(5f, 0f), player.velocity);
		Assert.Equal(PlayerController.MoveDirection.Right, player.m_Direction);
		Host.NoExceptions();
	}

	[Fact]
	public void TouchJoystickAndGamepadStickMoveThePlayerAlongTheirHeading()
	{
		// The on-screen stick and skill button the joystick mode loads when the scene has none.
		var stick = EngineStandIn.NewPrefab("EasyTouchJoystick");
		stick.tag = "MoveJoystick";
		EngineStandIn.RegisterResource("EasyTouchJoystick", stick);
		var skill = EngineStandIn.NewPrefab("Canvas_SkillBtn");
		skill.tag = "SkillButton";
		EngineStandIn.RegisterResource("Canvas_SkillBtn", skill);
		var player = Player(Vector2.zero);
		EngineStandIn.RunFrames(1);

		// On a phone InputUnit picks the joystick mode.
		Inputs.ChangeDirMode(Inputs.DirectionType.Joystick);
		var shownStick = GameObject.FindGameObjectWithTag("MoveJoystick");
		Assert.NotNull(shownStick);
		EngineStandIn.MoveJoystick(new Vector2(0f, -0.4f));
		EngineStandIn.RunFrames(15);
		// A partly tilted stick still runs at full speed.
		Near(new Vector2(0f, -5f), player.velocity);
		Assert.True(player.transform.position.y < -1f);
		Assert.Equal(PlayerController.MoveDirection.Down, player.m_Direction);
		EngineStandIn.ReleaseJoystick();
		Assert.True(EngineStandIn.RunUntil(() => Idle(player), 10));

		// A gamepad's stick: the joystick UI is put away, the axes steer, the pad button dodges.
		Inputs.ChangeDirMode(Inputs.DirectionType.Betop);
		Assert.False(shownStick.activeSelf);
		EngineStandIn.SetAxis("Horizontal", -0.3f);
		EngineStandIn.RunFrames(15);
		Near(new Vector2(-5f, 0f), player.velocity);
		Assert.Equal(PlayerController.MoveDirection.Left, player.m_Direction);
		EngineStandIn.PressKey(KeyCode.Joystick1Button6);
		EngineStandIn.RunFrames(1);
		Assert.IsType<PlayerDodgeState>(State(player));
		EngineStandIn.SetAxis("Horizontal", 0f);
		Assert.True(EngineStandIn.RunUntil(() => Idle(player), 30));
		Host.NoExceptions();
	}

	[Fact]
	public void IdleTurnsIntoTheBallAfterEnterIdleBallTimeAndMovingFirstPutsItOff()
	{
		var player = Player(Vector2.zero);
		player.enterIdleBallTime = 1f;
		EngineStandIn.RunFrames(1);
		Assert.True(player.anim.GetBool("isIdle"));
		Assert.Equal(Base.ActiveState.Idle, player.currentActiveState);

		// A short step at 0.6 s: leaving idle cancels the wait, coming back starts it over.
		EngineStandIn.RunFrames(30);
		EngineStandIn.PressKey(KeyCode.LeftArrow);
		EngineStandIn.RunFrames(2);
		EngineStandIn.ReleaseKey(KeyCode.LeftArrow);
		Assert.True(EngineStandIn.RunUntil(() => Idle(player), 10));
		EngineStandIn.RunFrames(40);
		Assert.False(player.anim.GetBool("toIdleBall"));

		EngineStandIn.RunFrames(15);
		Assert.True(player.anim.GetBool("toIdleBall"));
		Assert.Equal(-1, player.anim.GetInteger("faceDir"));
		Assert.True(player.shadowAnim.GetBool("toBall"));
		Host.NoExceptions();
	}

	[Fact]
	public void DodgeKeyDashesDodgeDistanceAlongTheFacingThenMovesOn()
	{
		var player = Player(Vector2.zero);
		player.dodgeDistance = 3f;
		EngineStandIn.RunFrames(1);
		EngineStandIn.PressKey(KeyCode.UpArrow);
		EngineStandIn.RunFrames(2);
		EngineStandIn.ReleaseKey(KeyCode.UpArrow);
		Assert.True(EngineStandIn.RunUntil(() => Idle(player), 10));
		var from = (Vector2)player.transform.position;

		EngineStandIn.PressKey(KeyCode.W);
		EngineStandIn.RunFrames(1);
		Assert.IsType<PlayerDodgeState>(State(player));
		Assert.Equal(1, player.m_StateEffect.Dodge);
		var effect = player.transform.Find("dodgeEffect");
		Assert.True(effect.Find("anim").gameObject.activeSelf);
		Assert.True(effect.Find("smoke").GetComponent<ParticleSystem>().isPlaying);

		// 20 units/s for 3 units: done before the 0.225 s cap.
		Assert.True(EngineStandIn.RunUntil(() => !(State(player) is PlayerDodgeState), 11));
		Near(from + Vector2.up * 3f, (Vector2)player.transform.position);
		Assert.Equal(0, player.m_StateEffect.Dodge);
		Assert.False(effect.Find("anim").gameObject.activeSelf);
		Assert.True(EngineStandIn.RunUntil(() => Idle(player), 5));
		Host.NoExceptions();
	}
}

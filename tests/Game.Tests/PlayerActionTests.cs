/*
 * Drives the player through whole action cycles using key presses and frames. The cycles are death
 * by damage or by chasm, then a respawn at the relive site with a death mark left behind; a portal
 * trip with the camera's cruise; grabbing and releasing an item box by key and by the on-screen
 * button; and the clip events that play sounds and set the shadow's state. Helpers build each
 * piece inactive in the shape its scene holds and activate it last. Several tests check that input
 * is blocked while the player is busy and works again afterwards.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The player's actions past moving: death and respawn, portal teleport, link and grab, sounds and shadow.
/// </summary>
public class PlayerActionTests
{
	public PlayerActionTests()
	{
		Host.Reset();
		Build.Manager();
	}

	/// <summary>The player, its area detector told which area tags count by their centre.</summary>
	static PlayerController Player(Vector2 at, params string[] centerTags)
	{
		var player = Build.Player(at);
		player.GetComponentInChildren<AreaDetectUnit>().Set("centerTags", centerTags);
		var mark = EngineStandIn.NewPrefab("DeathMark");
		player.deathMarks = new[] { mark.AddComponent<DeathMark>() };
		return player;
	}

	static ReliveSite Relive(Vector2 at)
	{
		// A one-unit area tagged Relive with no levels to reset; the player takes it as its relive
		// site on touching it.
		return Build.Area<ReliveSite>("ReliveSite", at, Vector2.one, r => r.Set("resetLevels", new Transform[0]), "Relive");
	}

	/// <summary>
	/// Counts the DeathMark components that FindObjectsOfType returns, which leaves out inactive
	/// objects.
	/// </summary>
	static int Marks() { return Object.FindObjectsOfType<DeathMark>().Length; }

	[Fact]
	public void LethalDamageKillsThePlayerWhoLeavesAMarkAndRestartsAtTheReliveSite()
	{
		var player = Player(new Vector2(2f, 1f));
		var site = Relive(new Vector2(2f, 1f));
		var bullet = new GameObject("Bullet");
		bullet.tag = "Bullet";
		// Two frames let the player's detector meet the site lying under it and make it the relive
		// site.
		EngineStandIn.RunFrames(2);
		Assert.Same(site, player.reliveSite);

		player.transform.position = new Vector3(6f, 3f, 0f);
		// Full HP is 3, as the respawn check shows: 1 damage leaves 2 and the hurt state, and 2
		// more bring it to 0 and death.
		player.TakeDamage(null, 1f);
		Assert.Equal(Base.ActiveState.BeAttack, player.currentActiveState);
		player.TakeDamage(null, 2f);
		Assert.Equal(Base.ActiveState.Death, player.currentActiveState);
		Assert.False(player.m_Collider.enabled);
		Assert.False(player.shadowAnim.gameObject.activeSelf);
		Assert.True(player.anim.GetBool("toInjure"));
		EngineStandIn.PressKey(KeyCode.RightArrow);
		EngineStandIn.PressKey(KeyCode.W);                    // nor does the dodge key break the death
		Assert.Equal(Vector2.zero, Immersion.Inputs.GetDirection());
		EngineStandIn.ReleaseKey(KeyCode.RightArrow);
		var wall = new GameObject("Wall").AddComponent<WallControl>().Set("hp", 1f);
		player.Attack(wall, 1f);                              // the dead neither hit nor move
		player.Move(Vector2.right);
		Assert.Equal((1f, Base.ActiveState.Death), (wall.Hp, player.currentActiveState));

		// The mark appears after 95 frames but within 105, at the spot of the death, while the
		// player is moved back to the site with full HP.
		EngineStandIn.RunFrames(95);
		Assert.Equal(0, Marks());
		Assert.True(EngineStandIn.RunUntil(() => Marks() == 1, 10));
		var mark = Object.FindObjectOfType<DeathMark>();
		Assert.Equal(new Vector2(6f, 3f), (Vector2)mark.transform.position);
		Assert.Equal(new Vector2(2f, 1f), (Vector2)player.transform.position);
		Assert.Equal(3f, player.Hp);
		// The respawn also switches off the object tagged Bullet.
		Assert.False(bullet.activeSelf);

		// Idle comes within 10 more frames, and the collider, the shadow and the arrow input all
		// work again.
		Assert.True(EngineStandIn.RunUntil(() => player.currentActiveState == Base.ActiveState.Idle, 10));
		Assert.True(player.m_Collider.enabled);
		Assert.True(player.shadowAnim.gameObject.activeSelf);
		EngineStandIn.PressKey(KeyCode.RightArrow);
		Assert.Equal(Vector2.right, Immersion.Inputs.GetDirection());
		Host.NoExceptions();
	}

	[Fact]
	public void AFullMarkPoolMovesTheOldestMarkAndAFallIntoAChasmLeavesNone()
	{
		var player = Player(new Vector2(2f, 1f), "Chasm");
		// With a pool of one, the second death moves the same mark to the new spot instead of
		// adding a second one.
		player.Set("deathMarksMaxCount", 1);
		Relive(new Vector2(2f, 1f));
		Build.Area<Chasm>("Chasm", new Vector2(-4f, 1f), new Vector2(2f, 2f), null, "Chasm");
		EngineStandIn.RunFrames(1);

		foreach (var at in new[] { new Vector2(6f, 3f), new Vector2(8f, 3f) })
		{
			player.transform.position = at;
			player.MeetEnemyDeath();
			// Each death must end in Idle within 120 frames before the next one starts.
			Assert.True(EngineStandIn.RunUntil(() => player.currentActiveState == Base.ActiveState.Idle, 120));
		}
		Assert.Equal(1, Marks());
		Assert.Equal(new Vector2(8f, 3f), (Vector2)Object.FindObjectOfType<DeathMark>().transform.position);

		// Standing on the chasm's centre kills within 5 frames through a fall, and the mark stays
		// at (8, 3).
		player.transform.position = new Vector3(-4f, 1f, 0f);
		Assert.True(EngineStandIn.RunUntil(() => player.currentActiveState == Base.ActiveState.Death, 5));
		Assert.True(player.anim.GetBool("toFall"));
		Assert.True(EngineStandIn.RunUntil(() => player.currentActiveState == Base.ActiveState.Idle, 120));
		Assert.Equal(new Vector2(8f, 3f), (Vector2)Object.FindObjectOfType<DeathMark>().transform.position);
		Assert.Equal(1, Marks());
		Host.NoExceptions();
	}

	/// <summary>The camera rig and the particles a portal trip loads, as the start registers them.</summary>
	static CameraControl CameraRig()
	{
		// Each particle prefab is registered under its own name with a duration of one second.
		foreach (var name in new[] { "startTransportParticle", "endTransportParticle" })
		{
			var prefab = EngineStandIn.NewPrefab(name);
			var main = prefab.AddComponent<ParticleSystem>().main;
			main.duration = 1f;
			EngineStandIn.RegisterResource(name, prefab);
		}
		return Build.CameraRig();
	}

	static Portal Portal(Vector2 at, GameObject exit, float cruise)
	{
		var go = Host.Inactive("Portal");
		go.tag = "Portal";
		go.transform.position = at;
		go.AddComponent<BoxCollider2D>().isTrigger = true;
		var portal = go.AddComponent<Portal>().Set("exit", exit).Set("cameraCruiseDuration", cruise);
		Build.Child(go, "Anim").AddComponent<PortalAnimUnitSpine>();
		Build.Child(go, "Audio").AddComponent<PortalAudioUnit>().Set("clipTransport", EngineStandIn.NewAudioClip("transport"));
		go.SetActive(true);
		return portal;
	}

	[Fact]
	public void WalkingIntoAPortalSendsThePlayerAndTheCameraToTheExit()
	{
		var player = Player(Vector2.zero, "Portal");
		var camera = CameraRig();
		var exit = new GameObject("PortalExit");
		exit.transform.position = new Vector3(12f, 0f, 0f);
		Portal(new Vector2(2f, 0f), exit, 0.5f);

		EngineStandIn.PressKey(KeyCode.RightArrow);
		// Walking right from the origin, the player reaches the portal at x 2, and transport turns
		// to 1 when the trip starts.
		Assert.True(EngineStandIn.RunUntil(() => player.m_StateEffect.transport == 1, 60));
		EngineStandIn.ReleaseKey(KeyCode.RightArrow);
		EngineStandIn.PressKey(KeyCode.W);                    // the dodge key does not break the trip
		EngineStandIn.RunFrames(1);
		// The player is held on the portal's spot with the transport animation, and input reads
		// zero.
		Assert.Equal(new Vector2(2f, 0f), (Vector2)player.transform.position);
		Assert.True(player.anim.GetBool("isTransport"));
		Assert.Equal(Vector2.zero, Immersion.Inputs.GetDirection());

		Assert.True(EngineStandIn.RunUntil(() => camera.curEffectMode == CameraControl.CameraEffectMode.Cruise, 100));
		Assert.True(player.anim.GetBool("toEnterPortal"));
		Assert.False(player.shadowAnim.gameObject.activeSelf);
		// After the cruise the player stands at the exit next to the camera, with transport back
		// at 0 and the shadow shown; the end particle appears under the clone name that
		// Instantiate gives copies.
		Assert.True(EngineStandIn.RunUntil(() => player.currentActiveState == Base.ActiveState.Idle, 100));
		Assert.Equal(new Vector2(12f, 0f), (Vector2)player.transform.position);
		Assert.Equal(new Vector2(12f, 0f), (Vector2)camera.transform.position);
		Assert.Equal(CameraControl.CameraEffectMode.Normal, camera.curEffectMode);
		Assert.Equal(0, player.m_StateEffect.transport);
		Assert.False(player.anim.GetBool("isTransport"));
		Assert.True(player.shadowAnim.gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("endTransportParticle(Clone)"));
		EngineStandIn.PressKey(KeyCode.LeftArrow);
		Assert.Equal(Vector2.left, Immersion.Inputs.GetDirection());

		// Killed during the cruise back: the arrival does not revive the player before the restart.
		EngineStandIn.ReleaseKey(KeyCode.LeftArrow);
		// The exit moves to x 20 and a second portal goes at x 14, two units ahead of the player,
		// to start a new cruise.
		exit.transform.position = new Vector3(20f, 0f, 0f);
		Portal(new Vector2(14f, 0f), exit, 0.5f);
		EngineStandIn.PressKey(KeyCode.RightArrow);
		Assert.True(EngineStandIn.RunUntil(() => camera.curEffectMode == CameraControl.CameraEffectMode.Cruise, 200));
		player.MeetEnemyDeath();
		// The death goes on to leave its mark within 30 more frames.
		EngineStandIn.RunFrames(75);
		Assert.Equal(Base.ActiveState.Death, player.currentActiveState);
		Assert.True(EngineStandIn.RunUntil(() => Marks() == 1, 30));
		Host.NoExceptions();
	}

	/// <summary>The link skill as the player prefab holds it: a child with the perceive trigger.</summary>
	static SpecialAct Link(PlayerController player)
	{
		// The link's perceive area is a 4 by 4 trigger on a child of the player.
		var go = Host.Inactive("SpecialAct", player.transform);
		var area = go.AddComponent<BoxCollider2D>();
		area.isTrigger = true;
		area.size = new Vector2(4f, 4f);
		var act = go.AddComponent<SpecialAct>();
		go.SetActive(true);
		return act;
	}

	/// <summary>An item box whose SpecialAction lifts it on grab and lands it on release, as the scene wires it.</summary>
	static ItemBox Box(Vector2 at)
	{
		var go = Host.Inactive("ItemBox");
		go.transform.position = at;
		go.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
		go.AddComponent<Rigidbody2D>();
		var box = go.AddComponent<ItemBox>();
		box.anim = Build.Child(go, "Anim").AddComponent<Animator>();
		// The grab and release events call Lift and Land on the box as persistent listeners, the
		// way an inspector wires them; SpecialAction holds both events.
		UnityEvent grab = new UnityEvent(), release = new UnityEvent();
		EngineStandIn.AddPersistentListener(grab, box, "Lift");
		EngineStandIn.AddPersistentListener(release, box, "Land");
		go.AddComponent<SpecialAction>().Set("grabEvt", grab).Set("releaseEvt", release);
		go.SetActive(true);
		return box;
	}

	static void Hold(KeyCode key, int frames)
	{
		EngineStandIn.PressKey(key);
		EngineStandIn.RunFrames(frames);
		EngineStandIn.ReleaseKey(key);
	}

	/// <summary>
	/// One frame pressed, then one more frame for the release to settle.
	/// </summary>
	static void Tap(KeyCode key)
	{
		Hold(key, 1);
		EngineStandIn.RunFrames(1);
	}

	[Fact]
	public void QGrabsTheBoxAheadWhichFollowsThePlayerAndIsSetDownOnRelease()
	{
		var player = Player(Vector2.zero);
		Link(player);
		var box = Box(new Vector2(3.5f, 0f));
		EngineStandIn.RunFrames(2);
		// At x 3.5 the box lies beyond the link's reach, so it starts outside the perceive area.
		Assert.False(box.inPerceiveArea);

		// Twenty frames of walking right bring the box into reach.
		Hold(KeyCode.RightArrow, 20);
		Assert.True(EngineStandIn.RunUntil(() => player.CurrentMoveState == PlayerController.MoveState.Movend, 60));
		Assert.True(box.inPerceiveArea);
		Assert.True(box.anim.GetBool("toPerceive"));

		Tap(KeyCode.Q);
		Assert.Equal(ItemBox.State.Lift, box.state);
		Assert.True(box.isLinking);
		// Once lifted, the box follows the walk left and settles 1 to 2 units to the player's
		// right, on the side it was grabbed from.
		Hold(KeyCode.LeftArrow, 60);
		Assert.True(EngineStandIn.RunUntil(() => player.CurrentMoveState == PlayerController.MoveState.Movend, 60));
		EngineStandIn.RunFrames(30);
		Assert.InRange(box.transform.position.x, player.transform.position.x + 1f, player.transform.position.x + 2f);

		Tap(KeyCode.Q);
		Assert.Equal(ItemBox.State.Idle, box.state);
		Assert.False(box.isLinking);
		// Once set down, its rigidbody is kinematic again and it no longer follows the player.
		Assert.True(box.m_Rigidbody.isKinematic);
		Hold(KeyCode.LeftArrow, 60);
		Assert.True(EngineStandIn.RunUntil(() => !box.inPerceiveArea, 60));
		Assert.True(box.anim.GetBool("toIdle"));
		Host.NoExceptions();
	}

	[Fact]
	public void OnThePhoneTheLinkButtonShowsWhileABoxLiesAheadAndItsClicksGrabAndRelease()
	{
		var player = Player(Vector2.zero);
		player.m_Direction = PlayerController.MoveDirection.Right;
		Link(player);
		var box = Box(new Vector2(1.5f, 0f));
		var stick = new GameObject("Joystick");
		stick.tag = "MoveJoystick";
		var canvas = Host.Inactive("Canvas_SkillBtn");
		canvas.tag = "SkillButton";
		var button = Build.Child(canvas, "BtnLink").AddComponent<Button>();
		var image = button.gameObject.AddComponent<Image>();
		Sprite grabbed = EngineStandIn.NewSprite("grab"), released = EngineStandIn.NewSprite("release");
		canvas.AddComponent<Canvas_SpecialBtn>().Set("btnLink", button).Set("spLinkGrab", grabbed).Set("spLinkRelease", released);
		canvas.SetActive(true);
		Immersion.Inputs.ChangeDirMode(Immersion.Inputs.DirectionType.Joystick);

		EngineStandIn.RunFrames(60);
		// With a box in reach the button shows at full alpha; once the box is moved out of reach,
		// it fades to zero.
		Assert.Equal(1f, image.color.a, 3);
		button.onClick.Invoke();
		Assert.Equal(ItemBox.State.Lift, box.state);
		// Each click toggles the link: a grab shows the grab sprite and a release shows the
		// release sprite.
		Assert.Same(grabbed, image.sprite);
		button.onClick.Invoke();
		Assert.Equal(ItemBox.State.Idle, box.state);
		Assert.Same(released, image.sprite);

		box.transform.position = new Vector3(0f, 6f, 0f);
		EngineStandIn.RunFrames(60);
		Assert.Equal(0f, image.color.a, 3);
		Host.NoExceptions();
	}

	[Fact]
	public void AFailedGrabOrADeathWhileLinkedLeavesTheLinkReadyForTheNextPress()
	{
		var player = Player(Vector2.zero);
		player.m_Direction = PlayerController.MoveDirection.Left;
		var link = Link(player);
		int grabs = 0, releases = 0;
		link.grabEvt += () => grabs++;
		link.releaseEvt += () => releases++;
		var box = Box(new Vector2(1.5f, 0f));
		EngineStandIn.RunFrames(2);

		// Facing left with the box on the right, Q finds nothing and fires a release instead of a
		// grab, and the box stays idle.
		Tap(KeyCode.Q);
		Assert.Equal((0, 1), (grabs, releases));
		Assert.Equal(ItemBox.State.Idle, box.state);

		player.m_Direction = PlayerController.MoveDirection.Right;
		Tap(KeyCode.Q);
		Assert.Equal(ItemBox.State.Lift, box.state);
		player.MeetEnemyDeath();
		Assert.True(EngineStandIn.RunUntil(() => player.currentActiveState == Base.ActiveState.Idle, 120));
		Assert.Equal(ItemBox.State.Idle, box.state);
		Tap(KeyCode.Q);
		Assert.Equal(ItemBox.State.Lift, box.state);
		// The death set the box down without a release event, and the next Q grabs again: two
		// grabs, still one release.
		Assert.Equal((2, 1), (grabs, releases));
		Host.NoExceptions();
	}

	[Fact]
	public void ClipEventsPlayThePlayerSoundsAndTheShadowFollowsThePlayersState()
	{
		var player = Player(Vector2.zero);
		var audio = player.GetComponentInChildren<PlayerAudioUnit>();
		var clips = new[] { "clipWalk", "clipChangeBall", "clipFallDeath", "clipNormalDeath" }
			.ToDictionary(n => n, n => EngineStandIn.NewAudioClip(n, 1f));
		// Each clip goes into the audio unit's field of the same name.
		foreach (var c in clips) audio.Set(c.Key, c.Value);
		var source = audio.GetComponent<AudioSource>();
		var clip = Build.Child(player.gameObject, "Sprite").AddComponent<PlayerClipEvt>();
		player.shadowAnim.gameObject.AddComponent<PlayerShadowEffectController>();
		EngineStandIn.RunFrames(2);
		// ShadowState 1 is idle, 3 is moving and 2 is the second-stage idle.
		Assert.Equal(1, player.shadowAnim.GetInteger("ShadowState"));
		Assert.Equal("characterShadowIdle", EngineStandIn.AnimatorState(player.shadowAnim));

		EngineStandIn.PressKey(KeyCode.RightArrow);
		EngineStandIn.RunFrames(2);
		Assert.Equal(3, player.shadowAnim.GetInteger("ShadowState"));
		Assert.Equal("characterShadowMove", EngineStandIn.AnimatorState(player.shadowAnim));
		clip.Call("SoundWalk");
		Assert.Same(clips["clipWalk"], source.clip);
		Assert.True(source.isPlaying);
		EngineStandIn.ReleaseKey(KeyCode.RightArrow);
		Assert.True(EngineStandIn.RunUntil(() => player.shadowAnim.GetInteger("ShadowState") == 1, 60));
		clip.Call("SoundIdle");
		Assert.False(source.isPlaying);
		clip.Call("SoundChangeBall");
		Assert.Same(clips["clipChangeBall"], source.clip);
		var y = player.shadowAnim.transform.position.y;         // the second-stage idle comes once, after its delay
		player.anim.SetBool(ConstValues.PlayerAnimationName.AnimationParameterName.Bool2StageIdleStart, true);
		EngineStandIn.RunFrames(40);
		Assert.Equal(2, player.shadowAnim.GetInteger("ShadowState"));
		// The second-stage idle lowers the shadow by 0.001 units.
		Assert.Equal(y - 0.001f, player.shadowAnim.transform.position.y, 5);

		// UseDeath kills the player at once; the death sounds then replace each other on the same
		// source.
		clip.Call("UseDeath");
		Assert.Equal(Base.ActiveState.Death, player.currentActiveState);
		clip.Call("SoundNormalDeath");
		Assert.Same(clips["clipNormalDeath"], source.clip);
		Assert.True(source.isPlaying);
		clip.Call("SoundFallDeath");
		Assert.Same(clips["clipFallDeath"], source.clip);
		Host.NoExceptions();
	}
}

/*
 * Drives CameraControl through its move and effect modes, using a player and the rig from
 * Build.CameraRig: following within a MapBoundary, a focus path, cruises with and without return,
 * hurt, zoom, shake, the mini-game mask and a stage offset. It also tests the two screen-drawing
 * panels, MagicBook and CodeMiniGame, through touch or mouse input fed by EngineStandIn. ScreenAt
 * turns world points into pixels of a 1280 x 720 screen so Stroke and Drag can aim at drawable
 * points that each carry a collider. InputOn reads the private static input switch of
 * Immersion.Inputs, and is used to check that cruises, the book and the mini-game turn input off
 * and back on. The timing comments count 50 frames to a second.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class CameraTests
{
	public CameraTests()
	{
		Host.Reset();
		Build.Manager();
		// CameraControl's Awake loads this mask prefab, so it is registered before any rig is
		// built.
		Build.MaskPrefab<Canvas_CameraMask>("Canvas_CameraMask", "masks", true);
	}

	/// <summary>The level's camera rig (CameraControl with its animator, the camera below it) and the player.</summary>
	static CameraControl Rig(Vector2 player)
	{
		// The player exists before the rig, which starts centred on it: a player at (1, 2) puts
		// the rig at (1, 2, -10). Size 7.5 is the value EffectNormalSize later brings the camera
		// back to.
		Build.Player(player);
		var control = Build.CameraRig();
		control.GetComponentInChildren<Camera>().orthographicSize = 7.5f;
		return control;
	}

	/// <summary>
	/// Each point gets its own transform as the target, and the reached callback is added only when
	/// one is given.
	/// </summary>
	static CameraControl.PointEvent Point(Vector2 at, float move, float stay, UnityAction reached = null)
	{
		var evt = new UnityEvent();
		if (reached != null) evt.AddListener(reached);
		var target = new GameObject("CruisePoint").transform;
		target.position = at;
		return new CameraControl.PointEvent { targetPos = target, moveDuration = move, stayTime = stay, evt = evt };
	}

	internal static bool InputOn()
	{
		// The field is static and non-public, so it is found with Static | NonPublic and read with
		// a null instance.
		var f = typeof(Immersion.Inputs).GetField("isInputEnable", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
		return (bool)f.GetValue(null);
	}

	[Fact]
	public void NormalStateEasesAfterThePlayerSnapsOnceCloseAndStaysInsideTheMapBoundary()
	{
		var boundary = new GameObject("MapBoundary");     // left and right x, top and bottom y
		boundary.tag = "MapBoundary";
		foreach (var edge in new[] { new Vector2(-6f, 0f), new Vector2(6f, 0f), new Vector2(0f, 4f), new Vector2(0f, -3f) })
			Build.Child(boundary, "Edge").transform.position = edge;
		var control = Rig(new Vector2(1f, 2f));
		Assert.Equal(new Vector3(1f, 2f, -10f), control.transform.position);
		EngineStandIn.RunFrames(1);

		var player = GameObject.FindWithTag("Player").transform;
		// One frame after the player jumps to (5, -2), the camera's x lies strictly between the
		// start at 1 and the goal at 5, so it eases rather than jumps. Later it lands exactly on
		// the player, which shows it snaps once close.
		player.position = new Vector3(5f, -2f, 0f);
		EngineStandIn.RunFrames(1);
		Assert.InRange(control.transform.position.x, 1.1f, 4.9f);
		Assert.True(EngineStandIn.RunUntil(() => control.transform.position == player.position + Vector3.back * 10, 400));
		// A player at (15, 15) is outside the boundary, so the camera stops at the right edge x 6
		// and the top y 4.
		player.position = new Vector3(15f, 15f, 0f);
		EngineStandIn.RunFrames(400);
		Assert.Equal(new Vector2(6f, 4f), (Vector2)control.transform.position);
		Assert.Equal(CameraControl.CameraEffectMode.Normal, control.curEffectMode);
		Host.NoExceptions();
	}

	[Fact]
	public void FocusMoveHoldsAtEachPointOfItsPathThenReturnsAndFollowsThePlayerAgain()
	{
		var control = Rig(Vector2.zero);
		EngineStandIn.RunFrames(1);
		var path = new GameObject("FocusPath");
		Build.Child(path, "Point").transform.position = new Vector3(8f, 3f, 0f);
		// The path's single child point at (8, 3) is the only stop.
		control.FocusMove(path.transform);
		EngineStandIn.RunFrames(100);                     // 2 s: at the point, holding
		Assert.Equal(new Vector3(8f, 3f, -10f), control.transform.position);
		EngineStandIn.RunFrames(105);                     // 4.1 s: the path done, easing again
		// The mode name is used as it stands; after the path the camera returns to it and follows
		// the player to (-4, 2).
		Assert.Equal(CameraControl.CameraMoveMode.只有缓动, control.currentMode);
		var player = GameObject.FindWithTag("Player").transform;
		player.position = new Vector3(-4f, 2f, 0f);
		Assert.True(EngineStandIn.RunUntil(() => control.transform.position == player.position + Vector3.back * 10, 400));
		Host.NoExceptions();
	}

	[Fact]
	public void MovieCruiseToursThePointsBehindBlackBordersWithInputOffThenReturns()
	{
		var control = Rig(Vector2.zero);
		var panel = Host.Inactive("Canvas_Movie");
		panel.tag = "MoviePanel";
		var border = panel.AddComponent<Animator>();
		// The MoviePanel's border animator is the one the test reads for show border and hide
		// border.
		panel.AddComponent<MoviePanel>().Set("blackBorderAnim", border);
		panel.SetActive(true);
		int reached = 0;
		var cruise = Host.Inactive("CameraCruise").AddComponent<CameraCruise>();
		// First point: 1 s to move and 1 s to stay, counting reached once. Second point: 0.5 s
		// each.
		cruise.Set("pointList", new[] { Point(new Vector2(6f, 0f), 1f, 1f, () => reached++), Point(new Vector2(6f, 6f), 0.5f, 0.5f) });
		cruise.gameObject.SetActive(true);
		EngineStandIn.RunFrames(1);

		// Beginning a Movie cruise shows the borders, switches to the Cruise effect mode and turns
		// input off within one frame.
		cruise.Begin("Movie");
		EngineStandIn.RunFrames(1);
		Assert.Equal("show border", EngineStandIn.AnimatorState(border));
		Assert.Equal(CameraControl.CameraEffectMode.Cruise, control.curEffectMode);
		Assert.False(InputOn());

		EngineStandIn.RunFrames(70);                      // 1.4 s: at the first point, holding
		Assert.Equal(new Vector3(6f, 0f, -10f), control.transform.position);
		Assert.Equal(1, reached);
		EngineStandIn.RunFrames(60);                      // 2.6 s: at the second point
		Assert.Equal(new Vector3(6f, 6f, -10f), control.transform.position);
		Assert.False(InputOn());

		EngineStandIn.RunFrames(75);                      // 4.1 s: back where it began
		Assert.Equal(new Vector3(0f, 0f, -10f), control.transform.position);
		Assert.Equal("hide border", EngineStandIn.AnimatorState(border));
		Assert.Equal(CameraControl.CameraEffectMode.Normal, control.curEffectMode);
		// Input comes back on only at the end of the return, together with the hidden borders and
		// the normal mode.
		Assert.True(InputOn());
		Host.NoExceptions();
	}

	[Fact]
	public void NoReturnCruiseEndsAtItsLastPointAndThenFollowsThePlayerAgain()
	{
		var control = Rig(Vector2.zero);
		EngineStandIn.RunFrames(1);
		// NoReturn leaves the camera at the last point instead of bringing it back, then the
		// normal mode eases toward the player at the origin.
		control.ChangeToCruiseState(new[] { Point(new Vector2(-5f, 3f), 0.5f, 0.5f) }, CameraControl.CruiseMode.NoReturn);
		Assert.True(EngineStandIn.RunUntil(() => control.curEffectMode == CameraControl.CameraEffectMode.Normal, 200));
		Assert.InRange(control.transform.position.x, -5f, -4.5f);   // left at the point (the normal state's first step taken)
		Assert.InRange(control.transform.position.y, 2.7f, 3f);
		Assert.False(control.isCruiseReturn);
		Assert.True(InputOn());
		Assert.True(EngineStandIn.RunUntil(() => control.transform.position == new Vector3(0f, 0f, -10f), 400));

		// A relive during a cruise with return ends the cruise; the camera follows the player from the relive site.
		var player = GameManager.Instance.Player;
		player.reliveSite = Build.Area<ReliveSite>("ReliveSite", new Vector2(-3f, 0f), Vector2.one, s => s.Set("resetLevels", new[] { control.transform }));
		// The second point stays 5 s, so the cruise is still running when the player dies 15
		// frames in.
		control.isCruiseReturn = true;
		control.ChangeToCruiseState(new[] { Point(new Vector2(5f, 0f), 0.5f, 0.5f), Point(new Vector2(5f, 5f), 0.5f, 5f) }, CameraControl.CruiseMode.Normal);
		EngineStandIn.RunFrames(15);
		player.MeetEnemyDeath();
		Assert.True(EngineStandIn.RunUntil(() => control.curEffectMode == CameraControl.CameraEffectMode.Normal, 300));
		Assert.True(InputOn());
		// After the relive the camera settles over the relive site at (-3, 0), where the player
		// has been put.
		Assert.True(EngineStandIn.RunUntil(() => control.transform.position == new Vector3(-3f, 0f, -10f), 400));
		Host.NoExceptions();
	}

	[Fact]
	public void EffectsTriggerHurtZoomShakeMaskTheMiniGameAndHoldTheStageOffset()
	{
		var control = Rig(Vector2.zero);
		EngineStandIn.RunFrames(1);
		var camera = control.camera;

		control.PlayerHurtMode();
		// The hurt mode and its exit each set their animator bools from ConstValues.
		Assert.True(control.anim.GetBool(ConstValues.CameraAnimationName.MAINCAM_PLAYER_HURT));
		control.PlayerHurtModeExit();
		Assert.True(control.anim.GetBool(ConstValues.CameraAnimationName.MAINCAM_PLAYER_HURT_END));

		control.EffectBossSize();
		EngineStandIn.RunFrames(25);
		// 25 frames into the boss zoom the size lies between the start at 7.5 and the target at
		// 9.5; 55 frames in, it has reached 9.5 exactly. The tip size is 5 and the normal size
		// returns to 7.5.
		Assert.InRange(camera.orthographicSize, 7.6f, 9.4f);
		EngineStandIn.RunFrames(30);
		Assert.Equal(9.5f, camera.orthographicSize);
		control.EffectTipSize();
		EngineStandIn.RunFrames(55);
		Assert.Equal(5f, camera.orthographicSize);
		control.EffectNormalSize();
		EngineStandIn.RunFrames(55);
		Assert.Equal(7.5f, camera.orthographicSize);

		control.Shake();
		EngineStandIn.RunFrames(5);
		// Shake moves the camera child's local position; 20 frames later it is back at zero.
		Assert.NotEqual(Vector3.zero, camera.transform.localPosition);
		EngineStandIn.RunFrames(15);
		Assert.Equal(Vector3.zero, camera.transform.localPosition);

		// The mask is the Image of the Canvas_CameraMask; it is hidden in MiniGame mode and shown
		// again on exit.
		var mask = Object.FindObjectOfType<Canvas_CameraMask>().GetComponentInChildren<Image>().gameObject;
		control.MiniGameMode();
		Assert.Equal(CameraControl.CameraEffectMode.MiniGame, control.curEffectMode);
		Assert.False(mask.activeSelf);
		control.MiniGameModeExit();
		Assert.Equal(CameraControl.CameraEffectMode.Normal, control.curEffectMode);
		Assert.True(mask.activeSelf);

		control.stageOffset = new Vector2(2f, 1f);
		control.ChangeState(CameraControl.CameraEffectMode.Stage);
		// Entering Stage places the camera at the player plus stageOffset at once: (0, 0) + (2,
		// 1).
		Assert.Equal(new Vector3(2f, 1f, -10f), control.transform.position);
		var player = GameObject.FindWithTag("Player").transform;
		player.position = new Vector3(4f, 0f, 0f);
		// With the player at x 4 the camera heads for 4 + 2 = 6; with the player at y 3 it heads
		// for 3 + 1 = 4.
		Assert.True(EngineStandIn.RunUntil(() => Mathf.Abs(control.transform.position.x - 6f) < 0.02f, 400));
		EngineStandIn.RunFrames(50);
		player.position = new Vector3(4f, 3f, 0f);       // straight up
		Assert.True(EngineStandIn.RunUntil(() => Mathf.Abs(control.transform.position.y - 4f) < 0.02f, 400));
		player.position = new Vector3(4f, 0f, 0f);
		Assert.Equal(CameraControl.CameraEffectMode.Stage, control.curEffectMode);
		control.ChangeToNormalState();                    // the stage's freeze does not hold the follow
		Assert.True(EngineStandIn.RunUntil(() => (Vector2)control.transform.position == new Vector2(4f, 0f), 400));
		Host.NoExceptions();
	}

	// ---- drawing on the screen through the main camera: the spell book and the path-code mini-game ----

	/// <summary>The screen pixel under a world point, for the main camera.</summary>
	static Vector2 ScreenAt(Vector2 world)
	{
		// h and w are the half height and half width seen by the orthographic camera. The offset
		// from its centre, divided by them, falls in -1..1 and is scaled to 1280 x 720 pixels.
		// With size 7.5 at the origin, world (4, 4) gives w = 13.33, x = (0.3 + 1) * 640 = 832 and
		// y = (0.533 + 1) * 360 = 552.
		var cam = Camera.main;
		float h = cam.orthographicSize, w = h * 1280f / 720f;
		var p = world - (Vector2)cam.transform.position;
		return new Vector2((p.x / w + 1f) * 640f, (p.y / h + 1f) * 360f);
	}

	/// <summary>A drawable point of a panel: an image with a box the ray finds.</summary>
	static GameObject DrawPoint(Transform panel, Vector2 at)
	{
		var go = new GameObject("Point");
		// Parented without keeping world position, then placed in world space; the unit box is
		// what the input ray hits.
		go.transform.SetParent(panel, false);
		go.transform.position = at;
		go.AddComponent<Image>();
		go.AddComponent<BoxCollider2D>().size = Vector2.one;
		return go;
	}

	static Button ExitButton(GameObject panel)
	{
		var btn = Build.Child(panel, "BtnExit");
		btn.AddComponent<Image>();
		// Tests press the exit button by invoking onClick directly.
		return btn.AddComponent<Button>();
	}

	/// <summary>The spell book canvas with the points 1, 2, 3 and 6; the joystick it hides.</summary>
	static Immersion.MagicBook Book(out Immersion.MagicPoint[] points, out GameObject joystick)
	{
		// The joystick is tagged MoveJoystick; the book hides it while open and shows it again on
		// close.
		joystick = new GameObject("MoveJoystick");
		joystick.tag = "MoveJoystick";
		// The canvas is built inactive and switched on last, so the book wakes with its points and
		// materials already set.
		var go = Host.Inactive("Canvas_MagicBook");
		go.AddComponent<Canvas>();
		var codes = new[] { "1", "2", "3", "6" };
		var at = new[] { new Vector2(4f, 4f), new Vector2(6f, 4f), new Vector2(6f, 1f), new Vector2(8f, 4f) };
		points = new Immersion.MagicPoint[codes.Length];
		for (int i = 0; i < codes.Length; i++)
		{
			points[i] = DrawPoint(go.transform, at[i]).AddComponent<Immersion.MagicPoint>();
			points[i].code = codes[i];
			points[i].Set("normalSprite", EngineStandIn.NewSprite("normal")).Set("activeSprite", EngineStandIn.NewSprite("active"));
		}
		var book = go.AddComponent<Immersion.MagicBook>();
		book.Set("btnExit", ExitButton(go)).Set("drawingMaterial", EngineStandIn.NewMaterial("drawing"))
			.Set("failMaterial", EngineStandIn.NewMaterial("fail")).Set("goalMaterial", EngineStandIn.NewMaterial("goal"));
		go.SetActive(true);
		return book;
	}

	/// <summary>One finger stroke across the given points, a frame each.</summary>
	static void Stroke(params Component[] through)
	{
		// Began at the first point, then Moved over every point, the first included, then Ended at
		// the last, each followed by one frame.
		EngineStandIn.Touch(0, ScreenAt(through[0].transform.position), TouchPhase.Began);
		EngineStandIn.RunFrames(1);
		foreach (var p in through)
		{
			EngineStandIn.Touch(0, ScreenAt(p.transform.position), TouchPhase.Moved);
			EngineStandIn.RunFrames(1);
		}
		EngineStandIn.Touch(0, ScreenAt(through[through.Length - 1].transform.position), TouchPhase.Ended);
		EngineStandIn.RunFrames(1);
	}

	[Fact]
	public void ASpellStrokePausesTimeAndCastsTheMagicAtThePlayerAfterARealSecond()
	{
		Rig(new Vector2(-3f, 0f));
		// The resource name matches the code 1631 that the stroke 1, 6, 3, 1 draws.
		var magic = EngineStandIn.NewPrefab("Magic1631");
		EngineStandIn.RegisterResource("Magic1631", magic);
		EngineStandIn.RunFrames(1);
		var book = Book(out var p, out var joystick);
		EngineStandIn.RunFrames(1);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(joystick.activeSelf);

		Stroke(p[0], p[3], p[2], p[0]);                   // 1 → 6 → 3 → back to 1
		Assert.All(new[] { p[0], p[3], p[2] }, q => Assert.Equal("goal", q.GetComponent<LineRenderer>().material.name));
		// The cast is not there 45 frames after the stroke but is there 10 frames later.
		EngineStandIn.RunFrames(45);
		Assert.Null(GameObject.Find("Magic1631(Clone)"));
		EngineStandIn.RunFrames(10);
		var cast = GameObject.Find("Magic1631(Clone)");
		Assert.NotNull(cast);
		Assert.Equal(GameObject.FindWithTag("Player").transform.position, cast.transform.position);
		Assert.False(book);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(joystick.activeSelf);
		Host.NoExceptions();
	}

	[Fact]
	public void AWrongStrokeFailsAndClearsWhileTheBookStaysOpenUntilExitAndOnlyTheThreeSpellsValidate()
	{
		Rig(new Vector2(-3f, 0f));
		EngineStandIn.RunFrames(1);
		var book = Book(out var p, out var joystick);
		EngineStandIn.RunFrames(1);

		// The codes 1, 2, 3 in order are not a spell, so the lines turn to the fail material.
		// Sixty frames later they are removed and every point's origin and terminal flags are
		// cleared.
		Stroke(p[0], p[1], p[2]);                         // "123"
		Assert.Equal("fail", p[0].GetComponent<LineRenderer>().material.name);
		EngineStandIn.RunFrames(60);
		Assert.All(p, q => Assert.Null(q.GetComponent<LineRenderer>()));
		Assert.All(p, q => Assert.False(q.isOriginDone || q.isTerminalDone));
		Assert.True(book);
		Assert.Equal(0f, Time.timeScale);

		// Only the exit button closes a book that failed, restoring the time scale and the
		// joystick.
		book.Get<Button>("btnExit").onClick.Invoke();
		EngineStandIn.RunFrames(1);
		Assert.False(book);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(joystick.activeSelf);

		var info = new Immersion.MagicInfo();
		// Exactly these three codes are accepted; a reordering, a prefix and null are rejected.
		Assert.True(info.Validate("154172637") && info.Validate("15263741") && info.Validate("1631"));
		Assert.False(info.Validate("1361") || info.Validate("163") || info.Validate(null));
		Host.NoExceptions();
	}

	/// <summary>The mini-game trigger around the player's start and its path-code panel with three points.</summary>
	static CodeMiniGame MiniGame(out GameObject[] points, UnityEvent success, UnityEvent fail)
	{
		// The panel is left inactive; the 2 x 2 MiniGame trigger around the origin, where Rig puts
		// the player, opens it.
		var go = Host.Inactive("Canvas_CodeMiniGame");
		go.AddComponent<Canvas>();
		points = new[] { DrawPoint(go.transform, new Vector2(4f, 4f)), DrawPoint(go.transform, new Vector2(6f, 4f)), DrawPoint(go.transform, new Vector2(6f, 2f)) };
		var code = go.AddComponent<CodeMiniGame>();
		code.Set("btnExit", ExitButton(go)).Set("pointList", new System.Collections.Generic.List<GameObject>(points))
			.Set("normalPointSprite", EngineStandIn.NewSprite("normal")).Set("activePointSprite", EngineStandIn.NewSprite("active"))
			.Set("goalPointSprite", EngineStandIn.NewSprite("goal")).Set("failPointSprite", EngineStandIn.NewSprite("fail"))
			.Set("drawingMaterial", EngineStandIn.NewMaterial("drawing")).Set("failMaterial", EngineStandIn.NewMaterial("fail"))
			.Set("goalMaterial", EngineStandIn.NewMaterial("goal"))
			.Set("soundSuccess", EngineStandIn.NewAudioClip("success")).Set("soundFailure", EngineStandIn.NewAudioClip("failure"));
		// MiniGame links the player tag, the code panel and the success and fail events.
		Build.Area<MiniGame>("MiniGame", Vector2.zero, new Vector2(2f, 2f), m => m
			.Set("targetTags", new[] { "Player" }).Set("code", code).Set("successEvt", success).Set("failEvt", fail));
		return code;
	}

	/// <summary>Drags the mouse across the points, a frame each.</summary>
	static void Drag(params GameObject[] through)
	{
		// The mouse is placed on the first point before it is pressed, then moved over each point
		// a frame at a time and released.
		EngineStandIn.SetMousePosition(ScreenAt(through[0].transform.position));
		EngineStandIn.PressMouse(0);
		foreach (var p in through)
		{
			EngineStandIn.SetMousePosition(ScreenAt(p.transform.position));
			EngineStandIn.RunFrames(1);
		}
		EngineStandIn.ReleaseMouse(0);
		EngineStandIn.RunFrames(1);
	}

	[Fact]
	public void EnteringTheMiniGameOpensThePanelAndTheRightPathSucceedsThenRestoresTimeInputAndCamera()
	{
		var control = Rig(Vector2.zero);
		int succeeded = 0;
		var success = new UnityEvent();
		success.AddListener(() => succeeded++);
		var code = MiniGame(out var p, success, new UnityEvent());
		var mask = Object.FindObjectOfType<Canvas_CameraMask>().GetComponentInChildren<Image>().gameObject;
		// Within 3 frames the trigger has opened the panel. Input is off, time is paused, the
		// camera is frozen and the mask is hidden.
		EngineStandIn.RunFrames(3);
		Assert.True(code.gameObject.activeSelf);
		Assert.False(InputOn());
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(CameraControl.CameraMoveMode.Freeze, control.currentMode);
		Assert.False(mask.activeSelf);

		Drag(p[0], p[1], p[2]);
		Assert.Equal(1, succeeded);
		Assert.Equal("goal", p[0].GetComponent<Image>().sprite.name);
		// After success the MiniGame trigger itself is gone; the panel closes within 60 frames and
		// time, input, mask and camera mode are restored.
		Assert.Null(Object.FindObjectOfType<MiniGame>());
		Assert.True(EngineStandIn.RunUntil(() => !code.gameObject.activeSelf, 60));
		Assert.Equal(1f, Time.timeScale);
		Assert.True(InputOn());
		Assert.True(mask.activeSelf);
		Assert.Equal(CameraControl.CameraEffectMode.Normal, control.curEffectMode);
		Assert.Equal(CameraControl.CameraMoveMode.只有缓动, control.currentMode);
		Host.NoExceptions();
	}

	[Fact]
	public void APrefixOrAWrongOrderFailsAndKeepsThePanelUntilExit()
	{
		var control = Rig(Vector2.zero);
		int failed = 0;
		var fail = new UnityEvent();
		fail.AddListener(() => failed++);
		var code = MiniGame(out var p, new UnityEvent(), fail);
		EngineStandIn.RunFrames(3);

		// The prefix 0, 1 fails at once. The failed point's sprite turns back to normal 55 frames
		// later.
		Drag(p[0], p[1]);
		Assert.Equal(1, failed);
		Assert.Equal("fail", p[1].GetComponent<Image>().sprite.name);
		EngineStandIn.RunFrames(55);
		Assert.Equal("normal", p[1].GetComponent<Image>().sprite.name);
		// The right points in the wrong order also fail, and the panel and trigger both stay.
		Drag(p[1], p[0], p[2]);
		Assert.Equal(2, failed);
		EngineStandIn.RunFrames(55);
		Assert.True(code.gameObject.activeSelf);
		Assert.NotNull(Object.FindObjectOfType<MiniGame>());

		code.Get<Button>("btnExit").onClick.Invoke();
		Assert.False(code.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(InputOn());
		// Activating the panel by itself turns input off again.
		code.gameObject.SetActive(true);                  // reopened: input off again
		Assert.False(InputOn());
		code.Get<Button>("btnExit").onClick.Invoke();
		Assert.Equal(CameraControl.CameraEffectMode.Normal, control.curEffectMode);

		var player = GameObject.FindWithTag("Player").transform;
		player.position = new Vector3(-5f, 0f, 0f);
		EngineStandIn.RunFrames(1);
		// Leaving the trigger and stepping back in opens the panel and pauses time again.
		player.position = Vector3.zero;                   // back in: the panel opens and pauses again
		EngineStandIn.RunFrames(1);
		Assert.True(code.gameObject.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Host.NoExceptions();
	}
}

/*
 * Checks menu screens, UI buttons and debug tools by driving them with simulated presses, taps,
 * keys and touches, then asserting on UI values, loaded scenes, analytics events and opened URLs.
 * The areas covered are the start menu, the link buttons, the timed cut scene, the rate and share
 * crabs, the editor tuning canvas, three ways of switching levels, control-mode zones, and scenery
 * that follows quality and language. Before every test the host is reset and a Canvas_Loading mask
 * prefab is built. Scene names are registered first, and their order gives the build indexes that
 * the switching tests step through.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuAndToolTests
{
	public MenuAndToolTests()
	{
		Host.Reset();
		Build.MaskPrefab<CanvasLoading>("Canvas_Loading", "mask", false);
	}

	/// <summary>
	/// A Button gets an Image on its object first, and the link tests read that image for its
	/// sprite and alpha.
	/// </summary>
	static T Ui<T>(string name, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		// SetParent with false keeps the local position, as UI children are normally parented.
		if (parent != null) go.transform.SetParent(parent, false);
		if (typeof(T) == typeof(Button)) go.AddComponent<Image>();
		return go.AddComponent<T>();
	}

	/// <summary>What a level holds for the run state: the player and the camera rig.</summary>
	static void Rig()
	{
		// Used as the contents of levels loaded during a test, so each loaded scene has a player
		// and a camera rig.
		Build.Player(Vector2.zero);
		Build.CameraRig();
	}

	[Fact]
	public void MenuShowsTheVersionAndAReturningPlayersTapsStartTheGameOnceWithoutTheInstallReport()
	{
		// Saved before the manager is built, so the manager starts as a returning player's, as
		// asserted below.
		new PlayerPrefLoadSave().Save("isNotNewInstall", true);
		EngineStandIn.RegisterScenes("Menu", "Movie");
		EngineStandIn.SetSceneContents("Movie", Rig);
		var manager = Build.Manager();
		Assert.True(manager.isNotNewInstall);
		var version = Ui<Text>("TxtVersion");
		var menu = Host.Inactive("Canvas_Menu").AddComponent<CanvasMenu>().Set("txtVersion", version);
		menu.gameObject.SetActive(true);
		EngineStandIn.RunFrames(1);
		// On start the menu writes Application.version into its version text.
		Assert.Equal(Application.version, version.text);

		// Two full press-and-release taps, with one frame between each step.
		for (int i = 0; i < 2; i++)
		{
			EngineStandIn.PressMouse(0);
			EngineStandIn.RunFrames(1);
			EngineStandIn.ReleaseMouse(0);
			EngineStandIn.RunFrames(1);
		}
		// 300 frames later only one Movie load has happened, and no install report with levelName
		// Init was sent.
		EngineStandIn.RunFrames(300);
		Assert.Equal(new[] { "Movie" }, EngineStandIn.LoadedScenes);
		Assert.DoesNotContain(EngineStandIn.AnalyticsEvents, e => (string)e.Value["levelName"] == "Init");
		Host.NoExceptions();
	}

	[Fact]
	public void LinkButtonsCastTheSkillSwapTheSpriteOnGrabAndReleaseAndFade()
	{
		Build.Manager();
		var camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		var player = Build.Player(Vector2.zero);
		// Facing right, the player's SpecialAct looks toward the box at x 1.2.
		player.m_Direction = PlayerController.MoveDirection.Right;
		Build.Child(player.gameObject, "SpecialAct").AddComponent<SpecialAct>();
		var box = Host.Inactive("Box");
		box.transform.position = new Vector3(1.2f, 0f, 0f);
		box.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
		var action = box.AddComponent<SpecialAction>();
		int grabbed = 0, released = 0;
		var grab = new UnityEvent();
		grab.AddListener(() => grabbed++);
		var release = new UnityEvent();
		release.AddListener(() => released++);
		// Besides the counting listener, release holds a persistent SetActive(true) on the box, as
		// an inspector entry would.
		EngineStandIn.AddPersistentListener(release, box, "SetActive", true);
		action.Set("grabEvt", grab).Set("releaseEvt", release);
		box.SetActive(true);

		var link = Ui<Button>("BtnLink");
		var special = Host.Inactive("Canvas_SpecialBtn").AddComponent<Canvas_SpecialBtn>();
		special.Set("btnLink", link).Set("spLinkGrab", EngineStandIn.NewSprite("grab")).Set("spLinkRelease", EngineStandIn.NewSprite("release"));
		special.gameObject.SetActive(true);
		var skillLink = Ui<Button>("BtnSkillLink");
		var skill = Host.Inactive("Canvas_SkillBtn");
		var canvas = skill.AddComponent<Canvas>();
		skill.AddComponent<CanvasSkillBtn>().Set("btnLink", skillLink);
		skill.SetActive(true);
		EngineStandIn.RunFrames(2);
		// After start-up the link button is fully transparent and the skill canvas uses the main
		// camera.
		Assert.Equal(0f, link.image.color.a);
		Assert.Equal(Camera.main, canvas.worldCamera);

		skillLink.onClick.Invoke();                       // the skill canvas's button grabs the box ahead
		Assert.Equal(1, grabbed);
		Assert.Equal("grab", link.image.sprite.name);
		link.onClick.Invoke();                            // the special button releases it
		Assert.Equal(1, released);
		Assert.Equal("release", link.image.sprite.name);

		// Showing fades the link button in, reaching alpha 1 after 51 frames (1.02 s); hiding
		// fades it back to 0 in the same time.
		special.ShowLinkBtn();
		EngineStandIn.RunFrames(51);
		Assert.Equal(1f, link.image.color.a);
		special.HideLinkBtn();
		EngineStandIn.RunFrames(51);
		Assert.Equal(0f, link.image.color.a);
		Host.NoExceptions();
	}

	/// <summary>
	/// The persistent listener calls the named method on target, with the optional argument,
	/// whenever the event is invoked, as an inspector-wired entry does.
	/// </summary>
	static UnityEvent Calls(UnityEngine.Object target, string method, object argument = null)
	{
		var evt = new UnityEvent();
		EngineStandIn.AddPersistentListener(evt, target, method, argument);
		return evt;
	}

	[Fact]
	public void TheCutSceneRunsItsTimedContentsFadesTheSlideProjectsAndLoadsTheLevel()
	{
		EngineStandIn.RegisterScenes("Movie", "Level1");
		EngineStandIn.SetSceneContents("Level1", Rig);
		Build.Manager();
		var slide = Host.Inactive("Slide");
		var sprite = slide.AddComponent<SpriteRenderer>();
		sprite.color = new Color(1f, 1f, 1f, 0f);
		var content = slide.AddComponent<SlideContent>().Set("duration", 0.5f);
		slide.SetActive(true);
		var projector = new GameObject("Projector").AddComponent<SkeletonAnimation>();
		var slideProjector = projector.gameObject.AddComponent<SlideProjector>();

		var movie = Host.Inactive("MovieControl");
		var control = movie.AddComponent<MovieControl>();
		// MovieContent is a non-public nested type, so the four contents are built by reflection
		// into an array of that type, which is what the contents field takes.
		var type = typeof(MovieControl).GetNestedType("MovieContent", System.Reflection.BindingFlags.NonPublic);
		var contents = Array.CreateInstance(type, 4);
		// The steps last 1, 1, 0.5 and 1 s: show the slide, hide it, begin the projection, then
		// load Level1.
		var steps = new[] { (1f, Calls(content, "Show")), (1f, Calls(content, "Hide")), (0.5f, Calls(slideProjector, "BeginProject")), (1f, Calls(control, "LoadLevel", "Level1")) };
		for (int i = 0; i < steps.Length; i++)
		{
			object c = Activator.CreateInstance(type);
			type.GetField("duration").SetValue(c, steps[i].Item1);
			type.GetField("evt").SetValue(c, steps[i].Item2);
			contents.SetValue(c, i);
		}
		control.Set("contents", contents);
		movie.SetActive(true);
		EngineStandIn.RunFrames(2);
		// Until BeginProject the projector's time scale is 0, and start-up sends an analytics
		// event naming Menu.
		Assert.Equal(0f, projector.timeScale);
		Assert.Contains(EngineStandIn.AnalyticsEvents, e => (string)e.Value["levelName"] == "Menu");

		EngineStandIn.RunFrames(50 + 30);                 // 1.6 s: shown, fading over 0.5 s
		Assert.Equal(1f, sprite.color.a);
		EngineStandIn.RunFrames(50 + 30);                 // 3.2 s: hidden again
		Assert.Equal(0f, sprite.color.a);
		EngineStandIn.RunFrames(10);                      // 3.4 s: the projection began, once
		Assert.Equal(1f, projector.timeScale);
		Assert.Equal("storyprojection", projector.AnimationName);
		// At 3.4 s no level has been loaded yet.
		Assert.Empty(EngineStandIn.LoadedScenes);

		// The load of Level1 comes within 300 more frames, together with an analytics event naming
		// Movie.
		Assert.True(EngineStandIn.RunUntil(() => EngineStandIn.LoadedScenes.Count > 0, 300));
		Assert.Equal("Level1", EngineStandIn.LoadedScenes[0]);
		Assert.Contains(EngineStandIn.AnalyticsEvents, e => (string)e.Value["levelName"] == "Movie");
		Host.NoExceptions();
	}

	[Fact]
	public void RateAndShareCrabsPlayIdle2ThenOpenTheirAddressAndHide()
	{
		Build.Manager().urlRate = "market://details?id=test";
		Build.Player(Vector2.zero);
		var crabs = new Base[2];
		for (int i = 0; i < 2; i++)
		{
			var at = new Vector2(i == 0 ? 3f : -3f, 0f);
			// Crab 0 is a RateCrab at x 3 and crab 1 is a FacebookCrab at x -3, each reacting to
			// the Player tag and each given a Spine child.
			crabs[i] = i == 0
				? Build.Area<RateCrab>("RateCrab", at, Vector2.one, c => c.Set("tarTags", new[] { "Player" }))
				: (Base)Build.Area<FacebookCrab>("FacebookCrab", at, Vector2.one, c => c.Set("tarTags", new[] { "Player" }));
			Build.Child(crabs[i].gameObject, "Spine").AddComponent<SkeletonAnimation>();
		}
		var player = GameObject.FindWithTag("Player").transform;
		EngineStandIn.RunFrames(2);
		// Nothing opens before the player reaches a crab.
		Assert.Empty(EngineStandIn.OpenedUrls);

		// On the first frame at the rate crab it plays idle2 and stays; on the second frame it
		// opens urlRate and hides.
		player.position = new Vector3(3f, 0f, 0f);
		EngineStandIn.RunFrames(1);
		Assert.Equal("idle2", crabs[0].GetComponentInChildren<SkeletonAnimation>().AnimationName);
		Assert.True(crabs[0].gameObject.activeSelf);
		EngineStandIn.RunFrames(1);
		Assert.Equal(new[] { "market://details?id=test" }, EngineStandIn.OpenedUrls);
		Assert.False(crabs[0].gameObject.activeSelf);
		// A new RateCrab made after rating hides itself on its first frame.
		var again = Build.Area<RateCrab>("RateCrab", new Vector2(0f, 5f), Vector2.one);   // as on the next load
		EngineStandIn.RunFrames(1);
		Assert.False(again.gameObject.activeSelf);

		// The Facebook crab opens an https address, the second URL, and hides too.
		player.position = new Vector3(-3f, 0f, 0f);
		EngineStandIn.RunFrames(2);
		Assert.Equal(2, EngineStandIn.OpenedUrls.Count);
		Assert.StartsWith("https://", EngineStandIn.OpenedUrls[1]);
		Assert.False(crabs[1].gameObject.activeSelf);
		Host.NoExceptions();
	}

	// ---- debug and level-select tools ----

	[Fact]
	public void TheEditorCanvasTunesCameraSizeFrictionAndSpeedAndShowsSystemInfoAndFps()
	{
		Build.Manager();
		var player = Build.Player(Vector2.zero);
		var camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>().orthographicSize = 5f;
		var go = Host.Inactive("Canvas_Editor");
		var editor = go.AddComponent<Canvas_Editor>();
		var size = Ui<Slider>("Size", go.transform);
		var friction = Ui<Slider>("Friction", go.transform);
		friction.maxValue = 100f;
		var speed = Ui<Slider>("Speed", go.transform);
		speed.maxValue = 20f;
		var texts = new Text[5];
		for (int i = 0; i < texts.Length; i++) texts[i] = Ui<Text>("Text" + i, go.transform);
		editor.Set("sliderCameraSize", size).Set("sliderPlayerFriction", friction).Set("sliderPlayerMaxSpeed", speed)
			.Set("textCameraSize", texts[0]).Set("textPlayerFriction", texts[1]).Set("textPlayerMaxSpeed", texts[2])
			.Set("textSysInfo", texts[3]).Set("textFps", texts[4]).Set("btnSdkTest", Ui<Button>("BtnSdk", go.transform));
		go.SetActive(true);
		EngineStandIn.RunFrames(1);
		// Start-up sets the size slider to 0.5 and friction to 50, and shows the speed as 5.00.
		Assert.Equal(0.5f, size.value);
		Assert.Equal(50f, friction.value);
		Assert.Equal("5.00", texts[2].text);
		Assert.StartsWith("OS: " + SystemInfo.operatingSystem, texts[3].text);

		// Setting slider values fires their handlers at once: size 0.6 gives camera size 8,
		// friction 20 and speed 8 reach the player, and both texts show 8.00.
		size.value = 0.6f;
		friction.value = 20f;
		speed.value = 8f;
		Assert.Equal(8f, camera.GetComponent<Camera>().orthographicSize, 3);
		Assert.Equal("8.00", texts[0].text);
		Assert.Equal(20f, player.friction);
		Assert.Equal(8f, player.maxSpeed);
		Assert.Equal("8.00", texts[2].text);

		// After 55 frames, 1.1 s, the fps text reads 50.
		EngineStandIn.RunFrames(55);
		Assert.Equal("fps: 50", texts[4].text);
		Host.NoExceptions();
	}

	[Fact]
	public void TheLevelPickerLoadsTheSceneOfAButtonAndItsReturnGoesBackToTheShowcase()
	{
		EngineStandIn.RegisterScenes("LevelsShowTime", "Level1", "Level2");
		var go = Host.Inactive("Canvas_LevelSelect");
		var picker = go.AddComponent<Levelselect>();
		var scroll = Ui<ScrollRect>("Scroll", go.transform);
		scroll.content = Build.Child(scroll.gameObject, "Content").AddComponent<RectTransform>();
		// Each level button holds a Text child that carries its scene name.
		foreach (var name in new[] { "Level1", "Level2" })
			Ui<Text>("Label", Ui<Button>("Btn" + name, scroll.content).transform).text = name;
		var title = Ui<Text>("Title", go.transform);
		var back = Ui<Button>("BtnReturn", go.transform);
		var group = Ui<ToggleGroup>("Group", go.transform);
		picker.Set("self", go).Set("scroll", scroll).Set("txtTitle", title).Set("btnReturn", back)
			.Set("btnInitSceneName", Ui<Button>("BtnInit", go.transform)).Set("tglGroupCtlMode", group)
			.Set("tgl4Dir", Ui<Toggle>("4", go.transform)).Set("tgl8Dir", Ui<Toggle>("8", go.transform)).Set("tglCircle", Ui<Toggle>("O", go.transform));
		go.SetActive(true);
		EngineStandIn.RunFrames(1);
		// The return button stays hidden until a level is chosen.
		Assert.False(back.gameObject.activeSelf);

		// The second button loads Level2 at once; the title takes its name, the return button
		// shows and the scroll list hides.
		scroll.content.GetChild(1).GetComponent<Button>().onClick.Invoke();
		Assert.Equal("Level2", SceneManager.GetActiveScene().name);
		Assert.Equal("Level2", title.text);
		Assert.True(back.gameObject.activeSelf);
		Assert.False(scroll.gameObject.activeSelf);
		// 60 frames later the picker still exists after the load.
		EngineStandIn.RunFrames(60);
		Assert.True(picker);

		// Return loads LevelsShowTime and the picker is destroyed; a destroyed Unity object tests
		// false.
		back.onClick.Invoke();
		EngineStandIn.RunFrames(1);
		Assert.Equal("LevelsShowTime", SceneManager.GetActiveScene().name);
		Assert.False(picker);
		Host.NoExceptions();
	}

	[Fact]
	public void ArrowButtonsStepThroughTheBuildLevelsAndTheMenuButtonGoesToTheShowcase()
	{
		// The build indexes are Launch 0, LevelsShowTime 1, Level1 2, Level2 3, Level3 4 and End
		// 5.
		EngineStandIn.RegisterScenes("Launch", "LevelsShowTime", "Level1", "Level2", "Level3", "End");
		SceneManager.LoadScene("Level1");
		var go = Host.Inactive("Canvas_TestPlayingUI");
		var title = Ui<Text>("Title", go.transform);
		Button prev = Ui<Button>("Prev", go.transform), next = Ui<Button>("Next", go.transform), menu = Ui<Button>("Menu", go.transform);
		go.AddComponent<UIArrowSwitchLevel>().Set("btnPreLvl", prev).Set("btnNextLvl", next).Set("txtTitle", title).Set("btnMenu", menu);
		go.SetActive(true);
		EngineStandIn.RunFrames(20);
		Assert.Equal("Level1", title.text);

		next.onClick.Invoke();
		EngineStandIn.RunFrames(20);
		Assert.Equal("Level2", title.text);
		next.onClick.Invoke();                            // going forward the last level is reached too
		EngineStandIn.RunFrames(20);
		Assert.Equal("Level3", title.text);
		prev.onClick.Invoke();
		prev.onClick.Invoke();
		prev.onClick.Invoke();
		prev.onClick.Invoke();                            // before index 1 comes the last one stepped to
		EngineStandIn.RunFrames(20);
		Assert.Equal("Level3", title.text);
		// The canvas survives every load made by the arrows.
		Assert.True(go);

		// Menu loads LevelsShowTime at once and hides the title.
		menu.onClick.Invoke();
		Assert.Equal("LevelsShowTime", SceneManager.GetActiveScene().name);
		Assert.False(title.gameObject.activeSelf);
		Host.NoExceptions();
	}

	[Fact]
	public void KeysAndAWideSwipeStepLevelsWithWrapAndFiveFingersOpenTheLevelSelect()
	{
		// The build indexes are Launch 0, Level1 1 and LevelsShowTime 2.
		EngineStandIn.RegisterScenes("Launch", "Level1", "LevelsShowTime");
		var manager = Build.Manager();
		var finger = new GameObject("FingerSwitch").AddComponent<FingerSwitchLevel>();
		EngineStandIn.RunFrames(1);
		// After one frame the manager holds the finger switch's object.
		Assert.Same(finger.gameObject, manager.fingerSwitch);

		EngineStandIn.PressKey(KeyCode.Minus);           // before the first scene comes the last
		EngineStandIn.RunFrames(1);
		Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
		EngineStandIn.ReleaseKey(KeyCode.Minus);
		EngineStandIn.PressKey(KeyCode.Equals);          // after the last comes the first
		EngineStandIn.RunFrames(1);
		Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
		EngineStandIn.ReleaseKey(KeyCode.Equals);

		EngineStandIn.Touch(0, new Vector2(100f, 300f), TouchPhase.Began);
		EngineStandIn.RunFrames(1);
		EngineStandIn.Touch(0, new Vector2(900f, 300f), TouchPhase.Ended);   // too short: 800 < 80% of 1280
		EngineStandIn.RunFrames(2);
		Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
		EngineStandIn.Touch(0, new Vector2(100f, 300f), TouchPhase.Began);
		EngineStandIn.RunFrames(1);
		// A swipe from 100 to 1200 covers 1100 px, more than 80% of 1280 (1024 px), so it steps
		// from index 0 to Level1.
		EngineStandIn.Touch(0, new Vector2(1200f, 300f), TouchPhase.Ended);
		EngineStandIn.RunFrames(2);
		Assert.Equal("Level1", SceneManager.GetActiveScene().name);

		for (int i = 0; i < 5; i++) EngineStandIn.Touch(i, new Vector2(100f * i, 300f), TouchPhase.Began);
		EngineStandIn.RunFrames(10);                      // held: one load
		// The loads so far are LevelsShowTime from Minus, Launch from Equals, Level1 from the
		// swipe and LevelsShowTime from five fingers; the finger switch survives them all.
		Assert.Equal(new[] { "LevelsShowTime", "Launch", "Level1", "LevelsShowTime" }, EngineStandIn.LoadedScenes);
		Assert.True(finger);
		var picker = new GameObject("Canvas_LevelSelect");   // kept across loads as the picker keeps itself
		UnityEngine.Object.DontDestroyOnLoad(picker);
		// All five fingers are lifted and 50 frames pass before the next key press.
		for (int i = 0; i < 5; i++) EngineStandIn.Touch(i, Vector2.zero, TouchPhase.Ended);
		EngineStandIn.RunFrames(50);
		EngineStandIn.PressKey(KeyCode.Equals);          // switching away removes it
		EngineStandIn.RunFrames(1);
		Assert.False(picker);
		Host.NoExceptions();
	}

	// ---- zones and settings ----

	[Fact]
	public void FourDirectionZonesCountNestedEntriesAndWallLightAndQrCodeFollowQualityAndLanguage()
	{
		var manager = Build.Manager();
		var player = Build.Player(new Vector2(-5f, 0f));
		// ZoneA spans x -2 to 2 and ZoneB spans x 0 to 4, both over y -1 to 1, so they overlap
		// between x 0 and 2.
		Build.Area<ChangeControlMode>("ZoneA", new Vector2(0f, 0f), new Vector2(4f, 2f));
		Build.Area<ChangeControlMode>("ZoneB", new Vector2(2f, 0f), new Vector2(4f, 2f));
		EngineStandIn.RunFrames(2);
		// At x -5 the player is in neither zone, so the count is 0.
		Assert.Equal(0, player.m_StateEffect.FourDirectionState);
		// At x 1 the player is inside both zones, so the count is 2.
		player.transform.position = new Vector3(1f, 0f, 0f);
		EngineStandIn.RunFrames(2);
		Assert.Equal(2, player.m_StateEffect.FourDirectionState);
		// At x 3.5 the player is only in ZoneB, so the count is 1.
		player.transform.position = new Vector3(3.5f, 0f, 0f);
		EngineStandIn.RunFrames(2);
		Assert.Equal(1, player.m_StateEffect.FourDirectionState);

		var light = Build.Child(new GameObject("Wall"), "Light");
		// With low quality set, the wall light is hidden.
		manager.isHighQuality = false;
		Host.Inactive("WallLight").AddComponent<WallLight>().Set("wallLight", light).gameObject.SetActive(true);
		var qr = new GameObject[4];
		for (int i = 0; i < 4; i++) qr[i] = new GameObject("QR" + i);
		// Under English this first switch shows the Facebook code and hides the WeChat one; under
		// Simplified Chinese the second switch does the opposite, which gives false, true, true,
		// false.
		var qrSwitch = Host.Inactive("QRSwitch").AddComponent<QRSwitch>().Set("qrWechat", qr[0]).Set("qrFacebook", qr[1]);
		qrSwitch.gameObject.SetActive(true);
		EngineStandIn.RunFrames(1);
		EngineStandIn.SystemLanguage = SystemLanguage.ChineseSimplified;   // a host setting the reset keeps: set back below
		// The language is restored in finally, so later tests see English even if this setup
		// throws.
		try
		{
			Host.Inactive("QRSwitch").AddComponent<QRSwitch>().Set("qrWechat", qr[2]).Set("qrFacebook", qr[3]).gameObject.SetActive(true);
			EngineStandIn.RunFrames(1);
		}
		finally { EngineStandIn.SystemLanguage = SystemLanguage.English; }
		Assert.False(light.activeSelf);
		Assert.Equal(new[] { false, true, true, false }, qr.Select(q => q.activeSelf));
		Host.NoExceptions();
	}
}

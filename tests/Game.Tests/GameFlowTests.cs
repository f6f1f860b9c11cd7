/*
 * Tests the game's flow: launch through the loading mask into the menu, the menu tap that starts
 * the movie or a saved level, and level exits that save progress. Each test class's constructor
 * resets the host, registers the scene names and builds the loading-mask prefab before any manager
 * exists. Tests advance frames by hand, then check the active or loaded scenes, the manager's
 * state, archive entries and analytics events.
 */
using UnityEngine;
using Xunit;

public class GameFlowTests
{
	public GameFlowTests()
	{
		Host.Reset();
		EngineStandIn.RegisterScenes("Launch", "Menu", "Movie", "Level1");
		// The launch test expects a CanvasLoading instance in the scene after its first frame, so
		// the prefab must be in place first.
		Build.MaskPrefab<CanvasLoading>("Canvas_Loading", "mask", false);
	}

	[Fact]
	public void LaunchGoesThroughTheLoadingMaskIntoTheMenuWithInputOffMeanwhile()
	{
		var manager = Build.Manager("Release");
		EngineStandIn.SetSceneContents("Menu", () => Build.Player(Vector2.zero));
		EngineStandIn.RunFrames(1);
		Assert.Equal(GameManager.GameStatus.Logo, manager.state);

		var mask = Object.FindObjectOfType<CanvasLoading>();
		Assert.NotNull(mask);
		// Sixty frames on, the active scene is still Launch, so the menu load has not finished
		// yet.
		EngineStandIn.RunFrames(60);
		Assert.Equal("Launch", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

		Assert.True(EngineStandIn.RunUntil(() => manager.state == GameManager.GameStatus.Menu, 200));
		Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		// A player in the loaded scene wakes under the mask and does not walk until it has vanished.
		var player = Object.FindObjectOfType<PlayerController>();
		// The key is held from before the mask vanishes, so a position still at the origin
		// afterwards shows the player ignored input meanwhile.
		EngineStandIn.PressKey(KeyCode.RightArrow);
		Assert.True(EngineStandIn.RunUntil(() => !mask.gameObject.activeSelf, 200));
		Assert.Equal(Vector2.zero, (Vector2)player.transform.position);
		// Once hidden, the mask no longer reports itself ready.
		Assert.False(mask.isMaskReady);
		Host.NoExceptions();
	}
}

public class StartAndLevelTests
{
	public StartAndLevelTests()
	{
		Host.Reset();
		EngineStandIn.RegisterScenes("Launch", "Menu", "Movie", "Level1", "Level2");
		Build.MaskPrefab<CanvasLoading>("Canvas_Loading", "mask", false);
	}

	/// <summary>
	/// Gives the new CanvasMenu one frame to start, then presses and releases mouse button 0 a
	/// frame apart.
	/// </summary>
	static void TapMenu()
	{
		new GameObject("Canvas_Menu").AddComponent<CanvasMenu>();
		EngineStandIn.RunFrames(1);
		EngineStandIn.PressMouse(0);
		EngineStandIn.RunFrames(1);
		EngineStandIn.ReleaseMouse(0);
	}

	[Fact]
	public void FirstTapStartsTheMovieAndSavesTheInstallFlag()
	{
		var manager = Build.Manager();
		// A fresh archive counts as a new install, so the first tap leads to Movie.
		Assert.False(manager.isNotNewInstall);
		TapMenu();
		Assert.True(EngineStandIn.RunUntil(() => EngineStandIn.LoadedScenes.Count > 0, 300));
		Assert.Equal("Movie", EngineStandIn.LoadedScenes[0]);
		Assert.Contains(EngineStandIn.AnalyticsEvents, e => e.Key == "Accompolished" && (string)e.Value["levelName"] == "Init");

		bool saved = false;
		// The flag is passed by ref with false as its start value, so a true result can only come
		// from a saved entry.
		manager.archive.Load("isNotNewInstall", ref saved);
		Assert.True(saved);
		Host.NoExceptions();
	}

	[Fact]
	public void TapGoesToTheSavedLevelOfTheModeInPlay()
	{
		var manager = Build.Manager();
		// Each mode has a different saved level, so the scene that loads shows which mode was
		// read: Challange gives Level1.
		manager.archive.Save(ConstValues.ArchiveName.TALE_LEVEL_NAME, "Level2");
		manager.archive.Save("Challange_Level", "Level1");
		manager.processMode = GameManager.GameProcessMode.Challange;
		Levels();
		TapMenu();
		Assert.True(EngineStandIn.RunUntil(() => EngineStandIn.LoadedScenes.Count > 0, 300));
		Assert.Equal("Level1", EngineStandIn.LoadedScenes[0]);

		manager.processMode = GameManager.GameProcessMode.Tale;
		// Calling StartGame directly in Tale mode loads a second scene, Level2.
		manager.StartGame();
		Assert.True(EngineStandIn.RunUntil(() => EngineStandIn.LoadedScenes.Count > 1, 300));
		Assert.Equal("Level2", EngineStandIn.LoadedScenes[1]);
		Host.NoExceptions();
	}

	/// <summary>What every level holds: the player and the camera rig.</summary>
	static void Rig()
	{
		Build.Player(Vector2.zero);
		Build.CameraRig();
	}

	/// <summary>
	/// Both levels get a player and camera rig, so whichever one loads has them.
	/// </summary>
	static void Levels()
	{
		EngineStandIn.SetSceneContents("Level2", Rig);
		EngineStandIn.SetSceneContents("Level1", Rig);
	}

	/// <summary>A level with its rig, and the level exit to the right of the player.</summary>
	static LoadLevelArea Level(string next)
	{
		Levels();
		var particle = EngineStandIn.NewPrefab("startTransportParticle");
		particle.AddComponent<ParticleSystem>();
		EngineStandIn.RegisterResource("startTransportParticle", particle);
		Rig();
		// The exit sits 3 units right of the player at the origin, so holding the right arrow
		// walks into it.
		return Build.Area<LoadLevelArea>("LoadLevelArea", new Vector2(3f, 0f), Vector2.one, exit => exit
			.Set("nextLevelName", next).Set("soundTransfer", EngineStandIn.NewAudioClip("transfer")));
	}

	[Fact]
	public void WalkingIntoTheLevelExitSavesProgressAndLoadsTheNextLevel()
	{
		var manager = Build.Manager();
		Level("Level2");
		// Two frames let the player and the exit start before any input arrives.
		EngineStandIn.RunFrames(2);
		EngineStandIn.PressKey(KeyCode.RightArrow);
		Assert.True(EngineStandIn.RunUntil(() => EngineStandIn.LoadedScenes.Count > 0, 400));
		EngineStandIn.ReleaseKey(KeyCode.RightArrow);
		Assert.Equal("Level2", EngineStandIn.LoadedScenes[0]);
		EngineStandIn.RunFrames(150);
		Assert.Equal(GameManager.GameStatus.Run, manager.state);

		string progress = "";
		manager.archive.Load(ConstValues.ArchiveName.TALE_LEVEL_NAME, ref progress);
		Assert.Equal("Level2", progress);
		Assert.Contains(EngineStandIn.AnalyticsEvents, e => (string)e.Value["levelName"] == "Launch");
		Host.NoExceptions();
	}

	[Fact]
	public void TheLastLevelSavesLevelOneAsProgressAndGoesToTheMenu()
	{
		var manager = Build.Manager();
		var exit = Level("Menu");
		// Calls the exit's private handler directly without walking; with Menu as the next level,
		// the saved progress goes back to Level1.
		exit.Call("ToNextLevel");
		string progress = "";
		manager.archive.Load(ConstValues.ArchiveName.TALE_LEVEL_NAME, ref progress);
		Assert.Equal("Level1", progress);
		Assert.True(EngineStandIn.RunUntil(() => manager.state == GameManager.GameStatus.Menu, 400));
		Host.NoExceptions();
	}
}

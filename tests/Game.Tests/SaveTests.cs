/*
 * Checks PlayerPrefLoadSave round trips for each value type it takes, what it gives for missing
 * keys, level snapshots of a Mechanism, respawning at a checkpoint, start-up analytics calls, and
 * a licence check that throws and loads no scene. Values are saved under short keys and read back
 * through ref parameters, and the raw PlayerPrefs text is inspected. Level state is captured by
 * SaveGameJit or at level start and brought back by LoadGameJit or RestoreMem.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests
{
	public SaveTests() { Host.Reset(); }

	[Fact]
	public void SavedValuesComeBackAndAreKeptEncrypted()
	{
		GameLoadSave archive = new PlayerPrefLoadSave();
		var target = new GameObject("Target").transform;
		archive.Save("i", 42);
		archive.Save("f", 2.5f);
		archive.Save("b", true);
		archive.Save("s", "Level3");
		archive.Save("v2", new Vector2(1.5f, -2f));
		archive.Save("v3", new Vector3(1f, 2f, 3f));
		// A Transform is saved alongside the values; the load must hand back that same object.
		archive.Save("t", target);

		int i = 0; float f = 0; bool b = false; string s = ""; Vector2 v2 = Vector2.zero; Vector3 v3 = Vector3.zero; Transform t = null;
		archive.Load("i", ref i); archive.Load("f", ref f); archive.Load("b", ref b); archive.Load("s", ref s);
		archive.Load("v2", ref v2); archive.Load("v3", ref v3); archive.Load("t", ref t);
		Assert.Equal((42, 2.5f, true, "Level3"), (i, f, b, s));
		Assert.Equal(new Vector2(1.5f, -2f), v2);
		Assert.Equal(new Vector3(1f, 2f, 3f), v3);
		Assert.Same(target, t);

		var stored = PlayerPrefs.GetString("s");
		Assert.NotEqual("", stored);
		// The raw text under "s" is non-empty yet does not contain "Level3", so the value is not
		// stored as plain text.
		Assert.DoesNotContain("Level3", stored);
		Assert.Equal("", DataSecurityCrypt.DESDecrypt(stored, "00A00B00"));
	}

	[Fact]
	public void MissingKeysReadAsDefaultsAndAMissingTransformIsLeftAsItWas()
	{
		GameLoadSave archive = new PlayerPrefLoadSave();
		// Each local starts at a non-default value so the asserts show Load overwrote it: 7
		// becomes 0, "x" becomes "" and (1, 1) becomes zero.
		int i = 7; string s = "x"; Vector2 v = Vector2.one;
		var t = new GameObject("Kept").transform;
		archive.Load("none", ref i); archive.Load("none", ref s); archive.Load("none", ref v); archive.Load("none", ref t);
		Assert.Equal((0, "", Vector2.zero), (i, s, v));
		// Unlike the value types, the Transform keeps its object when nothing is stored under the
		// key.
		Assert.Equal("Kept", t.name);
	}

	[Fact]
	public void LevelStartSnapshotAndJitSaveRestoreWhatChanged()
	{
		var manager = Build.Manager();
		var piece = new GameObject("Piece").AddComponent<Mechanism>();
		piece.transform.position = new Vector3(1f, 2f, 0f);
		new GameObject("LevelManager").AddComponent<LevelManager>();
		// One frame runs the start-up code; the INIT snapshot restored below holds the position
		// set before it, (1, 2, 0).
		EngineStandIn.RunFrames(1);

		manager.SaveGameJit();
		piece.transform.position = new Vector3(5f, 5f, 0f);
		manager.LoadGameJit();
		// LoadGameJit undoes the move to (5, 5, 0) from the snapshot SaveGameJit took.
		Assert.Equal(new Vector3(1f, 2f, 0f), piece.transform.position);

		piece.transform.position = new Vector3(9f, 9f, 0f);
		piece.RestoreMem(ConstValues.ArchiveName.INIT);
		Assert.Equal(new Vector3(1f, 2f, 0f), piece.transform.position);
		Host.NoExceptions();
	}
}

public class CheckpointTests
{
	public CheckpointTests() { Host.Reset(); }

	[Fact]
	public void DeathRespawnsAtTheLastCheckpointAndResetsItsLevel()
	{
		Build.Manager();
		var player = Build.Player(Vector2.zero);
		var level = new GameObject("Level");
		var wall = Build.Child(level, "Wall");
		wall.SetActive(false);
		wall.AddComponent<BoxCollider2D>();
		var w = wall.AddComponent<Wall>();
		w.Set("hp", 1f).Set("fullHp", 1f);
		w.anim = wall.AddComponent<Animator>();
		Build.Child(wall, "Injure").AddComponent<InjureModule>();
		wall.SetActive(true);
		var bullet = new GameObject("Bullet");
		bullet.tag = "Bullet";
		// The site is a unit square around (0.5, 0), covering the player at the origin, and lists
		// the level to reset.
		var site = Build.Area<ReliveSite>("ReliveSite", new Vector2(0.5f, 0f), Vector2.one, r => r.Set("resetLevels", new[] { level.transform }), "Relive");
		// Two frames let the overlap register the site as the player's reliveSite.
		EngineStandIn.RunFrames(2);
		Assert.Same(site, player.reliveSite);

		w.Death();
		// Moving the player to x = 6 means only a respawn can bring it to (0.5, 0).
		player.transform.position = new Vector3(6f, 0f, 0f);
		player.MeetEnemyDeath();
		// Up to 400 frames, 8 s, for death, respawn and the return to Idle.
		Assert.True(EngineStandIn.RunUntil(() => player.currentActiveState == Base.ActiveState.Idle, 400));
		Assert.Equal(new Vector2(0.5f, 0f), (Vector2)player.transform.position);
		Assert.NotEqual(Base.ActiveState.Death, w.currentActiveState);
		Assert.True(w.m_Collider.enabled);
		// The object tagged Bullet is switched off by the respawn.
		Assert.False(bullet.activeSelf);
		Host.NoExceptions();
	}
}

public class AnalyticsAndLicenceTests
{
	public AnalyticsAndLicenceTests() { Host.Reset(); }

	[Fact]
	public void LaunchTracksInstallAndSessionAndLevelsAreReported()
	{
		Build.Manager();
		EngineStandIn.RunFrames(1);
		// One frame of start-up makes exactly these three calls in this order.
		Assert.Equal(new[] { "activate", "trackInstall", "trackSession" }, EngineStandIn.FoxCalls);
		LPAnalysis.UploadAccompolishedLevel("Level1");
		Assert.Equal("Level1", EngineStandIn.AnalyticsEvents.Last().Value["levelName"]);
	}

	[Fact]
	public void TheLicenceCheckRefusesAndStartsNothing()
	{
		EngineStandIn.RegisterScenes("Launch", "Menu", "Movie");
		Build.MaskPrefab<CanvasLoading>("Canvas_Loading", "mask", false);
		var manager = Build.Manager();
		var sdk = new GameObject("SDK").AddComponent<Immersion.SDK>();
		// The check throws, and 150 frames (3 s) later no scene has been loaded.
		Assert.ThrowsAny<System.Exception>(() => sdk.CheckLicenseToStartGame());
		EngineStandIn.RunFrames(150);
		Assert.Empty(EngineStandIn.LoadedScenes);
		Assert.Contains("com.unity3d.player.UnityPlayer.currentActivity", EngineStandIn.JniCalls);
		Host.NoExceptions();
	}
}

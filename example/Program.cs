/*
 * Builds a small game world in code and drives it frame by frame. Scene names and named prefabs
 * are registered first, and each scene gets a delegate that builds its objects when it loads. A
 * GameManager is configured before it becomes active. Main then alternates input with Step, which
 * runs frames and prints the frame, the GameManager state, the active scene and the Player and
 * CameraControl positions, followed by any new log lines that begin with "Exception". Fields that
 * are not public are written through Set, which searches the type hierarchy by reflection.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start. It does the engine's part and no more: the build's scenes, the prefabs the game loads by name on its way
/// into a level (built from the game's own components), the GameManager of the first scene in Release mode; then it
/// runs frames, feeds a tap and arrow keys, and prints what the game did.
/// </summary>
static class Program
{
	static void Main()
	{
		EngineStandIn.RegisterScenes("Launch", "Menu", "Movie", "Level1", "Level2", "LevelsShowTime");
		EngineStandIn.RegisterResource("Canvas_Loading", Mask<CanvasLoading>("Canvas_Loading", "mask", false));
		EngineStandIn.RegisterResource("Canvas_CameraMask", Mask<Canvas_CameraMask>("Canvas_CameraMask", "masks", true));
		EngineStandIn.RegisterResource("Player_V02", Player());
		EngineStandIn.RegisterResource("Main_Camera", MainCamera());
		var particle = EngineStandIn.NewPrefab("startTransportParticle");
		particle.AddComponent<ParticleSystem>();
		EngineStandIn.RegisterResource("startTransportParticle", particle);
		EngineStandIn.SetSceneContents("Menu", () => new GameObject("Canvas_Menu").AddComponent<CanvasMenu>());
		EngineStandIn.SetSceneContents("Movie", Movie);
		// Each level's exit leads to the scene passed in, so play runs Level1, then Level2, then
		// Menu.
		EngineStandIn.SetSceneContents("Level1", () => Level("Level2"));
		EngineStandIn.SetSceneContents("Level2", () => Level("Menu"));

		var manager = new GameObject("GameManager");
		// Kept inactive so its Awake does not run yet; activating it afterwards runs Awake with
		// manageMode already set to Release.
		manager.SetActive(false);
		// GameManageMode is a nested type reached by reflection, so the value is parsed from its
		// name.
		Set(manager.AddComponent<GameManager>(), "manageMode", Enum.Parse(typeof(GameManager).GetNestedType("GameManageMode", Flags), "Release"));
		manager.SetActive(true);

		Step("launch", 1);
		Step("logo, loading mask, menu", 300);
		// The mouse button stays down for exactly one frame before it is released.
		EngineStandIn.PressMouse(0);
		Step("tap on the menu", 1);
		EngineStandIn.ReleaseMouse(0);
		Step("start", 400);
		// Each arrow is held for 40 frames and then released for 50 before the next key.
		foreach (var key in new[] { KeyCode.UpArrow, KeyCode.RightArrow })
		{
			EngineStandIn.PressKey(key);
			Step("hold " + key, 40);
			EngineStandIn.ReleaseKey(key);
			Step("release " + key, 50);
		}
		Step("through the level exit", 400);
		Console.WriteLine("scenes loaded: " + string.Join(", ", EngineStandIn.LoadedScenes));
		Application.Quit();
	}

	const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;

	static void Step(string what, int frames)
	{
		EngineStandIn.RunFrames(frames);
		var player = GameObject.FindGameObjectWithTag("Player");
		var camera = GameObject.FindGameObjectWithTag("CameraControl");
		// An absent or destroyed object tests false, so its position prints as "-".
		Console.WriteLine("{0,-28} frame {1,4}  state {2,-5} scene {3,-7} player {4,-16} camera {5}", what, EngineStandIn.Frame,
			GameManager.Instance.state, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name,
			player ? player.transform.position.ToString() : "-", camera ? camera.transform.position.ToString() : "-");
		// logged survives between calls, so each log entry is scanned once and only entries added
		// since the last Step can print.
		for (; logged < EngineStandIn.Log.Count; logged++)
		{
			if (EngineStandIn.Log[logged].StartsWith("Exception")) Console.WriteLine(EngineStandIn.Log[logged]);
		}
	}

	static int logged;

	static T Set<T>(T target, string field, object value)
	{
		// GetField with DeclaredOnly is asked of each class up the chain, so a private field
		// declared in a base class is found too. The first match wins, and an unknown name changes
		// nothing.
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(field, Flags | System.Reflection.BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); break; }
		}
		// Returning the target lets calls chain, as in Level, where two fields of one
		// LoadLevelArea are set in a single expression.
		return target;
	}

	/// <summary>A canvas whose component holds its full-screen mask image(s).</summary>
	static GameObject Mask<T>(string name, string field, bool array) where T : MonoBehaviour
	{
		var prefab = EngineStandIn.NewPrefab(name);
		var image = new GameObject("Mask");
		image.transform.SetParent(prefab.transform);
		var img = image.AddComponent<Image>();
		// The mask starts as fully transparent black.
		img.color = new Color(0f, 0f, 0f, 0f);
		// The field receives either a one-element Image array or the Image itself, depending on
		// array.
		Set(prefab.AddComponent<T>(), field, array ? (object)new[] { img } : img);
		return prefab;
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static GameObject Player()
	{
		var prefab = EngineStandIn.NewPrefab("Player_V02");
		prefab.tag = "Player";
		// The layer is looked up by name, so it depends on the project defining a "Player" layer.
		prefab.layer = LayerMask.NameToLayer("Player");
		prefab.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
		prefab.AddComponent<Rigidbody2D>();
		var player = prefab.AddComponent<PlayerController>();
		Set(player, "hp", 3f);
		Set(player, "fullHp", 3f);
		player.maxSpeed = 5f;
		player.friction = 50f;
		player.minSpeed = 1f;
		player.anim = prefab.AddComponent<Animator>();
		player.shadowAnim = Child(prefab, "Shadow").AddComponent<Animator>();
		player.runSmoke = Child(prefab, "RunSmoke").AddComponent<ParticleSystem>();
		prefab.AddComponent<InputUnit>();
		Child(prefab, "Audio").AddComponent<PlayerAudioUnit>();
		Child(prefab, "Injure").AddComponent<InjureModule>();
		Child(prefab, "AreaDetect").AddComponent<AreaDetectUnit>();
		return prefab;
	}

	static GameObject MainCamera()
	{
		var prefab = EngineStandIn.NewPrefab("Main_Camera");
		prefab.tag = "CameraControl";
		prefab.AddComponent<CameraControl>().anim = prefab.AddComponent<Animator>();
		var camera = Child(prefab, "Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		return prefab;
	}

	/// <summary>The cut-scene: one timed content whose event loads the first level.</summary>
	static void Movie()
	{
		SceneCamera();
		var movie = new GameObject("MovieControl");
		// Inactive while contents is filled, so MovieControl starts with its single entry already
		// in place.
		movie.SetActive(false);
		var control = movie.AddComponent<MovieControl>();
		var contentType = typeof(MovieControl).GetNestedType("MovieContent", Flags);
		var contents = Array.CreateInstance(contentType, 1);
		object content = Activator.CreateInstance(contentType);
		var evt = new UnityEngine.Events.UnityEvent();
		// Registered as a persistent listener, so invoking the event calls LoadLevel on this
		// control with "Level1".
		EngineStandIn.AddPersistentListener(evt, control, "LoadLevel", "Level1");
		contentType.GetField("duration").SetValue(content, 1f);
		contentType.GetField("evt").SetValue(content, evt);
		contents.SetValue(content, 0);
		Set(control, "contents", contents);
		movie.SetActive(true);
	}

	static void SceneCamera()
	{
		var camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
	}

	/// <summary>A level: its camera, its map boundary (x -6..4, y -3..3), its level manager, a relive site where the
	/// player starts and, to its right, the exit to the next level.</summary>
	static void Level(string next)
	{
		SceneCamera();
		var boundary = new GameObject("MapBoundary");
		boundary.tag = "MapBoundary";
		foreach (var edge in new[] { new Vector3(-6f, 0f), new Vector3(4f, 0f), new Vector3(0f, 3f), new Vector3(0f, -3f) })
			Child(boundary, "Edge").transform.position = edge;
		new GameObject("LevelManager").AddComponent<LevelManager>();
		var relive = new GameObject("ReliveSite");
		relive.tag = "Relive";
		relive.transform.position = new Vector3(2f, 1f, 0f);
		relive.AddComponent<BoxCollider2D>().isTrigger = true;
		relive.AddComponent<ReliveSite>();
		var exit = new GameObject("LoadLevelArea");
		// Inactive until nextLevelName and soundTransfer are set, so LoadLevelArea is enabled with
		// both already in place.
		exit.SetActive(false);
		exit.transform.position = new Vector3(6f, 5f, 0f);
		exit.AddComponent<BoxCollider2D>().isTrigger = true;
		Set(Set(exit.AddComponent<LoadLevelArea>(), "nextLevelName", next), "soundTransfer", EngineStandIn.NewAudioClip("transfer"));
		exit.SetActive(true);
	}
}

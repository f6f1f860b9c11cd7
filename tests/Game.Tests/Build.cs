using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The objects the game's scenes and prefabs hold, built from the game's own components with the fields a scene would
/// give them (as the start builds them).
/// </summary>
public static class Build
{
	/// <summary>A GameManager as the first scene holds it (Develop mode unless said), awake at once.</summary>
	public static GameManager Manager(string mode = "Develop")
	{
		var go = Host.Inactive("GameManager");
		var manager = go.AddComponent<GameManager>();
		var modeType = typeof(GameManager).GetNestedType("GameManageMode", System.Reflection.BindingFlags.NonPublic);
		manager.Set("manageMode", Enum.Parse(modeType, mode));
		Host.SetStatic(typeof(GameManager), "instance", null);
		go.SetActive(true);
		return manager;
	}

	/// <summary>A canvas prefab whose component holds its mask image(s).</summary>
	public static GameObject MaskPrefab<T>(string name, string field, bool array) where T : MonoBehaviour
	{
		var prefab = EngineStandIn.NewPrefab(name);
		var image = new GameObject("Mask");
		image.transform.SetParent(prefab.transform);
		var img = image.AddComponent<Image>();
		img.color = new Color(0f, 0f, 0f, 0f);
		prefab.AddComponent<T>().Set(field, array ? (object)new[] { img } : img);
		EngineStandIn.RegisterResource(name, prefab);
		return prefab;
	}

	public static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>The player as its prefab holds it: body, collider, animators, input, audio, injure and area units.</summary>
	public static PlayerController Player(Vector2 position, float hp = 3f)
	{
		var go = Host.Inactive("Player");
		go.tag = "Player";
		go.layer = LayerMask.NameToLayer("Player");
		go.transform.position = position;
		go.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
		go.AddComponent<Rigidbody2D>();
		var player = go.AddComponent<PlayerController>();
		player.Set("hp", hp).Set("fullHp", hp);
		player.maxSpeed = 5f;
		player.friction = 50f;
		player.minSpeed = 1f;
		player.anim = go.AddComponent<Animator>();
		player.shadowAnim = Child(go, "Shadow").AddComponent<Animator>();
		player.runSmoke = Child(go, "RunSmoke").AddComponent<ParticleSystem>();
		go.AddComponent<InputUnit>();
		Child(go, "Audio").AddComponent<PlayerAudioUnit>();
		Child(go, "Injure").AddComponent<InjureModule>();
		Child(go, "AreaDetect").AddComponent<AreaDetectUnit>();
		go.SetActive(true);
		return player;
	}

	/// <summary>The level's camera rig: CameraControl (tag "CameraControl") with its animator, the camera below it (tag
	/// "MainCamera"), and the Canvas_CameraMask prefab its Awake loads. AudioMgr plays from it.</summary>
	public static CameraControl CameraRig()
	{
		MaskPrefab<Canvas_CameraMask>("Canvas_CameraMask", "masks", true);
		var go = Host.Inactive("Main_Camera");
		go.tag = "CameraControl";
		var control = go.AddComponent<CameraControl>();
		control.anim = go.AddComponent<Animator>();
		Child(go, "Camera").AddComponent<Camera>().tag = "MainCamera";
		go.SetActive(true);
		return control;
	}

	/// <summary>A trigger box at a position, with the component T set up by the given action before it wakes.</summary>
	public static T Area<T>(string name, Vector2 position, Vector2 size, Action<T> setup = null, string tag = "Untagged") where T : Component
	{
		var go = Host.Inactive(name);
		go.tag = tag;
		go.transform.position = position;
		var box = go.AddComponent<BoxCollider2D>();
		box.size = size;
		box.isTrigger = true;
		var c = go.AddComponent<T>();
		setup?.Invoke(c);
		go.SetActive(true);
		return c;
	}
}

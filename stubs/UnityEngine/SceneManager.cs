// Stand-in for the Unity engine (not rebuilt): scenes. Scene files are not written: the host registers the build's scene
// names in order (and may build a scene's objects); a load destroys every root object not kept by DontDestroyOnLoad, makes
// the named scene active (empty unless the host builds its objects),
// finishes an async load a frame later, then sends OnLevelWasLoaded to the objects that remain.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class SceneSystem
	{
		internal static readonly List<string> buildScenes = new List<string>();
		internal static readonly List<string> loaded = new List<string>();
		internal static readonly Dictionary<string, System.Action> contents = new Dictionary<string, System.Action>();
		internal static Scene active = new Scene { name = "", buildIndex = -1 };

		internal static void Load(int index)
		{
			EngineCore.DestroyAllExceptKept();
			active = new Scene { name = buildScenes[index], buildIndex = index };
			loaded.Add(active.name);
			if (contents.TryGetValue(active.name, out var build)) build();
			foreach (var b in EngineCore.Components<MonoBehaviour>().Where(b => b.gameObject.activeInHierarchy).ToArray())
			{
				EngineCore.Call(b, "OnLevelWasLoaded", index);
			}
		}

		internal static void Reset()
		{
			buildScenes.Clear();
			loaded.Clear();
			contents.Clear();
			active = new Scene { name = "", buildIndex = -1 };
			Resources.registered.Clear();
		}
	}

	public static partial class EngineStandIn
	{
		/// <summary>The build's scenes in order; the first becomes the active one, as at launch.</summary>
		public static void RegisterScenes(params string[] names)
		{
			SceneSystem.buildScenes.Clear();
			SceneSystem.buildScenes.AddRange(names);
			SceneSystem.active = new Scene { name = names[0], buildIndex = 0 };
		}

		/// <summary>What a scene file would hold: the host builds those objects, from the game's own components, when the
		/// scene loads (before OnLevelWasLoaded).</summary>
		public static void SetSceneContents(string scene, System.Action build) { SceneSystem.contents[scene] = build; }

		/// <summary>Every scene loaded since the reset, in order.</summary>
		public static IReadOnlyList<string> LoadedScenes { get { return SceneSystem.loaded; } }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static int sceneCountInBuildSettings { get { return SceneSystem.buildScenes.Count; } }
		public static Scene GetActiveScene() { return SceneSystem.active; }

		static int IndexOf(string sceneName)
		{
			int i = SceneSystem.buildScenes.IndexOf(sceneName);
			if (i < 0) throw new System.ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
			return i;
		}

		public static void LoadScene(string sceneName) { SceneSystem.Load(IndexOf(sceneName)); }
		public static void LoadScene(int sceneBuildIndex) { SceneSystem.Load(sceneBuildIndex); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(IndexOf(sceneName)); }

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			var op = new AsyncOperation();
			Loader.Run(op, sceneBuildIndex);
			return op;
		}

		/// <summary>Loads at the end of the next frame, so a coroutine waiting on the operation resumes the frame after.</summary>
		class Loader : MonoBehaviour
		{
			internal static void Run(AsyncOperation op, int index)
			{
				var go = new GameObject("[SceneLoader]");
				DontDestroyOnLoad(go);
				go.AddComponent<Loader>().StartCoroutine(Load(op, index, go));
			}

			static System.Collections.IEnumerator Load(AsyncOperation op, int index, GameObject go)
			{
				yield return null;
				SceneSystem.Load(index);
				op.done = true;
				Destroy(go);
			}
		}
	}
}

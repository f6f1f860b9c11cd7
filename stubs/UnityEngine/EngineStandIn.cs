// Stand-in for the Unity engine (not rebuilt): the host side, which only the start and the tests call (nothing in the
// game's scripts does): run frames, reset everything, make prefab assets. The other parts of the stand-in add their own
// host-side members (input, scenes, resources, layers) in their own files.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class EngineStandIn
	{
		/// <summary>Frames run since the last reset.</summary>
		public static int Frame { get { return EngineCore.frame; } }

		/// <summary>Everything logged since the last reset; exceptions thrown by the game's code start with "Exception: ".</summary>
		public static IReadOnlyList<string> Log { get { return Debug.lines; } }

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) EngineCore.RunFrame();
		}

		/// <summary>Runs frames until the condition holds or the frame budget is spent; true if it held.</summary>
		public static bool RunUntil(System.Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				EngineCore.RunFrame();
			}
			return condition();
		}

		/// <summary>Destroys every object and resets time, input, physics, animators, scenes and what the stand-ins recorded.</summary>
		public static void Reset()
		{
			EngineCore.Reset();
			Debug.lines.Clear();
			Application.openedUrls.Clear();
			Application.systemLanguage = SystemLanguage.English;
			AndroidJavaObject.calls.Clear();
			UnityEngine.Analytics.Analytics.events.Clear();
			FoxCalls.Clear();
			EasyTouch.enabled = true;
		}

		/// <summary>A new prefab root: an asset, outside the scene, that gets no messages until instantiated.
		/// Parent its children to it before adding their components.</summary>
		public static GameObject NewPrefab(string name)
		{
			return new GameObject(name, true);
		}
	}
}

// Stand-in for the Unity engine (not rebuilt): the host side for art and scene-set events: blank clips, sprites and
// materials as a scene or prefab would reference them, and the persistent calls of a UnityEvent. Only the start and the
// tests call it.
using UnityEngine.Events;

namespace UnityEngine
{
	public static partial class EngineStandIn
	{
		/// <summary>A clip with no sound; isPlaying lasts its length (or one frame when 0).</summary>
		public static AudioClip NewAudioClip(string name, float length = 0f)
		{
			return new AudioClip { name = name, length = length };
		}

		public static Sprite NewSprite(string name) { return new Sprite { name = name }; }

		public static Material NewMaterial(string name) { return new Material { name = name }; }

		/// <summary>A call as set up in the inspector: Invoke calls the target's public method by name, with the fixed
		/// argument when given, else with the event's own arguments when the method takes them. Kept through Instantiate.</summary>
		public static void AddPersistentListener(UnityEventBase evt, Object target, string methodName, object argument = null)
		{
			evt.AddPersistent(target, methodName, argument);
		}
	}
}

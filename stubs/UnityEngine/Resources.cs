// Stand-in for the Unity engine (not rebuilt): Resources.Load answers with what the host registered under the name (prefabs
// are engine assets, built by the host from the game's own components), else null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			return registered.TryGetValue(path, out var asset) && asset && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}
	}

	public static partial class EngineStandIn
	{
		/// <summary>Serves an asset (a prefab from NewPrefab, a clip, ...) to Resources.Load under this name.</summary>
		public static void RegisterResource(string name, Object asset) { Resources.registered[name] = asset; }
	}
}

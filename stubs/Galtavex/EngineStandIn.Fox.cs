// Stand-in for the Galtavex analytics SDK (not rebuilt): the host side where the start and the tests read what the game tracked.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class EngineStandIn
	{
		/// <summary>The Fox calls made, in order, by name ("activate", "trackInstall", "trackSession").</summary>
		public static readonly List<string> FoxCalls = new List<string>();
	}
}

// Stand-in for the Unity engine (not rebuilt): LayerMask and the game's layer settings (the one layer table that the
// game's code, the start and the tests all read through LayerMask.NameToLayer).
namespace UnityEngine
{
	public struct LayerMask
	{
		/// <summary>
		/// The project's layer settings. 0-5 are the engine's built-in layers; the game's own layers follow from its code:
		/// 10 Player: Monster.cs looks for the player with the mask 1024 (1 &lt;&lt; 10);
		/// 11 Obstacle: Actions.DetectView adds 2048 (1 &lt;&lt; 11) so walls hide the player (1024 | 2048 = 3072), and
		///    MonsterAnimationController stops lunges at 2048; LaserTrace and PlayerSlipMoveEightDirState name "Obstacle";
		/// 12 LaserReflect: ConstValues.LayerName.LASER_REFLECT is 1 &lt;&lt; 12 and LaserInstance names "LaserReflect".
		/// </summary>
		internal static readonly string[] layers = new string[32]
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"", "", "Player", "Obstacle", "LaserReflect", "", "", "",
			"", "", "", "", "", "", "", "",
			"", "", "", "", "", "", "", "",
		};

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		/// <summary>-1 for a name the settings lack.</summary>
		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(layers, layerName);
		}
	}
}

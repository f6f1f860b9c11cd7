// Stand-in for the Galtavex analytics SDK (not rebuilt): sends nothing; it records each call in EngineStandIn.FoxCalls.
namespace Galtavex
{
	public class FoxConfig
	{
		public int androidAppId;
		public string androidAppKey;
		public string androidAppSalt;
	}

	public static class Fox
	{
		public static void activate(FoxConfig config)
		{
			UnityEngine.EngineStandIn.FoxCalls.Add("activate");
		}

		public static void trackInstall()
		{
			UnityEngine.EngineStandIn.FoxCalls.Add("trackInstall");
		}

		public static void trackSession()
		{
			UnityEngine.EngineStandIn.FoxCalls.Add("trackSession");
		}
	}
}

namespace Galtavex.Common
{
	/// <summary>Told when a tracking request finished loading.</summary>
	public interface IFoxTrackListener
	{
		void LoadTrackComplete();
	}
}

// Stand-in for the Unity engine (not rebuilt): the platform the game runs on, fixed as a desktop Linux player (not the
// editor, not mobile) with a 1280x720 screen; OpenURL only records and prints the address; the Android JNI classes are a
// device stand-in whose calls are recorded and answer nothing, so the licence check through them never passes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public enum GraphicsDeviceType { OpenGLCore = 17 }

	public static class Application
	{
		internal static readonly List<string> openedUrls = new List<string>();
		internal static string dataPath = Path.Combine(Path.GetTempPath(), "unity-standin");

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string version { get { return "1.0"; } }
		public static string persistentDataPath { get { return dataPath; } }
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;

		public static void OpenURL(string url)
		{
			openedUrls.Add(url);
			Console.WriteLine("OpenURL: " + url);
		}

		public static void Quit() { PlayerPrefs.Save(); }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static Resolution currentResolution { get { return new Resolution { width = 1280, height = 720 }; } }
		public static int sleepTimeout { get; set; }
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return "Linux 6.1 Debian 12 64bit"; } }
		public static string deviceModel { get { return "PC"; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static GraphicsDeviceType graphicsDeviceType { get { return GraphicsDeviceType.OpenGLCore; } }
		public static string graphicsDeviceName { get { return "Stand-in renderer"; } }
		public static string graphicsDeviceVendor { get { return "none"; } }
	}

	public class AndroidJavaObject : IDisposable
	{
		/// <summary>Every JNI call made, as "Class.method"; none of them reaches a device.</summary>
		internal static readonly List<string> calls = new List<string>();
		internal readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public void Call(string methodName, params object[] args) { calls.Add(className + "." + methodName); }
		public T Call<T>(string methodName, params object[] args) { calls.Add(className + "." + methodName); return default(T); }
		public T GetStatic<T>(string fieldName) { calls.Add(className + "." + fieldName); return default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static partial class EngineStandIn
	{
		public static IReadOnlyList<string> OpenedUrls { get { return Application.openedUrls; } }
		public static IReadOnlyList<string> JniCalls { get { return AndroidJavaObject.calls; } }

		/// <summary>Where PlayerPrefs keeps its file; the start and the tests choose it.</summary>
		public static string PersistentDataPath { get { return Application.dataPath; } set { Application.dataPath = value; PlayerPrefs.Load(); } }

		public static SystemLanguage SystemLanguage { set { Application.systemLanguage = value; } }
		public static IReadOnlyList<KeyValuePair<string, IDictionary<string, object>>> AnalyticsEvents { get { return UnityEngine.Analytics.Analytics.events; } }
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	/// <summary>Records each custom event; sends nothing.</summary>
	public static class Analytics
	{
		internal static readonly List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
			return AnalyticsResult.Ok;
		}
	}
}

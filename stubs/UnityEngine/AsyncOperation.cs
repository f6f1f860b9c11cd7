// Stand-in for the Unity engine (not rebuilt): the handle of an asynchronous operation such as a scene load.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0.9f; } }
	}
}

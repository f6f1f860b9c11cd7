// Stand-in for the Unity engine (not rebuilt): UnityEvent with runtime listeners and the persistent calls a scene would
// carry (none unless the host adds them through EngineStandIn.AddPersistentListener).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>A call set up in the scene: a public method of the target, by name, with an optional fixed argument.</summary>
	[Serializable]
	internal class PersistentCall
	{
		public Object target;
		public string methodName;
		public object argument;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		public int GetPersistentEventCount() { return m_PersistentCalls.Count; }
		public string GetPersistentMethodName(int index) { return m_PersistentCalls[index].methodName; }

		internal void AddPersistent(Object target, string methodName, object argument)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
		}

		/// <summary>Persistent calls run first, then the runtime listeners; an exception in a listener goes up to the caller.</summary>
		protected void InvokePersistent(object[] args)
		{
			foreach (var call in m_PersistentCalls.ToArray())
			{
				if (call.target == null) continue;
				var pass = call.argument != null ? new[] { call.argument } : args;
				var m = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
					.Where(x => x.Name == call.methodName && !x.IsGenericMethod)
					.OrderBy(x => x.GetParameters().Length == pass.Length ? 0 : 1).FirstOrDefault();
				if (m == null) continue;
				try { m.Invoke(call.target, m.GetParameters().Length == pass.Length ? pass : null); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] List<UnityAction> m_Listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { m_Listeners.Add(call); }
		public void RemoveListener(UnityAction call) { m_Listeners.RemoveAll(l => l == call); }

		public void Invoke()
		{
			InvokePersistent(new object[0]);
			foreach (var l in m_Listeners.ToArray()) l();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { m_Listeners.Add(call); }

		public void Invoke(T0 arg0)
		{
			InvokePersistent(new object[] { arg0 });
			foreach (var l in m_Listeners.ToArray()) l(arg0);
		}
	}
}

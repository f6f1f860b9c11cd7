// Stand-in for the Unity engine (not rebuilt): coroutines with their yield instructions, and Invoke, run on simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool finished;
		internal Coroutines.Phase phase;
		internal int afterFrame;
		internal float untilTime;
		internal Func<bool> waitWhile;

		internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }
	}

	internal static class Coroutines
	{
		internal enum Phase { FixedUpdate, Update, EndOfFrame }

		static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			running.Add(co);
			Step(co);
			return co;
		}

		internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var co in running.Where(c => c.owner == (object)owner && which(c)).ToArray())
			{
				co.finished = true;
				running.Remove(co);
			}
		}

		/// <summary>Runs the coroutine until it yields, then records what it waits for.</summary>
		static void Step(Coroutine co)
		{
			while (!co.finished)
			{
				var top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co.finished) return;
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { Finish(co); return; }
					continue;
				}
				var y = top.Current;
				co.waitWhile = null;
				co.untilTime = 0f;
				co.afterFrame = EngineCore.frame;
				co.phase = Phase.Update;
				switch (y)
				{
				case WaitForSeconds w:
					co.untilTime = Time.time + w.seconds;
					break;
				case WaitForEndOfFrame _:
					co.phase = Phase.EndOfFrame;
					co.afterFrame = EngineCore.frame - 1;
					break;
				case WaitForFixedUpdate _:
					// Resumes at the next frame's single FixedUpdate pass in EngineCore.RunFrame,
					// whereas Unity resumes after the next physics step, and a frame there can
					// have several of those or none.
					co.phase = Phase.FixedUpdate;
					break;
				case Coroutine other:
					co.waitWhile = () => !other.finished;
					break;
				case AsyncOperation op:
					co.waitWhile = () => !op.isDone;
					break;
				case CustomYieldInstruction custom:
					co.waitWhile = () => custom.keepWaiting;
					break;
				case IEnumerator nested:
					co.stack.Push(nested);
					continue;
				}
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.finished = true;
			running.Remove(co);
		}

		internal static void Resume(Phase phase)
		{
			foreach (var co in running.ToArray())
			{
				if (co.finished || co.phase != phase || co.afterFrame >= EngineCore.frame) continue;
				if (co.owner == null) { Finish(co); continue; }
				if (co.untilTime > 0f && Time.time + 1e-4f < co.untilTime) continue;
				if (co.waitWhile != null && co.waitWhile()) continue;
				Step(co);
			}
		}

		internal static void Reset() { running.Clear(); }
	}

	internal static class Invokes
	{
		class Entry { public MonoBehaviour owner; public string method; public float time; public float repeat; }

		static readonly List<Entry> entries = new List<Entry>();

		internal static void Add(MonoBehaviour owner, string method, float delay, float repeat)
		{
			entries.Add(new Entry { owner = owner, method = method, time = Time.time + delay, repeat = repeat });
		}

		internal static void Cancel(MonoBehaviour owner, string method)
		{
			entries.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
		}

		internal static void Run()
		{
			foreach (var e in entries.ToArray())
			{
				if (e.time > Time.time + 1e-4f || !entries.Contains(e)) continue;
				if (e.owner == null) { entries.Remove(e); continue; }
				if (e.repeat > 0f) e.time += e.repeat; else entries.Remove(e);
				// Unity logs an error when the named method cannot be called, but here
				// EngineCore.Call just returns false for a name with no method, and nothing is
				// logged.
				if (e.owner.gameObject.activeInHierarchy) EngineCore.Call(e.owner, e.method, null);
			}
		}

		internal static void Reset() { entries.Clear(); }
	}
}

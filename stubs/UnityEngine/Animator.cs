// Stand-in for the Unity engine (not rebuilt): the Animator without a controller asset. It holds parameters and the
// current state of each layer; parameters move no state by themselves. Play changes the state at the next animator tick,
// the host side (EngineStandIn.Animation.cs) moves it as a controller would, and StateMachineBehaviours attached to a
// state name get OnStateEnter/Update/Exit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string name;
		public float length { get; internal set; }
		public float normalizedTime { get; internal set; }

		public bool IsName(string name) { return this.name != null && this.name == name; }
	}

	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		[Serializable]
		internal class Parameter { public int hash; public float value; }

		[Serializable]
		internal class ClipLength { public string state; public float seconds; }

		/// <summary>Kept through Instantiate; a clone gets its own copy of the behaviour on first use, as each
		/// animator does from its controller.</summary>
		[Serializable]
		internal class StateBehaviour
		{
			public string state;
			public StateMachineBehaviour behaviour;
			[NonSerialized] public Animator owner;
		}

		internal class Layer
		{
			public string state;
			public float time;
			public string next;
			public float nextTime;
		}

		List<Parameter> m_Parameters = new List<Parameter>();
		internal List<string> defaultStates = new List<string>();
		internal List<ClipLength> clipLengths = new List<ClipLength>();
		internal List<StateBehaviour> behaviours = new List<StateBehaviour>();
		[NonSerialized] List<Layer> m_Layers = new List<Layer>();

		public float speed = 1f;

		public static int StringToHash(string name)
		{
			// CRC-32 of the UTF-8 bytes.
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}

		Parameter Param(int hash)
		{
			var p = m_Parameters.FirstOrDefault(x => x.hash == hash);
			if (p == null) m_Parameters.Add(p = new Parameter { hash = hash });
			return p;
		}

		public bool GetBool(string name) { return Param(StringToHash(name)).value != 0f; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { return (int)Param(id).value; }
		public float GetFloat(string name) { return Param(StringToHash(name)).value; }
		public void SetBool(string name, bool value) { Param(StringToHash(name)).value = value ? 1f : 0f; }
		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
		public void SetInteger(int id, int value) { Param(id).value = value; }
		public void SetFloat(string name, float value) { Param(StringToHash(name)).value = value; }
		/// <summary>A trigger stays set until the host consumes it (ResetTrigger); GetBool reads it.</summary>
		public void SetTrigger(string name) { SetBool(name, true); }
		public void ResetTrigger(string name) { SetBool(name, false); }

		/// <summary>Leaves the recorder's playback mode, which this stand-in never enters: nothing to do.</summary>
		public void StopPlayback() { }

		Layer GetLayer(int layer)
		{
			while (m_Layers.Count <= layer) m_Layers.Add(new Layer());
			return m_Layers[layer];
		}

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

		/// <summary>Takes effect at the next animator tick, as in the engine. An empty name means the current state;
		/// playing the current state again without a time changes nothing. Ignored on an inactive animator.</summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			if (!isActiveAndEnabled) return;
			var l = GetLayer(Math.Max(layer, 0));
			string target = string.IsNullOrEmpty(stateName) ? (l.next ?? l.state) : stateName;
			if (target == null) return;
			if (target == (l.next ?? l.state) && float.IsNegativeInfinity(normalizedTime)) return;
			l.next = target;
			l.nextTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (layerIndex >= m_Layers.Count || m_Layers[layerIndex].state == null) return new AnimatorStateInfo();
			var l = m_Layers[layerIndex];
			return Info(l.state, l.time);
		}

		AnimatorStateInfo Info(string state, float time)
		{
			var c = clipLengths.LastOrDefault(x => x.state == state);
			return new AnimatorStateInfo { name = state, length = c != null ? c.seconds : 1f, normalizedTime = time };
		}

		internal string CurrentState(int layer) { return layer < m_Layers.Count ? m_Layers[layer].state : null; }

		IEnumerable<StateMachineBehaviour> Behaviours(string state)
		{
			foreach (var e in behaviours.ToArray())
			{
				if (e.state != state || e.behaviour == null) continue;
				if (e.owner != this)
				{
					e.behaviour = Instantiate(e.behaviour);
					e.owner = this;
				}
				yield return e.behaviour;
			}
		}

		/// <summary>Leaves the layer's state and enters the named one, calling the behaviours of both.</summary>
		internal void ChangeState(int layer, string state, float normalizedTime)
		{
			var l = GetLayer(layer);
			l.next = null;
			if (l.state != null)
			{
				var old = Info(l.state, l.time);
				foreach (var b in Behaviours(l.state)) Call(() => b.OnStateExit(this, old, layer));
			}
			l.state = state;
			l.time = normalizedTime;
			var info = Info(state, normalizedTime);
			foreach (var b in Behaviours(state)) Call(() => b.OnStateEnter(this, info, layer));
		}

		static void Call(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		/// <summary>Once a frame after LateUpdate: a state played since the last tick is entered (the default state when
		/// the layer has none), otherwise the current state advances and gets OnStateUpdate.</summary>
		internal void Tick()
		{
			int count = Math.Max(m_Layers.Count, defaultStates.Count);
			for (int i = 0; i < count && isActiveAndEnabled; i++)
			{
				var l = GetLayer(i);
				if (l.next == null && l.state == null && i < defaultStates.Count && !string.IsNullOrEmpty(defaultStates[i]))
				{
					l.next = defaultStates[i];
					l.nextTime = 0f;
				}
				if (l.next != null)
				{
					ChangeState(i, l.next, l.nextTime);
					continue;
				}
				if (l.state == null) continue;
				var info = Info(l.state, l.time);
				if (info.length > 0f) l.time += Time.deltaTime * speed / info.length;
				info.normalizedTime = l.time;
				foreach (var b in Behaviours(l.state)) Call(() => b.OnStateUpdate(this, info, i));
			}
		}

		// Disabling returns the animator to its default states at the next enable, as the engine does by default.
		void OnDisable() { m_Layers.Clear(); }
	}

	internal static class AnimatorSystem
	{
		internal static void Reset() { }

		internal static void Tick()
		{
			foreach (var a in EngineCore.Components<Animator>())
			{
				if (a.isActiveAndEnabled) a.Tick();
			}
		}
	}
}

// Stand-in for the Unity engine (not rebuilt): the object registry, the Unity messages found by name, activation,
// destruction and the frame loop in the engine's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class EngineCore
	{
		internal struct PendingDestroy { public Object target; public float time; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<PendingDestroy> pendingDestroy = new List<PendingDestroy>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static int frame;
		/// <summary>Set while Instantiate builds a clone: no messages until its fields are copied.</summary>
		internal static bool activationHeld;

		/// <summary>Live objects of the scene (assets and destroyed ones left out), active or not.</summary>
		internal static IEnumerable<GameObject> SceneObjects()
		{
			return objects.Where(g => !g.destroyed && !g.isAsset).ToArray();
		}

		internal static IEnumerable<GameObject> Roots { get { return SceneObjects().Where(g => g.transform.parent == null); } }

		/// <summary>Live components of a type on scene objects, active or not.</summary>
		internal static IEnumerable<T> Components<T>() where T : class
		{
			return SceneObjects().SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();
		}

		internal static void MarkAsset(GameObject go)
		{
			go.isAsset = true;
			foreach (var c in go.transform.children) MarkAsset(c.gameObject);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var found)) return found;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && !m.IsGenericMethod).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
				if (found != null) break;
			}
			methods[(type, name)] = found;
			return found;
		}

		/// <summary>Calls a Unity message by name if the component defines it; an exception is logged, as the engine does.</summary>
		internal static bool Call(Component c, string name, object arg)
		{
			var m = FindMethod(c.GetType(), name);
			if (m == null) return false;
			try
			{
				var result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (result is IEnumerator routine && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy)
				{
					Coroutines.Start(mb, routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		/// <summary>Awake then OnEnable, as soon as the component's object is active.</summary>
		internal static void Awaken(Component c)
		{
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			Call(c, "Awake", null);
			if (!c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) Call(c, "OnEnable", null);
		}

		/// <summary>Brings the cached active state of a hierarchy up to date, sending OnEnable/OnDisable and stopping coroutines.</summary>
		internal static void UpdateActive(GameObject go)
		{
			if (activationHeld) return;
			bool now = go.activeInHierarchy;
			if (now != go.activeCached)
			{
				go.activeCached = now;
				foreach (var c in go.components.ToArray())
				{
					if (c.destroyed) continue;
					if (now)
					{
						if (!c.awoken) Awaken(c);
						else if (!(c is Behaviour b) || b.enabled) Call(c, "OnEnable", null);
					}
					else
					{
						if (c.awoken && (!(c is Behaviour b) || b.enabled)) Call(c, "OnDisable", null);
						if (c is MonoBehaviour mb) Coroutines.Stop(mb, r => true);
					}
				}
			}
			foreach (var child in go.transform.children.ToArray()) UpdateActive(child.gameObject);
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (var c in go.components.ToArray()) DestroyComponent(c, go.activeInHierarchy);
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
			}
			else if (obj is Transform t)
			{
				DestroyNow(t.gameObject);
			}
			else if (obj is Component c)
			{
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.components.Remove(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			if (c.awoken && active && (!(c is Behaviour b) || b.enabled)) Call(c, "OnDisable", null);
			if (c.awoken) Call(c, "OnDestroy", null);
			if (c is MonoBehaviour mb) { Coroutines.Stop(mb, r => true); Invokes.Cancel(mb, null); }
			c.destroyed = true;
		}

		/// <summary>Scene change: every root object not kept by DontDestroyOnLoad goes.</summary>
		internal static void DestroyAllExceptKept()
		{
			foreach (var root in Roots.Where(g => !g.keptOnLoad).ToArray()) DestroyNow(root);
		}

		static IEnumerable<MonoBehaviour> RunningBehaviours()
		{
			return Components<MonoBehaviour>().Where(b => b.enabled && b.awoken && b.gameObject.activeInHierarchy).ToArray();
		}

		static void Each(string message, bool startedOnly = true)
		{
			foreach (var b in RunningBehaviours())
			{
				if (b.destroyed || !b.isActiveAndEnabled || (startedOnly && !b.started)) continue;
				Call(b, message, null);
			}
		}

		internal static void RunFrame()
		{
			frame++;
			Time.BeginFrame();
			foreach (var b in RunningBehaviours())
			{
				if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
				b.started = true;
				Call(b, "Start", null);
			}
			// FixedUpdate, the physics step and the FixedUpdate coroutines run exactly once per
			// frame while timeScale is above zero, whereas Unity runs them on a fixed time step,
			// which can give several passes in one frame or none.
			if (Time.timeScale > 0f)
			{
				Each("FixedUpdate");
				PhysicsWorld.Step();
				Coroutines.Resume(Coroutines.Phase.FixedUpdate);
			}
			Each("Update");
			Coroutines.Resume(Coroutines.Phase.Update);
			Invokes.Run();
			Each("LateUpdate");
			AnimatorSystem.Tick();
			Coroutines.Resume(Coroutines.Phase.EndOfFrame);
			foreach (var p in pendingDestroy.ToArray())
			{
				if (p.time > Time.time) continue;
				pendingDestroy.Remove(p);
				DestroyNow(p.target);
			}
			InputState.EndFrame();
		}

		internal static void Reset()
		{
			foreach (var go in objects.ToArray()) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
			objects.Clear();
			pendingDestroy.Clear();
			Coroutines.Reset();
			Invokes.Reset();
			frame = 0;
			Time.Reset();
			Random.Reset();
			PhysicsWorld.Reset();
			AnimatorSystem.Reset();
			InputState.Reset();
			SceneSystem.Reset();
		}
	}
}

// Stand-in for the Unity engine (not rebuilt): Instantiate, which clones a whole hierarchy and copies serialised fields
// as the engine does, pointing references inside the hierarchy at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (ReferenceEquals(original, null) || original.destroyed)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			var rootGo = original as GameObject ?? (original as Component)?.gameObject;
			if (rootGo == null)
			{
				// An object outside any hierarchy is copied shallowly in this stub: lists, arrays
				// and class instances are shared with the original, and unserialised fields come
				// along too. Unity copies only the serialised data, into new instances.
				var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.id = new Object().id;
				copy.name = original.name + "(Clone)";
				return copy;
			}

			var map = new Dictionary<Object, Object>();
			EngineCore.activationHeld = true;
			GameObject cloneRoot;
			try { cloneRoot = CloneObjects(rootGo, map); }
			finally { EngineCore.activationHeld = false; }
			EngineCore.activationHeld = true;
			foreach (var pair in map.ToArray())
			{
				if (!(pair.Key is Component c) || c is Transform) continue;
				CopyFields(c, pair.Value, map);
				if (c is Behaviour b) ((Behaviour)pair.Value).enabled = b.enabled;
			}
			var src = rootGo.transform; var dst = cloneRoot.transform;
			dst.localPosition = src.localPosition; dst.localRotation = src.localRotation; dst.localScale = src.localScale;
			cloneRoot.name = rootGo.name + "(Clone)";
			if (parent != null) dst.SetParent(parent, worldSpace && !position.HasValue);
			if (position.HasValue) { dst.position = position.Value; dst.rotation = rotation.Value; }
			else if (parent == null && src.parent != null) { dst.position = src.position; dst.rotation = src.rotation; }

			EngineCore.activationHeld = false;
			cloneRoot.activeCached = false;
			foreach (var go in map.Values.OfType<GameObject>()) go.activeCached = false;
			EngineCore.UpdateActive(cloneRoot);
			return map[original];
		}

		static GameObject CloneObjects(GameObject original, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(original.name);
			clone.tag = original.tag;
			clone.layer = original.layer;
			if (!original.activeSelf) clone.SetActive(false);
			map[original] = clone;
			// Of a RectTransform's layout, only sizeDelta carries over in this stub; Unity also
			// copies the anchors and pivot.
			if (original.transform is RectTransform rt) clone.UseRectTransform().sizeDelta = rt.sizeDelta;
			map[original.transform] = clone.transform;
			foreach (var c in original.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = clone;
				clone.components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in original.transform.children)
			{
				var t = CloneObjects(child.gameObject, map).transform;
				t.SetParent(clone.transform, false);
				t.localPosition = child.localPosition; t.localRotation = child.localRotation; t.localScale = child.localScale;
			}
			return clone;
		}

		/// <summary>The engine's serialiser never leaves a serialised string, class, array or list field null.</summary>
		internal static void FillSerialised(object target, int depth)
		{
			if (depth > 7 || target.GetType().Assembly == typeof(Object).Assembly) return;
			foreach (var f in Fields(target.GetType(), false))
			{
				var t = f.FieldType;
				if (f.GetValue(target) != null || !Serialisable(t) || typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
				object value;
				if (t == typeof(string)) value = "";
				else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
				else if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) continue;
				else value = Activator.CreateInstance(t, true);
				f.SetValue(target, value);
				if (!t.IsArray && !(value is IList) && !(value is string)) FillSerialised(value, depth + 1);
			}
		}

		static IEnumerable<FieldInfo> Fields(Type type, bool engineType)
		{
			for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					yield return f;
				}
			}
		}

		/// <summary>The engine's own components keep all their state; the game's keep what the engine serialises.</summary>
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
			foreach (var f in Fields(from.GetType(), engineType))
			{
				if (!Serialisable(f.FieldType)) continue;
				f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
		}

		static bool Serialisable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serialisable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialisable(t.GetGenericArguments()[0]);
			if (t.IsGenericType) return false;
			return t.IsSerializable || t.Assembly == typeof(Object).Assembly;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			if (value is Object uo) return map.TryGetValue(uo, out var mapped) ? mapped : uo;
			var t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || value is Delegate) return value;
			if (value is Array arr)
			{
				var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(t);
				foreach (var item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			if (!Serialisable(t)) return null;
			if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return value;
			object result = t.IsValueType ? value : Activator.CreateInstance(t, true);
			CopyFields(value, result, map);
			return result;
		}
	}
}

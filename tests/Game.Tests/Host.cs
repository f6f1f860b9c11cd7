using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What a scene and the engine would do for a test: a clean engine, a fresh save folder, and serialised fields set as
/// the inspector would set them.
/// </summary>
public static class Host
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>Resets the engine stand-in, the game's own statics and PlayerPrefs (in a new temp folder).</summary>
	public static void Reset()
	{
		EngineStandIn.Reset();
		SetStatic(typeof(Immersion.Inputs), "dirMode", null);
		SetStatic(typeof(Immersion.Inputs), "dirType", Immersion.Inputs.DirectionType.None);
		SetStatic(typeof(Immersion.Inputs), "isInputEnable", true);
		foreach (var pool in new[] { "pool", "prefabs" })
		{
			((System.Collections.IDictionary)Field(typeof(PrefabPool), pool).GetValue(null)).Clear();
		}
		EngineStandIn.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	}

	static FieldInfo Field(Type type, string name)
	{
		for (var t = type; t != null; t = t.BaseType)
		{
			var f = t.GetField(name, All | BindingFlags.DeclaredOnly);
			if (f != null) return f;
		}
		throw new MissingFieldException(type.Name, name);
	}

	public static void SetStatic(Type type, string name, object value) { Field(type, name).SetValue(null, value); }

	/// <summary>Sets a serialised (or any) field, private ones included, as the inspector would.</summary>
	public static T Set<T>(this T target, string name, object value)
	{
		Field(target.GetType(), name).SetValue(target, value);
		return target;
	}

	public static TValue Get<TValue>(this object target, string name) { return (TValue)Field(target.GetType(), name).GetValue(target); }

	/// <summary>Calls a method, private ones included, as an animation event or the engine would.</summary>
	public static object Call(this object target, string name, params object[] args)
	{
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var m = t.GetMethod(name, All | BindingFlags.DeclaredOnly);
			if (m != null) return m.Invoke(target, args);
		}
		throw new MissingMethodException(target.GetType().Name, name);
	}

	/// <summary>A new inactive object, so its components can be given their fields before Awake runs.</summary>
	public static GameObject Inactive(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>No exception was thrown by the game's code since the reset.</summary>
	public static void NoExceptions()
	{
		foreach (var line in EngineStandIn.Log) Assert.False(line.StartsWith("Exception: "), line);
	}
}

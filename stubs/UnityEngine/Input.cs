// Stand-in for the Unity engine (not rebuilt): input, answered only from what the host fed in this frame (a device is
// not rebuilt). Key and button edges last one frame; held keys, axes, the mouse and touches stay until changed.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		/// <summary>
		/// Only these key codes exist in this stub, unlike Unity's full KeyCode list; the values
		/// are Unity's own.
		/// </summary>
		None = 0, Q = 113, R = 114, W = 119, Minus = 45, Equals = 61,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Joystick1Button0 = 350, Joystick1Button1 = 351, Joystick1Button2 = 352, Joystick1Button3 = 353,
		Joystick1Button4 = 354, Joystick1Button5 = 355, Joystick1Button6 = 356, Joystick1Button7 = 357
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	/// <summary>
	/// Only these five properties exist in this stub; Unity's Touch also has others, such as
	/// deltaTime, pressure and radius.
	/// </summary>
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		public static bool GetKey(KeyCode key) { return InputState.held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return InputState.down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return InputState.up.Contains(key); }
		public static bool anyKey { get { return InputState.held.Count > 0 || InputState.mouseHeld.Count > 0; } }
		/// <summary>
		/// An axis name that was never set gives 0 in this stub, unlike Unity, which throws an
		/// ArgumentException for an axis that is not set up in the Input Manager.
		/// </summary>
		public static float GetAxis(string axisName) { return InputState.axes.TryGetValue(axisName, out var v) ? v : 0f; }
		public static bool GetMouseButton(int button) { return InputState.mouseHeld.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return InputState.mouseDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return InputState.mouseUp.Contains(button); }
		public static Vector3 mousePosition { get { return InputState.mouse; } }
		public static int touchCount { get { return InputState.touches.Count; } }
		public static Touch GetTouch(int index) { return InputState.touches[index]; }
	}

	internal static class InputState
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static readonly HashSet<int> mouseHeld = new HashSet<int>(), mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly List<Touch> touches = new List<Touch>();
		internal static Vector3 mouse;

		/// <summary>Edges last one frame; a touch that began moves to stationary, one that ended is lifted.</summary>
		internal static void EndFrame()
		{
			down.Clear(); up.Clear(); mouseDown.Clear(); mouseUp.Clear();
			touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touches.Count; i++)
			{
				var t = touches[i];
				if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved) { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; }
				touches[i] = t;
			}
		}

		internal static void Reset()
		{
			EndFrame();
			held.Clear(); mouseHeld.Clear(); axes.Clear(); touches.Clear();
			mouse = Vector3.zero;
		}
	}

	public static partial class EngineStandIn
	{
		/// <summary>Presses a key: GetKeyDown this frame, GetKey until released.</summary>
		public static void PressKey(KeyCode key) { if (InputState.held.Add(key)) InputState.down.Add(key); }
		public static void ReleaseKey(KeyCode key) { if (InputState.held.Remove(key)) InputState.up.Add(key); }
		public static void SetAxis(string axisName, float value) { InputState.axes[axisName] = value; }
		public static void SetMousePosition(Vector3 position) { InputState.mouse = position; }
		public static void PressMouse(int button) { if (InputState.mouseHeld.Add(button)) InputState.mouseDown.Add(button); }
		public static void ReleaseMouse(int button) { if (InputState.mouseHeld.Remove(button)) InputState.mouseUp.Add(button); }

		/// <summary>Touch finger 0..n: Began, then Moved to a new position, then Ended (lifted after that frame).</summary>
		public static void Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			int i = InputState.touches.FindIndex(t => t.fingerId == fingerId);
			var touch = i >= 0 ? InputState.touches[i] : new Touch { fingerId = fingerId, position = position, tapCount = 1 };
			touch.deltaPosition = position - touch.position;
			touch.position = position;
			touch.phase = phase;
			if (i >= 0) InputState.touches[i] = touch; else InputState.touches.Add(touch);
		}
	}
}

// Stand-in for the EasyTouch joystick add-on (not rebuilt): no touch screen exists here; the host moves and releases the stick through EngineStandIn, which raises the joystick's events.
using UnityEngine;

public delegate void JoystickHandler(MovingJoystick move);

/// <summary>What a joystick event reports.</summary>
public class MovingJoystick
{
	public Vector2 joystickAxis;
}

/// <summary>Touch input on or off; while off the joystick raises no events.</summary>
public static class EasyTouch
{
	internal static bool enabled = true;

	public static void SetEnabled(bool enable)
	{
		enabled = enable;
	}
}

/// <summary>The on-screen stick's events.</summary>
public static class EasyJoystick
{
	public static event JoystickHandler On_JoystickMove;
	public static event JoystickHandler On_JoystickTouchUp;
	public static event JoystickHandler On_JoystickMoveEnd;

	internal static void Move(Vector2 axis)
	{
		if (EasyTouch.enabled)
		{
			On_JoystickMove?.Invoke(new MovingJoystick { joystickAxis = axis });
		}
	}

	/// <summary>The finger lifts, then the stick is back at its origin.</summary>
	internal static void Release()
	{
		if (EasyTouch.enabled)
		{
			On_JoystickTouchUp?.Invoke(new MovingJoystick { joystickAxis = Vector2.zero });
			On_JoystickMoveEnd?.Invoke(new MovingJoystick { joystickAxis = Vector2.zero });
		}
	}
}

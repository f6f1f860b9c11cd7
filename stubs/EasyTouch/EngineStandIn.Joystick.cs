// Stand-in for the EasyTouch joystick add-on (not rebuilt): the host side that moves and releases the stick, as a finger on the phone would.
namespace UnityEngine
{
	public static partial class EngineStandIn
	{
		/// <summary>Holds the stick at <paramref name="axis"/> (each component -1..1): raises On_JoystickMove.</summary>
		public static void MoveJoystick(Vector2 axis)
		{
			EasyJoystick.Move(axis);
		}

		/// <summary>Lets go of the stick: raises On_JoystickTouchUp, then On_JoystickMoveEnd.</summary>
		public static void ReleaseJoystick()
		{
			EasyJoystick.Release();
		}
	}
}

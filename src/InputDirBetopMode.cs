using UnityEngine;

/// <summary>
/// Betop gamepad mode: the direction comes from the gamepad's stick through the Horizontal and
/// Vertical axes, normalized like the joystick mode so only the heading is kept.
/// </summary>
public class InputDirBetopMode : InputDirMode
{
    public InputDirBetopMode()
    {
    }

    public override Vector2 GetDirection()
    {
        Vector2 dir = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
        return dir.normalized;
    }
}

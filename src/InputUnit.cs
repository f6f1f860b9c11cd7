using UnityEngine;
using Immersion;

/// <summary>
/// 玩家的输入单元：选择输入模式（手机上用虚拟摇杆，其余平台用键盘），并通过Inputs读取移动方向
/// </summary>
[AddComponentMenu("孤独星球/生物/玩家角色/输入")]
public class InputUnit : MonoBehaviour
{
    /// <summary>
    /// 八方向，从上开始顺时针排列，相反的方向相差4；值也作为动画参数faceDir（4为朝下）
    /// </summary>
    public enum EightDirection
    {
        Up,
        UpRight,
        Right,
        DownRight,
        Down,
        DownLeft,
        Left,
        UpLeft,
        None
    }

    void Awake()
    {
        // Chosen in Awake, so the mode exists before PlayerController.Start enters the idle
        // state, which reads Inputs.GetDirection in its first Update.
        if (Application.isMobilePlatform)
        {
            Inputs.ChangeDirMode(Inputs.DirectionType.Joystick);
        }
        else
        {
            Inputs.ChangeDirMode(Inputs.DirectionType.Keyboard);
        }
    }

    public Vector2 GetInputDir()
    {
        return Inputs.GetDirection();
    }

    public void InputEnable(bool enable)
    {
        if (enable)
        {
            Inputs.EnableInput();
        }
        else
        {
            Inputs.DisableInput();
        }
    }
}

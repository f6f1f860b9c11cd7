/*
 * Static entry point for directional input. It holds one active InputDirMode (keyboard, on-screen
 * joystick or Betop), switches between modes, and gates their output with a global enable flag.
 * ChangeDirMode disables the current mode, creates a new one only when the requested type differs,
 * and enables the result. GetDirection returns zero while input is disabled. A mode must be chosen
 * before GetDirection or SpecialSkillEnable is called, since both call into it directly.
 */
using UnityEngine;

namespace Immersion
{
    //负责处理输入模式以及按键信息输出
    public class Inputs
    {
        //角色输入操作类
        //目前主要负责处理移动的输入
        public enum DirectionType
        {
            None,
            Keyboard,
            Joystick,
            Betop,
        }

        private static bool isInputEnable = true;

        private static bool isJoyActive = true;
        private static Vector2 joyDir = Vector2.zero;

        private static bool isKeyActive = true;

        private static InputDirMode dirMode;
        private static DirectionType dirType;


        private static bool hasBindMoveEvent = false;


        public static void ChangeDirMode(DirectionType type)
        {
            // The old mode is disabled before any switch, which hides its controls and zeroes its
            // state first.
            if (dirMode != null)
            {
                dirMode.DisableInput();
            }

            // Asking for the current type again reuses the existing instance, which is simply
            // re-enabled below.
            if (type != dirType)
            {
                switch (type)
                {
                    case DirectionType.Keyboard:
                        dirMode = new InputDirKeyboardMode();
                        break;
                    case DirectionType.Joystick:
                        dirMode = new InputDirJoystickMode();
                        break;
                    case DirectionType.Betop:
                        dirMode = new InputDirBetopMode();
                        break;
                    default:
                        break;
                }

                dirType = type;
            }

            dirMode.EnableInput();
        }

        public static void EnableInput()
        {
            // With no mode chosen yet, the flag is left as it is. DisableInput below clears it
            // even then.
            if (dirMode == null)
            {
                return;
            }

            dirMode.EnableInput();

            isInputEnable = true;
        }

        public static void DisableInput()
        {
            isInputEnable = false;

            if (dirMode == null)
            {
                return;
            }

            dirMode.DisableInput();
        }

        //获取输入方向
        public static Vector2 GetDirection()
        {
            Vector2 direction = Vector2.zero;
            // While disabled, zero is returned without asking the mode, whatever it holds.
            if (isInputEnable)
            {
                direction = dirMode.GetDirection();
            }
            return direction;
        }

        public static void SpecialSkillEnable(bool enable)
        {
            dirMode.SpecialSkillEnable(enable);
        }
    }

}

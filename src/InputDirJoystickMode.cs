/*
 * Direction source backed by EasyTouch's on-screen joystick. Joystick move events write a
 * normalized direction into a field, and touch-up or return-to-centre events reset it to zero. The
 * joystick and skill-button objects are found by tag, or loaded through ResLoad when the scene has
 * none, and are cached on first use. Enabling or disabling the mode toggles EasyTouch and shows or
 * hides both objects. Disabling also zeroes the stored direction.
 */
using UnityEngine;

public class InputDirJoystickMode : InputDirMode
{
    private Vector2 joyDir;
    private GameObject joystick;
    private GameObject skillBtn;

    public InputDirJoystickMode()
    {
        // The handlers are attached to static events for each instance created.
        EasyJoystick.On_JoystickMove += OnJoystickMove;
        EasyJoystick.On_JoystickTouchUp += OnJoystickMoveEnd;
        EasyJoystick.On_JoystickMoveEnd += OnJoystickMoveToOriginPoint;
    }

    /// <summary>
    /// The finalizer detaches the handlers that the constructor attached.
    /// </summary>
    ~InputDirJoystickMode()
    {
        EasyJoystick.On_JoystickMove -= OnJoystickMove;
        EasyJoystick.On_JoystickTouchUp -= OnJoystickMoveEnd;
        EasyJoystick.On_JoystickMoveEnd -= OnJoystickMoveToOriginPoint;
    }

    private GameObject Joystick
    {
        get
        {
            if (joystick == null)
            {
                // The tag lookup runs only while nothing is cached. If it fails, a prefab is
                // loaded instead.
                joystick = GameObject.FindGameObjectWithTag("MoveJoystick");
            }
            //如果场景不存在Joystick则动态实例化一个。
            if (joystick == null)
            {
                joystick = ResLoad.Load("EasyTouchJoystick");
            }
            return joystick;
        }
    }

    public GameObject SkillBtn
    {
        get
        {
            if (skillBtn == null)
            {
                skillBtn = GameObject.FindGameObjectWithTag("SkillButton");
            }
            if (skillBtn == null)
            {
                skillBtn = ResLoad.Load("Canvas_SkillBtn");
            }
            return skillBtn;
        }
    }

    private void OnJoystickMove(MovingJoystick move)
    {
        // Normalizing gives unit length however far the stick is pushed. For example, an axis of
        // (0.3, 0.4) becomes (0.6, 0.8).
        joyDir = move.joystickAxis.normalized;
    }

    private void OnJoystickMoveEnd(MovingJoystick move)
    {
        joyDir = Vector2.zero;
    }

    private void OnJoystickMoveToOriginPoint(MovingJoystick move)
    {
        joyDir = Vector2.zero;
    }

    public override Vector2 GetDirection()
    {
        return joyDir;
    }

    public override void EnableInput()
    {
        EasyTouch.SetEnabled(true);
        Joystick.SetActive(true);
        SkillBtn.SetActive(true);
    }

    public override void DisableInput()
    {
        // The direction is zeroed so a stick held at the moment of disabling does not keep
        // reporting movement.
        joyDir = Vector2.zero;

        EasyTouch.SetEnabled(false);
        Joystick.SetActive(false);
        SkillBtn.SetActive(false);
    }

    public override void SpecialSkillEnable(bool enable)
    {
        if (enable)
        {
            // This reads the cached field rather than the SkillBtn property, so EnableInput or
            // DisableInput must have run first to fill it.
            skillBtn.GetComponent<Canvas_SpecialBtn>().ShowLinkBtn();
        }
        else
        {
            skillBtn.GetComponent<Canvas_SpecialBtn>().HideLinkBtn();
        }
    }
}

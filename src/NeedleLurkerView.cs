/*
 * Keeps a trap's animators in step with its open state. The constructor sets the stick-out bool
 * from isOpen and subscribes to openEvt and closeEvt, which set it to true or false. anim is
 * checked for null, but anims entries are not, so each one must be assigned.
 */
using UnityEngine;

public class NeedleLurkerView
{
    private NeedleLurker trap;
    /// <summary>
    /// Built from NeedleLurker.Awake, so the starting bool reflects isOpen as serialized, before
    /// Start may open the trap.
    /// </summary>
    public NeedleLurkerView(NeedleLurker trap)
    {
        this.trap = trap;
        BindAnim();
        //初始化动画状态
        if (trap.anim)
        {
            trap.anim.SetBool(ConstValues.MechanismAnimationName.IS_STICK_OUT, trap.isOpen);
        }
        for (int i = 0; i < trap.anims.Length; i++)
        {
            trap.anims[i].SetBool(ConstValues.MechanismAnimationName.IS_STICK_OUT, trap.isOpen);
        }
    }
    private void BindAnim()
    {
        trap.openEvt += OpenAnim;
        trap.closeEvt += CloseAnim;
    }
    private void OpenAnim()
    {
        if (trap.anim)
        {
            trap.anim.SetBool(ConstValues.MechanismAnimationName.IS_STICK_OUT, true);
        }
        for (int i = 0; i < trap.anims.Length; i++)
        {
            trap.anims[i].SetBool(ConstValues.MechanismAnimationName.IS_STICK_OUT, true);

        }
    }
    private void CloseAnim()
    {
        if (trap.anim)
        {
            trap.anim.SetBool(ConstValues.MechanismAnimationName.IS_STICK_OUT, false);
        }
        for (int i = 0; i < trap.anims.Length; i++)
        {
            trap.anims[i].SetBool(ConstValues.MechanismAnimationName.IS_STICK_OUT, false);
        }
    }
}

/*
 * Turns Redirector events into animator calls; the constructor subscribes to rollingEvt and
 * redirectEvt. A catch sets the rolling trigger, and a direction change writes the direction's
 * integer value to DIRECTION and then sets the same trigger.
 */
using UnityEngine;

/// <summary>
/// <see cref="Redirector"/>
/// </summary>
public class RedirectorView
{
    #region 逻辑部分
    private Redirector redirector;
    #endregion

    #region 派发
    /// <summary>
    /// The redirector's anim must be assigned before either event fires.
    /// </summary>
    public RedirectorView(Redirector redirector)
    {
        this.redirector = redirector;
        BindAnim();
    }
    #endregion

    #region 动画绑定
    private void BindAnim()
    {
        redirector.rollingEvt += RollingAnim;
        redirector.redirectEvt += RedirectAnim;
    }
    private void UnbindAnim()
    {
        redirector.rollingEvt -= RollingAnim;
        redirector.redirectEvt -= RedirectAnim;
    }

    private void RollingAnim()
    {
        redirector.anim.SetTrigger(ConstValues.MechanismAnimationName.ROLLING_TRIGGER);
    }
    private void RedirectAnim()
    {
        redirector.anim.SetInteger(ConstValues.MechanismAnimationName.DIRECTION, (int)redirector.shootDir);
        redirector.anim.SetTrigger(ConstValues.MechanismAnimationName.ROLLING_TRIGGER);
    }
    #endregion
}

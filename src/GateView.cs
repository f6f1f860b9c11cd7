/// <summary>
/// View half of a gate: it only listens to the gate's open, close and key events and drives the
/// animators, holding no door state of its own.
/// </summary>
public class GateView
{
    private Gate gate;
    public GateView(Gate gate)
    {
        this.gate = gate;
        // Events are bound before the initial poses are set, so an event raised later always
        // reaches this view.
        BindAnim();
        if (gate.anim)
        {
            gate.anim.SetBool(ConstValues.MechanismAnimationName.IS_OPEN, gate.isOpen);
        }

        if (gate.keyAnim)
        {
            gate.keyAnim.state.SetAnimation(0, "idle", true);
        }
        // Extra door animators of an open gate are jumped to the end of "doorOpen" (normalized
        // time 1), so an already open gate shows fully open on load with no opening motion.
        for (int i = 0; i < gate.anims.Length; i++)
        {
            gate.anims[i].SetBool(ConstValues.MechanismAnimationName.IS_OPEN, gate.isOpen);
            if (gate.isOpen)
            {
                gate.anims[i].Play("doorOpen", 0, 1);
            }
        }
    }
    /// <summary>
    /// The message is matched by its ToString text; an unknown value falls to the default case and
    /// plays nothing.
    /// </summary>
    private void OpenAnim(object msg)
    {
        switch (msg.ToString())
        {
            case "normal":
                NormalOpenAnim();
                break;
            case "instant":
                InstantOpenAnim();
                break;
            case "key":
                KeyOpenAnim();
                break;
            case "code":
                CodeOpenAnim();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 通过钥匙开大门的动画
    /// </summary>
    private void KeyOpenAnim()
    {
        // keyAnim is used without a null check, so a gate opened by key must have a key skeleton
        // assigned.
        gate.keyAnim.state.SetAnimation(0, "insert", false);
        if (gate.anim)
        {
            gate.anim.SetBool(ConstValues.MechanismAnimationName.IS_OPEN, true);
        }
        for (int i = 0; i < gate.anims.Length; i++)
        {
            gate.anims[i].SetBool(ConstValues.MechanismAnimationName.IS_OPEN, true);
        }
    }
    /// <summary>
    /// 瞬间开大门的动画
    /// </summary>
    private void InstantOpenAnim()
    {
        if (gate.anim)
        {
            gate.anim.SetBool(ConstValues.MechanismAnimationName.IS_OPEN, true);
        }
        if (gate.anims.Length > 0)
        {
            for (int i = 0; i < gate.anims.Length; i++)
            {
                gate.anims[i].SetBool(ConstValues.MechanismAnimationName.IS_OPEN, true);
                gate.anims[i].Play("doorOpen", 0, 1);
            }
        }

    }
    /// <summary>
    /// 使用密码开门的动画
    /// </summary>
    private void CodeOpenAnim()
    {
        if (gate.anim != null)
        {
            gate.anim.SetBool(ConstValues.MechanismAnimationName.IS_OPEN, true);
        }
        for (int i = 0; i < gate.anims.Length; i++)
        {
            gate.anims[i].SetBool(ConstValues.MechanismAnimationName.IS_OPEN, true);
        }
    }
    /// <summary>
    /// 打开机关门的动画
    /// </summary>
    private void NormalOpenAnim()
    {
        if (gate.anim)
        {
            gate.anim.SetBool(ConstValues.MechanismAnimationName.IS_OPEN, true);
        }
        for (int i = 0; i < gate.anims.Length; i++)
        {
            gate.anims[i].SetBool(ConstValues.MechanismAnimationName.IS_OPEN, true);
        }
    }
    /// <summary>
    /// 关机关门的动画
    /// </summary>
    private void CloseAnim()
    {
        if (gate.anim != null)
        {
            gate.anim.SetBool(ConstValues.MechanismAnimationName.IS_OPEN, false);
        }
        for (int i = 0; i < gate.anims.Length; i++)
        {
            gate.anims[i].SetBool(ConstValues.MechanismAnimationName.IS_OPEN, false);
        }
    }
    /// <summary>
    /// 打开钥匙锁的动画
    /// </summary>
    private void OpenKeyAnim()
    {
        // This loops the insert clip, while a key open plays it once.
        gate.keyAnim.state.SetAnimation(0, "insert", true);
    }
    /// <summary>
    /// 绑定动画
    /// </summary>
    private void BindAnim()
    {
        if (gate.anim)
        {
            gate.anim.gameObject.SetActive(true);
        }

        gate.openEvt += OpenAnim;
        gate.closeEvt += CloseAnim;
        gate.openKeyEvt += OpenKeyAnim;
    }

}

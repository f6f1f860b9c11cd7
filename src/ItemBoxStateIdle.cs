/*
 * Resting state. On entry it makes the box kinematic and still, and restores the perceive
 * animation if the player is near. While active, it listens for perceive effects and for Lift.
 * Exit removes both subscriptions, so re-entering Idle does not add duplicate handlers.
 */
using UnityEngine;

public class ItemBoxStateIdle : FiniteState
{
    private ItemBox self;

    public override void Init()
    {
        self = subject as ItemBox;
        self.state = ItemBox.State.Idle;
        // With a kinematic body and zero velocity, the box stays put until it is lifted.
        self.m_Rigidbody.isKinematic = true;
        self.m_Rigidbody.velocity = Vector2.zero;
        self.anim.ResetTrigger("toIdle");
        self.anim.ResetTrigger("toPerceive");
        if (self.inPerceiveArea) //在主角靠近时触发
        {
            self.anim.SetTrigger("toPerceive");
        }
        self.affectEvt += Affect;
        self.liftEvt += Lift;
    }

    public override void Exit()
    {
        self.anim.ResetTrigger("toIdle");
        self.anim.ResetTrigger("toPerceive");
        self.affectEvt -= Affect;
        self.liftEvt -= Lift;
    }

    private void Affect(Immersion.EffectType type, Immersion.EffectData data)
    {
        switch (type)
        {
            case Immersion.EffectType.SpecialActPerceive:
                SpecialActPerceiveAffect(data as SpecialActEffectData);
                break;
            default:
                break;
        }
    }
    private void SpecialActPerceiveAffect(SpecialActEffectData data)
    {
        // Both triggers are reset before one is set, so a stale trigger from earlier cannot fire
        // after this one.
        self.anim.ResetTrigger("toIdle");
        self.anim.ResetTrigger("toPerceive");
        if (data.isEnter)
        {
            self.anim.SetTrigger("toPerceive");
        }
        else
        {
            self.anim.SetTrigger("toIdle");
        }

    }

    private void Lift()
    {
        self.ChangeState(ItemBox.State.Lift);
    }
}

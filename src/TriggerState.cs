/*
 * Defines the FiniteState classes a Trigger switch moves through, each applying its effect in Init
 * when entered. The four switch states write switchState. TriggerOn turns IsTriggerOn on with
 * animation and start-up sound, and TriggerOff turns it off with animation. LogicOff turns it off
 * but leaves the animation showing on, and ViewOff plays the off animation without touching
 * IsTriggerOn. The Duration and Instant states set the trigger's type, subscribe to its inEvt,
 * outEvt or affectEvt in Init and unsubscribe in Exit, and they call ChangeState to move between
 * the switch states.
 */
using Immersion;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 逻辑关闭状态
/// </summary>
public class TriggerLogicOffState : FiniteState
{
    private Trigger self;
    public override void Init()
    {
        self = subject as Trigger;
        self.switchState = Trigger.SwitchState.TriggerOff;
        // Off states stop any sound first, so a timer or start-up sound is cut before the retract
        // sound plays.
        if (self.audio)
        {
            self.audio.Stop();
        }
        LogicOff();
    }   
    /// <summary>
    /// 逻辑关闭
    /// </summary>
    private void LogicOff()
    {
        // If the switch is already off, nothing changes and no retract sound plays, though the
        // earlier Stop has still cut any sound.
        if (!self.IsTriggerOn)
        {
            return;
        }
        // The animation is left as it is, so the switch still looks on. TriggerDurationState
        // relies on this while something is still inside.
        self.IsTriggerOn = false;
        if (self.audio)
        {
            self.audio.PlayRetrieve();
        }
    }
}
/// <summary>
/// 关闭状态
/// </summary>
public class TriggerOffState : FiniteState
{
    private Trigger self;
    public override void Init()
    {
        self = subject as Trigger;
        self.switchState = Trigger.SwitchState.TriggerOff;
        if (self.audio)
        {
            self.audio.Stop();
        }
        TriggerOff();
    }    
    /// <summary>
    /// 关闭(动画的切换由对象处理,)
    /// </summary>
    private void TriggerOff()
    {
        if (!self.IsTriggerOn)
        {
            return;
        }
        self.IsTriggerOn = false;
        // Animation and sound follow only a real change from on to off.
        self.view.TriggerOffAnim();
        if (self.audio)
        {
            self.audio.PlayRetrieve();
        }
    }
}
/// <summary>
/// 开启状态
/// </summary>
public class TriggerOnState : FiniteState
{
    private Trigger self;
    public override void Init()
    {
        self = subject as Trigger;
        self.switchState = Trigger.SwitchState.TriggerOn;
        TriggerOn();
    }
    /// <summary>
    /// 开启
    /// </summary>
    private void TriggerOn()
    {
        // If the switch is already on, no animation or sound is replayed.
        if (self.IsTriggerOn)
        {
            return;
        }
        self.IsTriggerOn = true;
        self.view.TriggerOnAnim();
        if (self.audio)
        {
            self.audio.PlayStartUp();
        }
    }   
}
/// <summary>
/// 视觉关闭状态
/// </summary>
public class TriggerViewOffState : FiniteState
{
    private Trigger self;
    public override void Init()
    {
        self = subject as Trigger;
        // Only the look and the sound change in this state. IsTriggerOn keeps its value, which is
        // already false after LogicOff.
        self.switchState = Trigger.SwitchState.TriggerOff;
        if (self.audio)
        {
            self.audio.Stop();
        }
        ViewOff();
    }    
    /// <summary>
    /// 关闭
    /// </summary>
    private void ViewOff()
    {
        //不管状态是否打开直接关闭(动画的切换由对象处理,)
        self.view.TriggerOffAnim();
        if (self.audio)
        {
            self.audio.PlayRetrieve();
        }
    }
}
/// <summary>
/// 有期限的开启状态
/// </summary>
public class TriggerDurationState : FiniteState
{
    private Trigger self;
    private float duration;
    private Coroutine timerCor;
    public override void Init()
    {
        self = subject as Trigger;
        self.type = Trigger.TriggerType.Duration;
        // Captured on entry, so later changes to the trigger's duration apply only once this state
        // is entered again.
        duration = self.duration;
        self.inEvt += Enter;
        self.outEvt += Leave;
    }
    public override void Exit()
    {
        self.inEvt -= Enter;
        self.outEvt -= Leave;
        // Stopping the timer on exit keeps a pending switch-off from firing after the trigger has
        // changed type.
        Components.StopNotNullCoroutine(self, timerCor);
    }
    private void Enter()
    {
        // Entering while the switch is already on does not restart or extend the timer.
        if (!self.IsTriggerOn)
        {
            timerCor = self.StartCoroutine(TimerCoroutine());
        }
    }
    IEnumerator TimerCoroutine()
    {
        self.ChangeState(Trigger.SwitchState.TriggerOn);
        if (self.audio)
        {
            self.audio.PlayTimer();
        }
        yield return new WaitForSeconds(duration);
        // Example with duration 3: if a player is still on the switch at 3 s, LogicOff makes it
        // read off while it still looks on. When the player later leaves, Leave sees it off and
        // switches to ViewOff to play the off animation. With nobody inside, TriggerOff does both
        // at once.
        if (self.InsideCount > 0)
        {
            self.ChangeState(Trigger.SwitchState.LogicOff);
        }
        else
        {
            self.ChangeState(Trigger.SwitchState.TriggerOff);
        }
    }
    private void Leave()
    {
        //离开对象时必设为视觉关闭，预防路过开关时扳住的不同特性bug
        if (!self.IsTriggerOn)
        {
            self.ChangeState(Trigger.SwitchState.ViewOff);
        }
    }
}
/// <summary>
/// 瞬时的开启状态
/// </summary>
public class TriggerInstantState : FiniteState
{
    private Trigger self;
    public override void Init()
    {
        self = subject as Trigger;
        self.type = Trigger.TriggerType.Instant;
        self.inEvt += EnterArea;
        self.affectEvt += Affect;
    }
    public override void Exit()
    {
        self.inEvt -= EnterArea;
        self.affectEvt -= Affect;
    }
    private void Affect(EffectType type, EffectData data)
    {
        switch (type)
        {
            case EffectType.Bullet:
                AffectBullet(data as BulletEffectData);
                break;
            case EffectType.Bomb:
                AffectBomb(data as BombEffectData);
                break;
        }

    }
    /// <summary>
    /// Bullets and bombs count only when their object carries one of the trigger's target tags.
    /// Entering the area needs no tag check here.
    /// </summary>
    private void AffectBullet(BulletEffectData data)
    {
        //不是指定对象则触发不了状态
        if (!Components.CompareTags(data.gameObject, self.targetTag))
        {
            return;
        }
        InstantTriggerOn();
    }
    private void AffectBomb(BombEffectData data)
    {
        if (!Components.CompareTags(data.gameObject, self.targetTag))
        {
            return;
        }
        InstantTriggerOn();
    }
    /// <summary>
    /// 进入时
    /// </summary>
    private void EnterArea()
    {
        InstantTriggerOn();
    }
    /// <summary>
    /// 瞬时开启开关
    /// </summary>
    private void InstantTriggerOn()
    {
        // Nothing in this state turns the switch off again.
        if (!self.IsTriggerOn)
        {
            self.ChangeState(Trigger.SwitchState.TriggerOn);
        }
    }

}

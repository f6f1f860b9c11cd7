/*
 * Bomb countdown state. On entry it caches the parent Bomb and starts the countdown sound and
 * timer. Each update counts down, calls Explode when the time falls below zero, and raises the
 * animator speed toward maxFrequency. On exit the speed returns to 1 and the sound stops.
 */
using UnityEngine;

/// <summary>
/// 道具炸弹计时动画类
/// </summary>
public class ItemBombAnimCountdown : StateMachineBehaviour
{
    private Bomb bomb = null;
    private float interval = 0;
    private float countdownTime = 0;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        this.bomb = animator.GetComponentInParent<Bomb>();
        // Per-update speed step based on the entry frame's deltaTime, with a zero delay treated as
        // 0.1 s. For example, maxFrequency 4, delayTime 2 and 0.02 s frames give 0.04 per update.
        this.interval = bomb.maxFrequency * Time.deltaTime / (bomb.delayTime == 0 ? 0.1f : bomb.delayTime);
        this.countdownTime = bomb.delayTime;
        this.bomb.sound.Countdown();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        this.countdownTime -= Time.deltaTime;
        if (this.countdownTime < 0)
        {
            this.bomb.Explode();
        }
        if (bomb.anim.speed<bomb.maxFrequency)
        {
            bomb.anim.speed += this.interval;
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        bomb.anim.speed = 1;
        this.bomb.sound.StopCountdown();
    }
}

/*
 * Receives Animator events for the slime boss and forwards each one to the MonsterSlim on or above
 * the stored monster. Animation clips thereby drive flight, landing, recovery, death and sound.
 */
using UnityEngine;

public class MonsterSlimAnimationController : MonsterAnimationController {

    /// <summary>
    /// Searches this object and its parents for the boss, so the controller can sit on a child of
    /// the boss.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        //基类是没有赋值的        
        this.m_Monster = GetComponentInParent<MonsterSlim>();
    }

    public void AnimationBindEvent_Recove()
    {
        m_Monster.GetComponentInParent<MonsterSlim>().ReCover();
    }

    public void AnimationBindEvent_Fly_FindFallDownPoint()
    {
        m_Monster.GetComponentInParent<MonsterSlim>().FindFallDownPoint();
    }
    public void AnimationBindEvent_Fly_FallDownEnd()
    {
        m_Monster.GetComponentInParent<MonsterSlim>().FallDownEnd();
    }
    public void AnimationBindEvent_FallDown()
    {
        m_Monster.GetComponentInParent<MonsterSlim>().FallDown();
    }

    public void AnimationBindEvent_InitFly()
    {
        m_Monster.GetComponentInParent<MonsterSlim>().InitFly();
    }
    public void AnimationBindEvent_UseDeath()
    {
        m_Monster.GetComponentInParent<MonsterSlim>().Death();
    }
    public void AnimationBindEvent_UseAudioClip(string audioName)
    {
        m_Monster.GetComponentInParent<MonsterSlim>().PlayerAudio(audioName);
    }
 
}

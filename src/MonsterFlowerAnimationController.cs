/*
 * Receives animation events from the flower's animator and passes them to the MonsterFlower found
 * among its parents in Awake: attack start and end, death, and sound playback by clip name.
 */
using UnityEngine;

public class MonsterFlowerAnimationController : MonsterAnimationController
{
    protected override void Awake()
    {
        base.Awake();

        m_Monster = GetComponentInParent<MonsterFlower>();
    }

    #region 动画事件绑定

    #region 攻击

    public void AnimationBind_UseAttack()
    {
        m_Monster.GetComponent<MonsterFlower>().UseAttack();
    }

    public void AnimationBind_AttackEnd()
    {
        m_Monster.GetComponent<MonsterFlower>().AttackEnd();
    }

    #endregion

    #region 死亡
    public void AnimationBind_UseDeath()
    {
        m_Monster.GetComponent<MonsterFlower>().Death();
    }
    #endregion

    #region 播放声音
    public void AnimationBindEvent_UseAudioClip(string audioName)
    {
        m_Monster.GetComponentInParent<MonsterFlower>().PlayerAudio(audioName);

    }
    #endregion
    #endregion
}

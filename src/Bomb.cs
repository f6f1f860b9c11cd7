using System.Collections.Generic;
using UnityEngine;
using Immersion;

/// <summary>
/// 炸弹：道具炸弹（与 ItemBox 同在父物体上，Animator 在子物体上）和花Boss射出的炸弹。
/// Countdown, blast and death are driven by the Animator states ItemBombAnimCountdown and
/// ItemBombAnimDeath; Death is Base.Death, called there after the ItemBox has died.
/// <see cref="BombSound"/>
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("孤独星球/机关/炸弹/炸弹")]
public class Bomb : Mechanism
{
    public Animator anim;
    [Tooltip("倒计时结束时动画的最高播放速度")]
    public float maxFrequency = 4;
    [Tooltip("倒计时时长（秒）")]
    public float delayTime = 2;
    [Tooltip("爆炸半径")]
    public float explodeRadius = 2;
    [Tooltip("爆炸伤害")]
    public int attackPoint = 1;
    [Tooltip("倒计时音效")]
    public AudioClip soundCountdown;
    [HideInInspector]
    public BombSound sound;
    /// <summary>
    /// The countdown state calls Explode on every frame once its time is up, so only the first call
    /// blasts; Boom arms the bomb again.
    /// </summary>
    private bool isExploded = false;

    protected override void Awake()
    {
        base.Awake();
        sound = new BombSound(this);
    }

    /// <summary>
    /// 开始倒计时
    /// </summary>
    public void Boom()
    {
        isExploded = false;
        anim.Play("countdown");
    }

    /// <summary>
    /// 爆炸：范围内的每个 IEffect 收到一次 EffectType.Bomb，随后进入死亡动画
    /// </summary>
    public void Explode()
    {
        if (isExploded)
        {
            return;
        }
        isExploded = true;
        List<IEffect> affected = new List<IEffect>();
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, explodeRadius);
        for (int i = 0; i < colliders.Length; i++)
        {
            // The bomb's own colliders (and its ItemBox) are not hit by its blast.
            if (colliders[i].GetComponentInParent<Bomb>() == this)
            {
                continue;
            }
            // An object with several colliders in reach is still hit once.
            IEffect[] effects = colliders[i].GetComponents<IEffect>();
            for (int j = 0; j < effects.Length; j++)
            {
                if (affected.Contains(effects[j]))
                {
                    continue;
                }
                affected.Add(effects[j]);
                BombEffectData data = new BombEffectData();
                data.damagePoint = attackPoint;
                data.gameObject = gameObject;
                effects[j].Affect(EffectType.Bomb, data);
            }
        }
        anim.Play("death");
    }
}

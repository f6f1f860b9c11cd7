/*
 * Reacts to bullets touching the bar: a collider tagged Bullet that has an IEffect is told it hit
 * a ReflectBar, with no data, and the bar plays its hit sound and Spine hit animation. The bar is
 * itself an IEffect: being affected with the Bullet type gives the same feedback, and any other
 * type is ignored.
 */
using UnityEngine;
using Immersion;

/// <summary>
/// 反弹条（反吃子弹）
/// </summary>
[AddComponentMenu("孤独星球/机关/反弹条/反弹条")]
public class ReflectBar : MonoBehaviour, IEffect
{
    private ReflectBarAudioUnit audio;
    private ReflectBarAnimUnitSpine anim;
    private void Start()
    {
        // Both units are optional, and every use is null-checked.
        audio = GetComponent<ReflectBarAudioUnit>();
        anim = GetComponent<ReflectBarAnimUnitSpine>();
    }
    #region 碰撞
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Bullet") && other.GetComponent<IEffect>() != null)
        {
            other.GetComponent<IEffect>().Affect(EffectType.ReflectBar, null);
            if (audio)
            {
                audio.PlayHit();
            }
            if (anim)
            {
                anim.PlayHit();
            }
        }
    }
    #endregion

    #region 实现IEffect
    /// <summary>
    /// 接收子弹的影响
    /// </summary>
    public void Affect(EffectType type, EffectData data)
    {
        switch (type)
        {
            case EffectType.Bullet:
                if (anim)
                {
                    anim.PlayHit();
                }
                if (audio)
                {
                    audio.PlayHit();
                }
                break;
            default:
                break;
        }
    }
    #endregion
}

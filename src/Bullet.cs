using UnityEngine;
using Immersion;

/// <summary>
/// 子弹：沿自身朝向（transform.right）匀速飞行。The prefab is tagged "Bullet" and comes from
/// PrefabPool; Redirector catches it by name and fires it again, ReflectBar turns it back.
/// </summary>
[DisallowMultipleComponent]
public class Bullet : MonoBehaviour, IEffect
{
    [Tooltip("飞行速度")]
    public float speed = 5;

    /// <summary>
    /// 从枪口发射：取枪口的位置和朝向
    /// </summary>
    public void InitWhenFire(Transform shootPos)
    {
        transform.position = shootPos.position;
        transform.rotation = shootPos.rotation;
    }

    private void Update()
    {
        transform.position += transform.right * speed * Time.deltaTime;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Everything hit that has IEffect is told; a solid (non-trigger) collider also stops the
        // bullet, while triggers such as a ReflectBar let it fly on.
        IEffect[] effects = other.GetComponents<IEffect>();
        for (int i = 0; i < effects.Length; i++)
        {
            BulletEffectData data = new BulletEffectData();
            data.gameObject = gameObject;
            effects[i].Affect(EffectType.Bullet, data);
        }
        if (!other.isTrigger)
        {
            Death();
        }
    }

    /// <summary>
    /// 回收到对象池
    /// </summary>
    public void Death()
    {
        PrefabPool.Remove(gameObject);
    }

    #region 实现IEffect
    public void Affect(EffectType type, EffectData data = null)
    {
        switch (type)
        {
            case EffectType.ReflectBar:
                // 反弹：掉头飞回
                transform.Rotate(new Vector3(0, 0, 180));
                break;
            default:
                break;
        }
    }
    #endregion
}

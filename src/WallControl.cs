using UnityEngine;

/// <summary>
/// 隔墙
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(Rigidbody2D))]
public class WallControl : Base 
{
    /// <summary>
    /// 伤害值
    /// </summary>
    public float InjureNumber;

    /// <summary>
    /// 触发碰撞效果
    /// </summary>
    /// <param name="coll"></param>
    void OnCollisionEnter2D(Collision2D coll)
    {
        // Anything that collides must have a Base on its own transform, or this throws.
        coll.transform.GetComponent<Base>().Attack(this, InjureNumber);
    }

    /// <summary>
    /// 重写掉血处理
    /// </summary>
    /// <param name="origin"></param>
    /// <param name="injureValue"></param>
    public override void TakeDamage(Base origin, float injureValue)
    {
        base.TakeDamage(origin, injureValue);
        // Hp is also lowered after the base handling, so whether damage counts twice depends on
        // what Base.TakeDamage does.
        Hp -= injureValue;
        if (Hp <= 0)
        {
            Death();
        }
    }

    public override void Death()
    {
        base.Death();
        // Destroyed outright, so this wall cannot take part in a revival.
        Destroy(gameObject);
    }
}

/*
 * Base class for bullets and other moving attacks. Update calls Move every frame; Move is empty
 * here, so subclasses supply the trajectory. When the trigger touches a collider whose tag is in
 * the target list, the target takes damage and this object is destroyed. ActiveObject.LongAttack
 * calls Init right after spawning the bullet, and that must happen before any trigger fires.
 */
using UnityEngine;

public class ActiveAttackContorller : MonoBehaviour
{
    protected float flyDistance;//子弹飞行的距离
    protected float ATK;
    protected string[] beAttackedTags;
    protected Transform shooter;
    /// <summary>
    /// 初始化方法
    /// </summary>
    /// <param name="Shooter">产生主动攻击的物体</param>
    /// <param name="flyDistance">子弹飞行的距离</param>
    /// <param name="ATK">攻击力</param>
    /// <param name="BeAttackedTags">被攻击的标签</param>
    public virtual void Init(Transform Shooter, float flyDistance, float ATK, string[] BeAttackedTags)
    {
        this.flyDistance = flyDistance;
        this.ATK = ATK;
        this.beAttackedTags = BeAttackedTags;
        this.shooter = Shooter;
    }

    void Update()
    {
        Move();
    }

    /// <summary>
    /// 子弹的物理运动轨迹
    /// </summary>
    public virtual void Move()
    {
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        //检测到敌人进行攻击
        StartAttack(other);
    }

    /// <summary>
    /// 开始攻击
    /// </summary>
    /// <param name="other"></param>
    protected virtual void StartAttack(Collider2D other)
    {
        for (int i = 0; i < beAttackedTags.Length; i++)
        {
            if (other.transform.tag == beAttackedTags[i])
            {
                // Damage is credited to the shooter's Base component, so the shooter needs one, as
                // does the target.
                other.GetComponent<Base>().TakeDamage(this.shooter.GetComponent<Base>(), ATK);
                Destroy(this.gameObject);
            }
        }
    }

}

using UnityEngine;

/// <summary>
/// 炮口：MonsterFlowerBulletModel_02 落地后启用子物体上的炮口并调用 Fire，
/// 每次从对象池取出一颗 Bullet，从炮口的位置沿炮口朝向射出。
/// </summary>
public class Canon : MonoBehaviour
{
    [Tooltip("射出的子弹预制体（带 Bullet 组件）")]
    public GameObject bullet;

    /// <summary>
    /// 发射一颗子弹
    /// </summary>
    public void Fire()
    {
        PrefabPool.Create(bullet, transform.position, transform.rotation).GetComponent<Bullet>().InitWhenFire(transform);
    }
}

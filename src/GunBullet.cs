using UnityEngine;

/// <summary>
/// 追踪子弹：isFollow 且有目标时飞向目标，否则沿自身朝向（transform.right）直飞。
/// </summary>
public class GunBullet : MonoBehaviour
{
    public bool isFollow = false;
    public Transform target;
    public float MoveSpeed = 5;

    void Update()
    {
        // A destroyed target compares equal to null, so the bullet then flies straight on.
        if (isFollow && target != null)
        {
            transform.position += (target.position - transform.position).normalized * MoveSpeed * Time.deltaTime;
        }
        else
        {
            transform.position += transform.right * MoveSpeed * Time.deltaTime;
        }
    }
}

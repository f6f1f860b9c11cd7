/*
 * When a carrier bullet calls ShootBullet, spawns every configured sub-bullet at once, each at its
 * own muzzle and set up with its own curve.
 */
using UnityEngine;

public class MonsterFlowerBulletCannonController : MonoBehaviour
{
    [System.Serializable]
    public struct ShootBulletSetting
    {
        public AnimationCurve MoveCurve;

        public Transform ShootPosition;

        public GameObject ShootInstance;
    }

    public ShootBulletSetting[] ShootSetting;

    public void ShootBullet()
    {
        if (ShootSetting.Length == 0) { return; }

        if (ShootSetting.Length>0)
        {
            for (int i = 0; i <ShootSetting.Length; i++)
            {
                // The direction is the muzzle minus this object's position, so each sub-bullet
                // flies outward from the carrier.
                GameObject go = Instantiate(ShootSetting[i].ShootInstance, ShootSetting[i].ShootPosition.position, Quaternion.identity);

                //计算shooter子弹方向
                go.GetComponent<MonsterFlowerInterface.Init>().InitBullet(ShootSetting[i].MoveCurve, ShootSetting[i].ShootPosition.position - transform.position);

            }
        }

    }
}

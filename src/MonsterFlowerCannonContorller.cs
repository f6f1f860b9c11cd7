/*
 * Fires one boss bullet per call from a random muzzle, giving it that muzzle's curve and a
 * direction from the flower's center through the muzzle. ShootBullet(int) picks the kind from the
 * flower's BulletKinds and shares hasShootSpecialBullet with the other cannons; the other two
 * overloads fire a given prefab, one of them through PrefabPool with Bomb.Boom called first.
 */
using UnityEngine;

/// <summary>
/// Boss cannon: picks a random muzzle and a bullet kind, and allows at most one Model_01 bullet per
/// attack when another kind is set.
/// </summary>
public class MonsterFlowerCannonContorller : MonoBehaviour
{
    [System.Serializable]
    public struct ShootBulletSetting
    {
        public AnimationCurve MoveCurve;

        public Transform ShootPosition;



    }

    private MonsterFlower m_MonsterFlower;

    public ShootBulletSetting[] ShootSetting;

    private void Start()
    {
        Transform monsterTransform = transform;
        // Walks up to the root of the hierarchy and takes the MonsterFlower found there.
        while (monsterTransform != null && monsterTransform.parent != null)
        {
            monsterTransform = monsterTransform.parent;
        }
        m_MonsterFlower = monsterTransform.GetComponent<MonsterFlower>();
    }

    public void InitFlower(MonsterFlower flower)
    {
        // Fills the reference only when it is still unset; the fight state calls this for every
        // cannon on its first Enter.
        if (m_MonsterFlower == null)
        {
            m_MonsterFlower = flower;
        }
    }

    public GameObject ShootBullet(int i)
    {
        if (ShootSetting.Length == 0) { return null; }

        GameObject go;

        // Random.Range with ints excludes the upper bound, so both indices stay inside their
        // arrays.
        int ShootPositionRandom = UnityEngine.Random.Range(0, ShootSetting.Length);

        int bulletKindsRandom = UnityEngine.Random.Range(0, m_MonsterFlower.currentFlowerShootSkillSetting.BulletKinds.Length);

        // i is the cannon's index in the fight state's array. Example with three kinds: while no
        // Model_01 has fired this attack, the cannon with index 2 takes kind 0 instead of a random
        // one.
        if (i == m_MonsterFlower.currentFlowerShootSkillSetting.BulletKinds.Length - 1 && m_MonsterFlower.hasShootSpecialBullet == -1)
        {
            bulletKindsRandom = 0;
        }

        // The first Model_01 bullet of an attack records its kind index; each later cannon in that
        // attack rerolls until it gets a different kind.
        if (m_MonsterFlower.hasShootSpecialBullet == -1)
        {
            go = Instantiate(m_MonsterFlower.currentFlowerShootSkillSetting.BulletKinds[bulletKindsRandom], ShootSetting[ShootPositionRandom].ShootPosition.position, Quaternion.identity);

            if (go.GetComponent<MonsterFlowerBulletModel_01>()!= null)
            {
                m_MonsterFlower.hasShootSpecialBullet = bulletKindsRandom;
            }
        }
        else
        {
            // With only one bullet kind there is no other to pick, so that kind is fired again.
            while (bulletKindsRandom == m_MonsterFlower.hasShootSpecialBullet && m_MonsterFlower.currentFlowerShootSkillSetting.BulletKinds.Length > 1)
            {
                bulletKindsRandom = UnityEngine.Random.Range(0, m_MonsterFlower.currentFlowerShootSkillSetting.BulletKinds.Length);
            }
            go = Instantiate(m_MonsterFlower.currentFlowerShootSkillSetting.BulletKinds[bulletKindsRandom], ShootSetting[ShootPositionRandom].ShootPosition.position, Quaternion.identity);
        }

        //计算shooter子弹方向
        go.GetComponent<MonsterFlowerInterface.Init>().InitBullet(ShootSetting[ShootPositionRandom].MoveCurve, ShootSetting[ShootPositionRandom].ShootPosition.position - m_MonsterFlower.transform.position);

        return go;
    }

    public GameObject ShootBullet(GameObject bulletKind)
    {
        int ShootPositionRandom = UnityEngine.Random.Range(0, ShootSetting.Length);

        GameObject go = Instantiate(bulletKind, ShootSetting[ShootPositionRandom].ShootPosition.position, Quaternion.identity);

        //计算shooter子弹方向
        go.GetComponent<MonsterFlowerInterface.Init>().InitBullet(ShootSetting[ShootPositionRandom].MoveCurve, ShootSetting[ShootPositionRandom].ShootPosition.position - m_MonsterFlower.transform.position);

        return go;
    }


    public void ShootBullet(GameObject bulletKind,Monster target)
    {
        int ShootPositionRandom = UnityEngine.Random.Range(0, ShootSetting.Length);

        // The Vector2 cast puts the spawn point at z 0.
        GameObject go =  PrefabPool.Create(bulletKind, (Vector2)ShootSetting[ShootPositionRandom].ShootPosition.position, Quaternion.identity);

        go.GetComponent<Bomb>().Boom();

        //计算shooter子弹方向
        go.GetComponent<MonsterFlowerInterface.Init>().InitBullet(ShootSetting[ShootPositionRandom].MoveCurve, ShootSetting[ShootPositionRandom].ShootPosition.position - m_MonsterFlower.transform.position);
    }

}

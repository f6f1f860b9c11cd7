/*
 * Moves a carrier bullet along the same curve-driven path as Model_01, then fires once it lands.
 * With a MonsterFlowerBulletCannonController child, it calls that controller's ShootBullet after
 * ShootDelay and destroys itself 0.3 seconds later; without one, it enables and fires every Canon
 * child after the same delay. DestorySelf lets a Unity event remove it.
 */
using UnityEngine;
using System.Collections;

public class MonsterFlowerBulletModel_02 : MonoBehaviour, MonsterFlowerInterface.Init
{
    //该类型子弹属性需要根据需求调整

    AnimationCurve move;

    Vector3 direction;

    float angle;

    float startTime;

    float LastY = 0;

    bool hasFinishMove = false;

    MonsterFlowerBulletCannonController monsterFlowerCannnon;

    bool hasShoot = false;

    [Header("2型子弹射击延迟")]
    public float ShootDelay;

    /// <summary>
    /// Filled only when InitBullet finds no cannon controller child.
    /// </summary>
    Canon[]childrens;


    /// <summary>
    /// 子弹类型为Model_02的子弹 初始化函数
    /// </summary>
    /// <param name="moveCure">运动AnimationCurve</param>
    /// <param name="direction">子弹的方向</param>
    public void InitBullet(AnimationCurve moveCure, Vector3 direction)
    {
        move = moveCure;
        this.direction = direction;

        if (Vector2.Angle(Vector2.right, direction) > 90)
        {
            angle = (180 - Vector2.Angle(Vector2.right, direction)) * Mathf.Deg2Rad;
        }
        else
        {
            angle = Vector2.Angle(Vector2.right, direction) * Mathf.Deg2Rad;
        }

        startTime = Time.time;
        // The lookup happens at launch and decides which firing path Update takes after landing.
        monsterFlowerCannnon = GetComponentInChildren<MonsterFlowerBulletCannonController>();
        if (monsterFlowerCannnon == null)
        {
            childrens = GetComponentsInChildren<Canon>();
        }
        hasShoot = false;
        hasFinishMove = false;
    }

    // Update is called once per frame
    void Update()
    {
        Move();
        // hasShoot is set before the coroutine starts, so a landed bullet fires only once while
        // Update keeps running.
        if (hasFinishMove&&!hasShoot&&monsterFlowerCannnon!=null)
        {
            hasShoot = true;

            StartCoroutine(Shoot(ShootDelay));
        }
        else if (hasFinishMove && !hasShoot && monsterFlowerCannnon == null)
        {
            hasShoot = true;
            StartCoroutine(Shoot_02(ShootDelay));
            
        }
    }

    /// <summary>
    /// 延时执行发射炮弹
    /// </summary>
    /// <param name="delayTime"></param>
    /// <returns></returns>
    IEnumerator Shoot(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        monsterFlowerCannnon.ShootBullet();

        Destroy(gameObject, 0.3f);


    }

    IEnumerator Shoot_02(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        // Unlike Shoot, this path leaves the carrier in place; each Canon is enabled before Fire
        // is called on it.
        foreach (var item in childrens)
        {
            item.enabled = true;
            item.Fire();

        }


    }

    //Unity事件调用的接口
    public void DestorySelf()
    {

        Destroy(this.gameObject);
    }

    /// <summary>
    /// 移动方法
    /// </summary>
    void Move()
    {
        //移动
        if (move != null && !hasFinishMove)
        {
            // As in Model_01, x is the time since launch and is added every frame, and angle is
            // folded to 0 to 90 degrees; direction (2, -1) gives about 26.6 degrees.
            float x = Time.time - startTime;

            float y = move.Evaluate(x);

            // Samples below LastY are negated while the curve falls; LastY is updated only on
            // positive samples.
            if (LastY == 0) { LastY = y; }
            //曲线下降时，y坐标值取负数
            if (LastY > y) { y = -y; }

            #region 关于x正向移动时的坐标系与三角形原理算出Y方向的坐标
            //第一象限
            //初试坐标系内角度要转为三角形内角度 在现在坐标系发射角度加上直线与X轴夹角(在此基础上)
            if (direction.x > 0)
            {
                // A direction.x of exactly 0 leaves the carrier still, but the landing check below
                // still runs, so it fires when the curve reaches 0.
                if (direction.y > 0)
                {
                    transform.position = new Vector3(transform.position.x + x, transform.position.y - Mathf.Tan(Mathf.Atan(y / x) + angle) * x, transform.position.z);
                }
                else
                {
                    transform.position = new Vector3(transform.position.x + x, transform.position.y - Mathf.Cos(Mathf.PI / 2 - angle + Mathf.Atan(y / x)) * Mathf.Sqrt(Mathf.Pow(y, 2) + Mathf.Pow(x, 2)), transform.position.z);
                }
            }
            //第四象限
            //初试坐标系内角度要转为三角形内角度 在现在坐标系发射角+无穷-直角与X轴夹角(在此基础上)
            else if (direction.x < 0)
            {
                if (direction.y > 0)
                {
                    transform.position = new Vector3(transform.position.x - x, transform.position.y - (Mathf.Tan(Mathf.Atan(y / x) + angle) * x), transform.position.z);

                }
                else
                {
                    transform.position = new Vector3(transform.position.x - x, transform.position.y - Mathf.Cos(Mathf.PI / 2 - angle + Mathf.Atan(y / x)) * Mathf.Sqrt(Mathf.Pow(y, 2) + Mathf.Pow(x, 2)), transform.position.z);
                }
            }
            #endregion

            //判断子弹移动是否完成
            if (x > 0 && move.Evaluate(x) == 0)
            {
                // No event is raised here; Update sees this flag in the same frame, right after
                // Move returns.
                hasFinishMove = true;
            }

            if (y > 0)
            {
                LastY = y;
            }
        }
    }
}

/*
 * Moves a bullet along a path shaped by an AnimationCurve sampled against the seconds since
 * InitBullet, going left or right by the sign of direction.x. When the curve returns exactly 0
 * after launch, movement stops and MonsterLandEvent fires once.
 */
using UnityEngine;
using UnityEngine.Events;
public class MonsterFlowerBulletModel_01 : MonoBehaviour ,MonsterFlowerInterface.Init
{
    AnimationCurve move;

    Vector3 direction;

    float angle;

    float startTime;

    float LastY = 0;

    public bool hasFinishMove = false;

    public UnityEvent MonsterLandEvent;

    /// <summary>
    /// 子弹类型为Model_01的子弹 初始化函数
    /// </summary>
    /// <param name="moveCure">运动AnimationCurve</param>
    /// <param name="direction">子弹的方向</param>
    public void InitBullet(AnimationCurve moveCure,Vector3 direction)
    {
        move = moveCure;
        this.direction = direction;

        // angle is the direction's angle from the x axis folded into 0 to 90 degrees, in radians;
        // for direction (-1, 1) Vector2.Angle gives 135, so angle is 45 degrees, about 0.785.
        if (Vector2.Angle(Vector2.right, direction) > 90)
        {
            angle = (180 - Vector2.Angle(Vector2.right, direction)) *Mathf.Deg2Rad;
        }
        else
        {
            angle = Vector2.Angle(Vector2.right, direction) *Mathf.Deg2Rad;
        }

        startTime = Time.time;

        hasFinishMove = false;
    }

    void Update()
    {
        Move();
    }

    /// <summary>
    /// 移动方法
    /// </summary>
    void Move()
    {
        //移动
        if (move != null && !hasFinishMove)
        {
            // x is the total elapsed time, and it is added to the position every frame, so the
            // horizontal step grows during the flight.
            float x = Time.time - startTime;

            float y = move.Evaluate(x);

            // LastY takes the first sample; after that, a sample below LastY is negated to mark
            // the falling part of the curve, and LastY follows only positive samples.
            if (LastY == 0) { LastY = y; }
            //曲线下降时，y坐标值取负数
            if (LastY > y) { y *= -1; }

            #region 关于x正向移动时的坐标系与三角形原理算出Y方向的坐标
            //第一象限
            //初试坐标系内角度要转为三角形内角度 在现在坐标系发射角度加上直线与X轴夹角(在此基础上)
            if (direction.x > 0)
            {
                // The sign of direction.y picks one of two formulas; a direction.x of exactly 0
                // matches neither branch, so the bullet stays in place.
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
                // Once this flag is set Move does nothing more, so the event is raised only once.
                hasFinishMove = true;
                if (MonsterLandEvent != null)
                {
                    MonsterLandEvent.Invoke();
                }
            }

            if (y > 0)
            {
                LastY = y;
            }
        }
    }


}

/*
 * Moves the parent Base body along a spiral around center. Each frame it advances the angle,
 * changes the radius, and places the body at that polar offset from center while keeping its z. At
 * the radius bounds, growth either turns around (isLoop) or stops. The state at Start is stored in
 * the shared archive under keys built from this instance's ID, and Relive restores it.
 */
using UnityEngine;
using Immersion;

[AddComponentMenu("孤独星球/模块/移动/螺旋")]
public class Spiral : MoveUnit, IRelive 
{
    /// <summary>
    /// 轨道中心
    /// </summary>
    [SerializeField]
    Transform center;
    /// <summary>
    /// 半径
    /// </summary>
    [SerializeField]
    float radius;
    /// <summary>
    /// 每秒偏移半径
    /// </summary>
    [SerializeField]
    float deltaRadius;
    /// <summary>
    /// 最大半径
    /// </summary>
    [SerializeField]
    float maxRadius;
    /// <summary>
    /// 最小半径
    /// </summary>
    [SerializeField]
    float minRadius;
    /// <summary>
    /// 角度
    /// </summary>
    [SerializeField]
    float angle;
    /// <summary>
    /// 每秒移动角度
    /// </summary>
    [SerializeField]
    float deltaAngle;

    [SerializeField]
    bool isLoop;

    [SerializeField]
    SpriteRenderer sprite;
    /// <summary>
    /// 控制半径移动
    /// </summary>
    float deltaCtrlRadius;
    /// <summary>
    /// 本体位置
    /// </summary>
    Transform mainTransform;
    [SerializeField]
    bool isMove = true;


    protected override void Start()
    {
        base.Start();
        // The moved transform is the nearest Base's, so this component can sit on a child of the
        // body.
        mainTransform = GetComponentInParent<Base>().transform;
        // The snapshot is taken after mainTransform is set, because CreateMem reads
        // mainTransform.position.
        CreateMem("init");
    }

    void Update()
    {
        OrbitMove(Time.deltaTime);
        GetOffset();
    }

    /// <summary>
    /// 螺旋旋转
    /// </summary>
    void OrbitMove(float deltaTime)
    {
        if(isMove == true)
        {
            angle += deltaAngle * deltaTime;
            // For example, 355 + 10 = 365 wraps to 5.
            if (angle > 360)
            {
                angle -= 360;
            }

            // Bounds are checked after the step, so the radius can pass a bound by up to one
            // frame's change before the correction applies.
            radius += (deltaRadius + deltaCtrlRadius) * deltaTime;
            //设置半径
            if (radius > maxRadius)
            {
                // With isLoop, passing maxRadius sets the net rate to -deltaRadius and passing
                // minRadius sets it back to +deltaRadius, so the radius swings between the bounds.
                // For example, with deltaRadius 2 and bounds 1..5, the radius shrinks at 2 per
                // second after passing 5. Without isLoop the net rate becomes 0 at either bound
                // and the radius stays there.
                if (isLoop == true)
                {
                    deltaCtrlRadius = -2 * deltaRadius;
                }
                else
                {
                    deltaCtrlRadius = -deltaRadius;
                }
            }
            else if (radius < minRadius)
            {
                if (isLoop == true)
                {
                    deltaCtrlRadius = 0;
                }
                else
                {
                    deltaCtrlRadius = -deltaRadius;
                }
            }

            // Example: angle 90, radius 2 and center at (1, 1) put the body at (1, 3).
            mainTransform.position = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad) * radius + center.position.x,
                Mathf.Sin(angle * Mathf.Deg2Rad) * radius + center.position.y, mainTransform.position.z);
        }
    }

    /// <summary>
    /// 更换围绕的中心点
    /// </summary>
    public void ChangeCenter(Transform center)
    {
        this.center = center;
        if(sprite != null)
        {
            // The blue tint is applied only when the new center is the Player-tagged object's
            // transform.
            if(center == GameObject.FindGameObjectWithTag("Player").transform)
            {
                this.ChangeColor(sprite, Color.blue, 0.1f);
            }
        }
        
    }

    public void ChangeDeltaAngle(float newDeltaAngle)
    {
        deltaAngle = newDeltaAngle;
    }

    public void Stop()
    {
        // OrbitMove does nothing while isMove is false; Relive restores the saved isMove.
        isMove = false;
    }

    #region IRelive
    public void Relive()
    {
        RestoreMem("init");
        // The radius correction is not part of the snapshot, so it is cleared here and movement
        // restarts at the plain deltaRadius rate.
        deltaCtrlRadius = 0;
        lastPos = transform.position;
    }

    public void CreateMem(string name)
    {
        // Keys combine the instance ID with a field suffix, so each Spiral stores its own values.
        string gameID = GetInstanceID() + "_Spiral";
        GameManager.Instance.archive.Save(gameID + "_isMove", isMove);
        GameManager.Instance.archive.Save(gameID + "_isLoop", isLoop);
        GameManager.Instance.archive.Save(gameID + "_angle", angle);
        GameManager.Instance.archive.Save(gameID + "_radius", radius);
        GameManager.Instance.archive.Save(gameID + "_center", center);
        GameManager.Instance.archive.Save(gameID + "_pos", mainTransform.position);
    }

    public void RestoreMem(string name)
    {
        string gameID = GetInstanceID() + "_Spiral";
        GameManager.Instance.archive.Load(gameID + "_isMove", ref isMove);
        GameManager.Instance.archive.Load(gameID + "_isLoop", ref isLoop);
        GameManager.Instance.archive.Load(gameID + "_angle", ref angle);
        GameManager.Instance.archive.Load(gameID + "_radius", ref radius);
        GameManager.Instance.archive.Load(gameID + "_center", ref center);
        Vector3 pos = Vector3.zero;
        GameManager.Instance.archive.Load(gameID + "_pos", ref pos);
        mainTransform.position = pos; 
    }
    #endregion
}

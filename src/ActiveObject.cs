/*
 * Base class for characters that move and attack. It switches between the Up, Down, Left and Right
 * child objects to match the direction of travel, and sets m_Direction to the same way. It also
 * offers a round melee hit, a cone-shaped melee hit and a bullet-spawning ranged attack.
 * FixedUpdate records the position at each physics step. Subclasses pass an earlier position to
 * DetectionMoveDirection, which turns the change in position into a facing direction.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActiveObject : Base
{
    /// <summary>
    /// 角色的方向状态
    /// </summary>
    [HideInInspector]
    public enum MoveDirection
    {

        Up = 1,

        Down = 2,

        Left = 3,

        Right = 4
    }

    protected enum Condition
    {
        Stun = 1,//击晕
        Freeze = 2,//冻结
        Burn = 3,//燃烧
        Toxic = 4//中毒
    }

    public MoveDirection m_Direction;//角色面朝的方向

    [Range(0.0f,0.1f)]
    public float BoundaryAmendValue = 0.08f;//判断方向的修正值，在临界值时需要加入一个修正值，以避免发生环绕效果
    /// <summary>
    /// Holds the ConstValues marker until Update first replaces it with a real position.
    /// </summary>
    private Vector3 LastMovePosition = ConstValues.ConstVectorValue.ConstVectorValue_Vector3;//上一次的位置

    protected Dictionary<string, Transform> m_DirectionSeq=new Dictionary<string,Transform>();//方向的动画
    //Awake()
    protected override void Awake()
    {
        base.Awake();
        // A missing child gives a null entry. ControlDirectionAnimation skips null entries, so a
        // character can lack some directions.
        m_DirectionSeq.Add("Up", transform.FindChild("Up"));
        m_DirectionSeq.Add("Down", transform.FindChild("Down"));
        m_DirectionSeq.Add("Left", transform.FindChild("Left"));
        m_DirectionSeq.Add("Right", transform.FindChild("Right"));
        // Down is the starting facing. The other children keep whatever active state the prefab
        // gives them.
        if (m_DirectionSeq["Down"] != null)
        {
            m_DirectionSeq["Down"].gameObject.SetActive(true);
        }
    }
    //FixedUpdate()；
    protected void FixedUpdate()
    {
        // The position is stored at each physics step, so it can serve as the earlier point for
        // direction checks.
        LastMovePosition = transform.position;
    }
    //Update()；
    protected virtual void Update()
    {
        // This fills in a real position on the first frame, before FixedUpdate has run.
        if (LastMovePosition == ConstValues.ConstVectorValue.ConstVectorValue_Vector3)
        {
            LastMovePosition = transform.position;
        }
    }

    private void LateUpdate()
    {

    }

    /// <summary>
    /// 检测方向 修正
    /// </summary>
    protected void DetectionMoveDirection(Vector3 position)
    {
        if (position != transform.position)
        {
            // This is the movement from the given earlier position to the current one.
            Vector3 CurrentMoveValue = transform.position - position;//是一个向量
            // Small moves return early, so jitter near a diagonal does not flip the facing back
            // and forth. This return also skips the Death check below.
            if (CurrentMoveValue.magnitude < BoundaryAmendValue) return;//当位置不改变时，将要移动的位置与当前帧下的位置的差大于修正值是
            //任务转向动作才会被不修正
            if (Mathf.Abs(CurrentMoveValue.x) >= Mathf.Abs(CurrentMoveValue.y))
            {
                if (transform.position.x > position.x)
                {
                    ControlDirectionAnimation("Right");
                    m_Direction = MoveDirection.Right;
                }
                else
                {
                    ControlDirectionAnimation("Left");
                    m_Direction = MoveDirection.Left;
                }

            }
            else if (transform.position.y > position.y)
            {
                ControlDirectionAnimation("Up");
                m_Direction = MoveDirection.Up;
            }
            else
            {
                ControlDirectionAnimation("Down");
                m_Direction = MoveDirection.Down;
            }
        }
        // Awake registers only the four direction keys, so "Dead" has an effect only if an entry
        // with that name has been added.
        if (currentActiveState == ActiveState.Death)
        {
            ControlDirectionAnimation("Dead");
        }
    }
    /// <summary>
    /// 控制方向动画
    /// </summary>
    /// <param name="AnimationName"></param>
    protected void ControlDirectionAnimation(string AnimationName)//这个方法有点糙快，仅用 作方向判断
    {
        // Unknown or null names return without touching the current child objects.
        if(!m_DirectionSeq.ContainsKey(AnimationName) || m_DirectionSeq[AnimationName]==null)return;
        m_DirectionSeq[AnimationName].gameObject.SetActive(true);
        // The named child is turned on and every other non-null child is turned off, so only one
        // direction shows.
        foreach (KeyValuePair<string, Transform> i in m_DirectionSeq)
        {
            if (i.Key != AnimationName && i.Value != null)
            {
                m_DirectionSeq[i.Key].gameObject.SetActive(false);
            }
        }
    }

    //以下为各种攻击方法

    /// <summary>
    /// 近距离攻击
    /// </summary>
    /// <param name="BeAttackedTags">攻击的目标</param>
    /// <param name="ATK">自身的攻击力</param>
    public virtual void CloseAttack(float attackRadius, string[] BeAttackedTags, float ATK)
    {
        // Every collider within attackRadius of this object's centre is a candidate, whatever way
        // the character faces.
        Collider2D[] attackGameObjects = Physics2D.OverlapCircleAll(this.transform.position, attackRadius);
        for (int i = 0; i < attackGameObjects.Length; i++)
        {
            for (int j = 0; j < BeAttackedTags.Length; j++)
            {
                if (attackGameObjects[i].transform.tag == BeAttackedTags[j])
                {
                    // A collider is hit once for each matching entry, so a tag listed twice hits
                    // twice.
                    Attack(attackGameObjects[i].GetComponent<Base>(), ATK);
                }

            }
        }
    }

    /// <summary>
    /// 近距离攻击
    /// </summary>
    /// <param name="BeAttackedTags"></param>
    /// <param name="ATK"></param>
    /// <param name="direction"></param>
    public virtual void CloseAttack(float attackRadius, string[] BeAttackedTags, float ATK, MoveDirection direction)
    {
        Collider2D[] attackGameObjects = Physics2D.OverlapCircleAll(this.transform.position, attackRadius);
        for (int i = 0; i < attackGameObjects.Length; i++)
        {
            for (int j = 0; j < BeAttackedTags.Length; j++)
            {
                if (attackGameObjects[i].transform.tag == BeAttackedTags[j])
                {
                    // For a target at the same position, the zero vector normalises to zero. That
                    // gives a dot product of 0, an angle of 90° and no hit.
                    Vector3 attackedValue = ((attackGameObjects[i].transform.position - this.transform.position)).normalized;
                    float Value = 0;
                    switch (direction)
                    {
                        case MoveDirection.Up:
                            Value = Vector3.Dot(attackedValue, (Vector3)Vector2.up);
                            break;
                        case MoveDirection.Down:
                            Value = Vector3.Dot(attackedValue, (Vector3)Vector2.down);
                            break;
                        case MoveDirection.Left:
                            Value = Vector3.Dot(attackedValue, (Vector3)Vector2.left);
                            break;
                        case MoveDirection.Right:
                            Value = Vector3.Dot(attackedValue, (Vector3)Vector2.right);
                            break;
                        default:
                            break;
                    }
                    // This allows a cone of 80° on each side of the facing axis. Example: facing
                    // Right with a target at offset (1,1) gives a dot of 0.707, an angle of 45°
                    // and a hit. A target straight behind gives 180° and no hit.
                    if (Mathf.Acos(Value) * 180 / Mathf.PI < 80) //检测两个向量的夹角
                    {
                        Attack(attackGameObjects[i].GetComponent<Base>(), ATK);
                    }
                }

            }
        }


    }
    /// <summary>
    /// 远距离攻击
    /// </summary>
    /// <param name="bullet"></param>
    /// <param name="shootPosition"></param>
    /// <param name="rotation"></param>
    /// <param name="attackDistance"></param>
    /// <param name="BeAttackedTags"></param>
    /// <param name="ATK"></param>
    public virtual void LongAttack(UnityEngine.Object bullet, Vector3 shootPosition, Quaternion rotation, float attackDistance, string[] BeAttackedTags, float ATK)
    {
        // The prefab must be a GameObject that carries an ActiveAttackContorller, or the next line
        // fails.
        GameObject bulletGo = Instantiate(bullet, shootPosition, rotation) as GameObject;
        bulletGo.GetComponent<ActiveAttackContorller>().Init(this.transform, attackDistance, ATK, BeAttackedTags); //直接传挂在bullet上的ActiveAttack相关的组件，进行初始化，之后让子弹执行方法====在这里不需要将组件获取，直接传脚本
        // The state is set after the bullet is spawned, whether or not the bullet hits anything.
        currentActiveState = ActiveState.Attack;
    }

}

/*
 * Base for game objects that have health and an action state. Awake sets the state to Idle,
 * creates a StateEffect for this object, and caches its 2D collider and rigidbody. Attack, Move,
 * TakeDamage and Death are virtual hooks that in this class only change currentActiveState, except
 * that Attack also passes the damage on to the target. Hp and FullHp never hold a negative value.
 * UpdateZAxis sets the z coordinate from height so that lower objects get a smaller z.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class Base : MonoBehaviour
{



    public StateEffect m_StateEffect;

    /// <summary>
    /// 当前状态
    /// </summary>
    [HideInInspector]
    public ActiveState currentActiveState;

    /// <summary>
    /// 脚本需操作的节点集合（如：特殊组件）
    /// </summary>
    [HideInInspector]
    public List<Transform> pivotList = new List<Transform>();

    //角色碰撞盒组件
    [HideInInspector]
    public Collider2D m_Collider;

    //缓存一个钢体组件
    [HideInInspector]
    public Rigidbody2D m_Rigidbody;

    [SerializeField]
    private float hp;

    [SerializeField]
    private float fullHp;

    /// <summary>
    /// 可变属性伤害值 用于返回
    /// </summary>
    public virtual float FullHp
    {
        get { return fullHp; }
        set
        {
            // Zero and negative values are stored as 0. For example, setting -5 gives 0, and
            // setting 12 gives 12.
            if (value > 0)
            {
                fullHp = value;
            }
            else
            {
                fullHp = 0;
            }
        }
    }
    /// <summary>
    /// 可变属性伤害值 用于返回
    /// </summary>
    public virtual float Hp
    {
        get { return hp; }
        set
        {
            // Zero and negative values are stored as 0, which is what the Hp <= 0 checks in Attack
            // and Move treat as dead.
            if (value > 0)
            {
                hp = value;
            }
            else
            {
                hp = 0;
            }
        }
    }

    protected virtual void Awake()
    {
        currentActiveState = ActiveState.Idle;
        m_StateEffect = new StateEffect(this);
        m_Collider = GetComponent<Collider2D>();
        m_Rigidbody = GetComponent<Rigidbody2D>();


    }

    /// <summary>
    /// The last position this object wrote, so z is only recomputed after the object has moved.
    /// </summary>
    Vector3 tmpPos;

    /// <summary>
    /// 更新图层，根据脚底的Y轴坐标判断
    /// </summary>
    protected void UpdateZAxis()
    {
        // After z is written, tmpPos equals the new position, so later calls do nothing until the
        // object moves again.
        if (tmpPos != transform.position)
        {
            tmpPos = transform.position;
            // z is the foot height times 0.1, taken from the collider's centre when there is one.
            // A centre at y = 3 gives z = 0.3.
            if (m_Collider)
                tmpPos.z = m_Collider.bounds.center.y * 0.1f;
            else tmpPos.z = tmpPos.y * 0.1f;
            transform.position = tmpPos;
        }

    }

    public virtual void Attack(Base target, float value)
    {
        // Hp never goes below 0, so a character at 0 is dead; a thing without a FullHp (a pushed
        // block) has no health to lose.
        if (Hp <= 0 && FullHp > 0)
        {
            return;
        }
        currentActiveState = ActiveState.Attack;

        //攻击敌人
        target.TakeDamage(this, PropertyCalculate(value));

    }
    public virtual void Move(Vector2 move)
    {
        if (Hp <= 0 && FullHp > 0)
        {
            return;
        }
        currentActiveState = ActiveState.Move;
    }
    public virtual void Move(params object[] objs)
    {
        // Unlike the Vector2 overload, this overload also refuses to move while the state is
        // CanNotMove.
        if ((Hp <= 0 && FullHp > 0) || currentActiveState == ActiveState.CanNotMove)
        {
            return;
        }
        currentActiveState = ActiveState.Move;
    }
    public virtual void MoveEnd()
    {
        currentActiveState = ActiveState.MoveEnd;
    }
    /// <summary>
    /// 属性计算
    /// </summary>
    /// <param name="value">受伤害参数</param>
    /// <returns></returns>
    public virtual float PropertyCalculate(float value)
    {
        return value;
    }
    /// <summary>
    /// 受伤计算
    /// </summary>
    /// <param name="origin">攻击方</param>
    /// <param name="injureValue">伤害值</param>
    public virtual void TakeDamage(Base origin, float injureValue)
    {
        // This version only records the state; it does not change Hp.
        currentActiveState = ActiveState.BeAttack;

    }

    /// <summary>
    /// 死亡方法
    /// </summary>
    public virtual void Death()
    {
        currentActiveState = ActiveState.Death;

    }
    public virtual void CrystalMode()
    {

    }
    /// <summary>
    /// 动作类型
    /// </summary>
    [HideInInspector]
    public enum ActiveState { Idle, Attack, BeAttack, CanNotMove, Move, MoveEnd, Death }

}

/*
 * Links a Monster to its Animator. Awake caches the Animator, an optional TailEffect child
 * animator, the sibling Monster and an optional root child, and Update turns that root around Y to
 * face left or right. Wrapper methods set animator parameters, some only when the value changes,
 * and a changed move direction is also copied to the tail animator, which is repositioned.
 * Animation-event methods toggle the laser and rush flags and push the monster forward during a
 * normal attack.
 */
using UnityEngine;
using DG.Tweening;
using ConstValues;

public class MonsterAnimationController : MonoBehaviour
{
    [HideInInspector]
    public Animator anim;
    private Animator tailAnim;

    protected Monster m_Monster;

    /// <summary>
    /// TailEffect and root are optional children; when either is absent, tailAnim or rootSkin stays
    /// null, and Update and PlayAnimation check for that before use.
    /// </summary>
    protected virtual void Awake()
    {
        anim = GetComponent<Animator>();
        if (transform.FindChild("TailEffect") != null)
        {
            tailAnim = transform.FindChild("TailEffect").GetComponent<Animator>();
        }
        m_Monster = GetComponent<Monster>();
        rootSkin = transform.FindChild("root");
    }

    void Start()
    {

    }
    Transform rootSkin;
    void Update()
    {
        // Left turns the root 180 degrees around Y and Right resets it; Up and Down keep the last
        // horizontal turn.
        switch (m_Monster.m_Direction)
        {
            case ActiveObject.MoveDirection.Left:
                if (rootSkin != null)
                {
                    if (rootSkin.rotation.eulerAngles.y >= 0)
                    {
                        rootSkin.rotation = Quaternion.Euler(0, -180, 0);
                    }
                }
                break;
            case ActiveObject.MoveDirection.Right:
                if (rootSkin != null)
                {
                    if (rootSkin.rotation.eulerAngles.y != 0)
                    {
                        rootSkin.rotation = Quaternion.Euler(0, 0, 0);
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Goes through PlayAnimation, so an unchanged value is not written; returns the state it was
    /// given.
    /// </summary>
    public int MonsterAttackAnimation(int AttackState)
    {
        PlayAnimation(MonsterAnimationName.AnimationParameterName.IntAttackState, AttackState);
        return AttackState;
    }

    public void MonsterAttackAnimation(string TriggerName)
    {
        anim.SetTrigger(TriggerName);
    }

    public void MonsterAttackAnimation(string AnimationName, bool Value)
    {
        anim.SetBool(AnimationName, Value);
    }

    /// <summary>
    /// The float and bool setters skip the write when the animator already holds the value; the int
    /// and trigger variants always write.
    /// </summary>
    public void MonsterAnimation(string AnimationName, float Value)
    {
        if (anim.GetFloat(AnimationName) != Value)
        {
            anim.SetFloat(AnimationName, Value);
        }
    }

    public void MonsterAnimation(string TriggerName)
    {
        anim.SetTrigger(TriggerName);
    }

    public void MonsterAnimation(string AnimationName, int intValue)
    {
        anim.SetInteger(AnimationName, intValue);
    }

    public void MonsterAnimation(string AnimationName, bool boolName)
    {
        if (anim.GetBool(AnimationName) != boolName)
        {
            anim.SetBool(AnimationName, boolName);
        }
    }

    /// <summary>
    /// Only the four directions reach the animator, as the enum's integer value; any other value is
    /// ignored.
    /// </summary>
    public void MonsterMoveAnimation(Monster.MoveDirection direction)
    {
        switch (direction)
        {
            case Monster.MoveDirection.Up:
            case Monster.MoveDirection.Down:
            case Monster.MoveDirection.Left:
            case Monster.MoveDirection.Right:
                PlayAnimation(MonsterAnimationName.AnimationParameterName.IntMoveDirection, (int)direction);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Writes the integer only on change, using the hashed name; the tail animator follows only for
    /// the move-direction parameter.
    /// </summary>
    public void PlayAnimation(string animationName, int value)
    {
        if (anim.GetInteger(Animator.StringToHash(animationName)) != value)
        {
            anim.SetInteger(Animator.StringToHash(animationName), value);
            if (tailAnim != null)
            {
                if (animationName == MonsterAnimationName.AnimationParameterName.IntMoveDirection)
                {
                    PlayTailEffectAnimaiton(animationName, value);
                }
            }
        }
    }

    /// <summary>
    /// Sets the tail's MoveDirection int, then its local offset: zero for Up and Down, fixed side
    /// offsets for Left and Right.
    /// </summary>
    void PlayTailEffectAnimaiton(string animationName, int value)
    {
        tailAnim.SetInteger("MoveDirection", value);
        switch (value)
        {
            case (int)Monster.MoveDirection.Up:
                tailAnim.transform.localPosition = Vector3.zero;
                break;
            case (int)Monster.MoveDirection.Down:
                tailAnim.transform.localPosition = Vector3.zero;
                break;
            case (int)Monster.MoveDirection.Left:
                tailAnim.transform.localPosition = new Vector3(0.3f, 0.15f, 0);
                break;
            case (int)Monster.MoveDirection.Right:
                tailAnim.transform.localPosition = new Vector3(-0.32f, 0.12f, 0);
                break;
            default:
                break;
        }
    }
    #region AnimationEvent
    /// <summary>
    /// 开始进行激光攻击动画时执行的方法
    /// </summary>
    public void AnimationBindEvent_BeginLaserAttack()
    {
        m_Monster.currentLaserAttackSkillSetting.isFinishLaserAttack = false;
    }

    /// <summary>
    /// 动画播放完成了，表示可以退出激光攻击状态
    /// </summary>
    public void AnimationBindEvent_FinishLaserAttack()
    {
        m_Monster.currentLaserAttackSkillSetting.isFinishLaserAttack = true;
    }

    #endregion

    /// <summary>
    /// True between the PreparedRush and ResetRush animation events.
    /// </summary>
    [HideInInspector]
    public bool CanRush;


    /// <summary>
    /// 动画正式播放冲刺动画的时候才会执行这个方法
    /// </summary>
    public void AnimationBindEvent_PreparedRush()
    {
        CanRush = true;
    }
    /// <summary>
    /// 动画冲刺时间快要结束的时候就执行这个方法结束冲刺状态
    /// </summary>
    public void AnimationBindEvent_ResetRush()
    {
        CanRush = false;
    }

    /// <summary>
    /// 冲刺动画播放完成后可以退出状态机
    /// </summary>
    public void AnimationBindEvent_ResetCanBeginUseRush()
    {
        anim.SetBool(MonsterAnimationName.AnimationParameterName.BoolCanUseRushSkill, false);
        anim.SetBool(MonsterAnimationName.AnimationParameterName.BoolIsFinishRush, false);
    }


    /// <summary>
    /// Moves the monster up to distance along its facing, instantly since the DOMove duration is 0.
    /// Facing right at x 2 with distance 3 and no hit ends at x 5; a hit stops it at the hit
    /// object's transform position, not the contact point. Z is kept.
    /// </summary>
    public void AnimationBindEvent_Normal01AttackMove(float distance)
    {
        Vector2 direction = Vector2.zero;
        switch (m_Monster.m_Direction)
        {
            case ActiveObject.MoveDirection.Up:
                direction = Vector2.up;
                break;
            case ActiveObject.MoveDirection.Down:
                direction = Vector2.down;
                break;
            case ActiveObject.MoveDirection.Left:
                direction = Vector2.left;
                break;
            case ActiveObject.MoveDirection.Right:
                direction = Vector2.right;
                break;
            default:
                break;
        }
        var ray = Physics2D.Raycast(transform.position, direction, distance, 2048);
        if (ray.collider != null)
        {
            // The sums reduce to the hit object's own x and y.
            this.transform.DOMove(new Vector3(this.transform.position.x + (ray.transform.position.x - this.transform.position.x), this.transform.position.y + (ray.transform.position.y - this.transform.position.y), this.transform.position.z), 0);
        }
        else
        {
            this.transform.DOMove(new Vector3(this.transform.position.x + direction.x * distance, this.transform.position.y + direction.y * distance, this.transform.position.z), 0);
        }
    }
    public void AnimationBindEvent_Normal02AttackMove()
    {

    }
}

/*
 * Lets the player carry this body and then throw it or set it down. Lift attaches it, and
 * FixedUpdate pulls it toward the player every physics step while holding the player back at
 * maxLinkDistance. Land detaches it, throwing it along the player's facing if the player was
 * moving. Collision with the player is ignored while carried and restored once a thrown body
 * settles. Two BossBuildBody bodies meeting while this one moves both end in Animator State 2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterBuildBodyContorller : Base {

    public Animator anim;

    PlayerController player;
    [HideInInspector]
    public bool isLinking = false;

    /// <summary>
    /// Link锚点微调y距离。
    /// </summary>
    public float deltaLinkPosY = 0f;

    /// <summary>
    /// 连接距离
    /// </summary>
    public float linkDistance = 1.5f;

    /// <summary>
    /// 最大连接距离
    /// </summary>
    public float maxLinkDistance = 3f;

    /// <summary>
    /// 玩家移动速度
    /// </summary>
    public float playerMoveSpeed = 0;

    /// <summary>
    /// 控制扔出后,弹力
    /// </summary>
    public float strikeForce = 1f;

    /// <summary>
    /// 控制扔出后,阻力
    /// </summary>
    public float strikeDrag = 1f;

    /// <summary>
    /// 扔出后，碰撞触发时间
    /// </summary>
    public float strikeTriggerTime = 1f;

    /// <summary>
    /// 是否已经被玩家投出去了
    /// </summary>
    public bool isThrown = false;

    [Header("空置是否含有延迟移动")]
    public bool isDelayMove;

    /// <summary>
    /// 初始化移动时间
    /// </summary>
    [HideInInspector]
    public float moveStartDelayTime = 0f;

    /// <summary>
    /// 备份原始移动速度
    /// </summary>
    private float mOriginMoveSpeed=0f;
    Monster m_Monster;

    protected void Start()
    { 
        // Caches the player's maxSpeed so Land and the distance limit can restore it after
        // FixedUpdate sets it to 0. strikeDrag is replaced here by the rigidbody's drag, so the
        // Inspector value is not used.
        player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
        playerMoveSpeed = player.maxSpeed;
        m_Rigidbody = GetComponent<Rigidbody2D>();
        strikeDrag = m_Rigidbody.drag;

        animSelf = GetComponent<Animator>();

        Physics2D.IgnoreCollision(player.m_Collider, GetComponent<BoxCollider2D>(), true);
        GetComponent<BoxCollider2D>().isTrigger = true;

        m_Monster = GetComponent<Monster>();
        // With isDelayMove set, the monster stands still for moveStartDelayTime seconds, then
        // StatDelayMove restores the saved speed.
        if (isDelayMove)
        {
            this.mOriginMoveSpeed = m_Monster.MoveSpeed;
            m_Monster.MoveSpeed = 0;
            StartCoroutine(StatDelayMove());
        }
       
    }
    /// <summary>
    /// 启动延迟移动
    /// </summary>
    /// <returns></returns>
    IEnumerator StatDelayMove()
    {
        yield return new WaitForSeconds(moveStartDelayTime);
        m_Monster.MoveSpeed = mOriginMoveSpeed;

    }
    void Update()
    {
        // Priority order: being carried gives State 3 even when isDead is set, otherwise State 1
        // while moving and State 4 while still. Once isDead is true, only linking changes the
        // value, so the State 2 set on collision stays.
        if (isLinking)
        {
            Physics2D.IgnoreCollision(player.m_Collider, transform.GetChild(0).GetComponent<BoxCollider2D>(), true);
            PlayAnimation(3);
        }
        else if (m_Monster.MoveSpeed > 0 && isDead == false)
        {
            PlayAnimation(1);
        }
        else if (m_Monster.MoveSpeed == 0 && isDead == false)
        {
            PlayAnimation(4);
        }
    }

    public void Lift()
    {
        // Switches the monster to its static state; RetrieveTrigger reverts this after a throw.
        if (m_Monster!=null&&isDelayMove)
        {
            m_Monster.m_StateMachine.ChangeState(m_Monster.m_StaticState);
        }
        // Mass 1 lets FixedUpdate's velocity drag the body; Land and SetStateWhenStand set 9999 to
        // pin it.
        m_Rigidbody.mass = 1;

        isLinking = true;
        Physics2D.IgnoreCollision(player.m_Collider, transform.GetChild(0).GetComponent<BoxCollider2D>(), true);
    }

    public void Land()
    {
        // Becomes solid on landing so a thrown body can collide; the Movend branch turns it back
        // into a trigger at once.
        GetComponent<BoxCollider2D>().isTrigger = false;
        player.m_Rigidbody.velocity = Vector2.zero;
        player.maxSpeed = playerMoveSpeed;
        m_StateEffect.Transport = player.m_StateEffect.Transport;
        if (anim)
        {
            anim.Play(ConstValues.MechanismAnimationName.ITEMBOX_END_LINK);
        }

        // Letting go while moving throws the body in the facing direction at strikeForce; a stop sets it
        // down with heavy mass so it hardly moves.
        switch (player.CurrentMoveState)
        {
            case PlayerController.MoveState.Moving:
                
                isThrown = true;
                m_Rigidbody.drag = strikeDrag;
                Vector2 force = Vector2.zero;
                switch (player.m_Direction)
                {
                    case PlayerController.MoveDirection.Up:
                        force = Vector2.up;
                        break;
                    case PlayerController.MoveDirection.Down:
                        force = Vector2.down;
                        break;
                    case PlayerController.MoveDirection.Left:
                        force = Vector2.left;
                        break;
                    case PlayerController.MoveDirection.Right:
                        force = Vector2.right;
                        break;
                    default:
                        break;
                }
                // Velocity is set directly, so strikeForce is the launch speed. With strikeForce 8
                // and facing Left, the body starts at (-8, 0) and then slows under strikeDrag. An
                // unmatched direction leaves force at zero.
                m_Rigidbody.velocity = force * strikeForce;
                
                StartCoroutine(SetStateWhenStand());
                break;
            case PlayerController.MoveState.Movend:
                m_Rigidbody.mass = 9999f;
                GetComponent<BoxCollider2D>().isTrigger = true;
                break;
            default:
                break;
        }

        isLinking = false;
    }

    /// <summary>
    /// Reverts the monster's state machine, undoing Lift's switch to the static state. After
    /// strikeTriggerTime seconds it makes the collider a trigger again, so the thrown body stops
    /// blocking.
    /// </summary>
    IEnumerator RetrieveTrigger()
    {
        if (isDelayMove)
        {
            m_Monster.m_StateMachine.RevertToPreviousState();
        }
        yield return new WaitForSeconds(strikeTriggerTime);
        this.GetComponent<BoxCollider2D>().isTrigger = true;
    }

    IEnumerator SetStateWhenStand()
    {
        // Trigger restoring runs in parallel. This loop checks once per frame until both velocity
        // components are within 1, then stops the body, pins it with mass 9999 and lets the player
        // collide with its child collider again.
        StartCoroutine(RetrieveTrigger());
        while (true)
        {
            yield return null;
            if (Mathf.Abs(m_Rigidbody.velocity.x) <= 1.0f && Mathf.Abs(m_Rigidbody.velocity.y) <= 1.0f)
            {
                isThrown = false;
                m_Rigidbody.mass = 9999f;
                m_Rigidbody.velocity = Vector2.zero;
                Physics2D.IgnoreCollision(player.m_Collider, transform.GetChild(0).GetComponent<BoxCollider2D>(), false);
                yield break;
            }
        }
    }

    protected void FixedUpdate()
    {
        if (isLinking)
        {
            #region Link下的基本移动逻辑
            // Beyond linkDistance the body is pulled toward the player's position raised by
            // deltaLinkPosY. With maxSpeed 5 it moves at 5.8, and during a dodge it moves at the
            // player's current speed plus 9.
            if (Vector2.Distance(m_Rigidbody.position, player.m_Rigidbody.position) >= linkDistance)//当连接距离大于等于设定的连接距离
            {
                if (player.m_StateEffect.Dodge <= 0)
                {
                    m_Rigidbody.velocity = (player.m_Rigidbody.position + Vector2.up * deltaLinkPosY - m_Rigidbody.position).normalized * (player.maxSpeed + 0.8f);
                }
                else
                {
                    m_Rigidbody.velocity = (player.m_Rigidbody.position + Vector2.up * deltaLinkPosY - m_Rigidbody.position).normalized * (player.m_Rigidbody.velocity.magnitude + 9f);
                }
            }           
            else
            {
                // Inside linkDistance the body stops, except during a dodge, when it follows at
                // the player's speed plus 4.
                m_Rigidbody.velocity = Vector2.zero;
                if(player.m_StateEffect.Dodge>0)
                {
                    m_Rigidbody.velocity = (player.m_Rigidbody.position + Vector2.up * deltaLinkPosY - m_Rigidbody.position).normalized * (player.m_Rigidbody.velocity.magnitude + 4f);
                }
            }
            #endregion

            #region 进行限制不让玩家靠的太近
            // Tether check at maxLinkDistance or more: a player heading more than 90 degrees away
            // from the body gets maxSpeed 0, for example when moving right with the body to the
            // left. Turning back toward the body restores playerMoveSpeed.
            if (Vector2.Distance(m_Rigidbody.position, player.m_Rigidbody.position) >= maxLinkDistance)
            {
                if (Vector2.Angle(player.direction, (m_Rigidbody.position - player.m_Rigidbody.position)) > 90)
                {
                    player.maxSpeed = 0;
                }
                else
                {
                    player.maxSpeed = playerMoveSpeed;
                }
            }
            else
            {
                player.maxSpeed = playerMoveSpeed;
            }
            #endregion

            // 同步传送门状态，不然会把播放传送特效的角色碰没了。
            if (player.m_StateEffect.Transport > 0)
            {
                transform.position = new Vector3(player.m_Rigidbody.position.x, player.m_Rigidbody.position.y, transform.position.z);
            }
            // Transport stays 1 while carried; Land copies the player's value back.
            m_StateEffect.Transport = 1;
        }
    }

    public void UseDeath()
    {
        this.Death();
    }

    public override void Death()
    {
        base.Death();
        GameObject.Destroy(gameObject);
    }


    public bool isDead = false;

    Animator animSelf;

    public void PlayAnimation(int value)
    {
        // Skips bodies without an Animator and only writes State when it changes.
        if (animSelf == null)
        {
            return;
        }
        if (animSelf.GetInteger("State") != value)
        {
            animSelf.SetInteger("State", value);
        }
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (!isLinking)
        {
            if (other.transform.tag == "BossBuildBody")
            {
                
                // Only a moving body counts. Both bodies stop, are marked dead and get State 2,
                // which Update then leaves in place.
                if (transform.GetComponent<Monster>().m_Rigidbody.velocity.sqrMagnitude > 0)
                {                  
                    other.transform.GetComponent<Monster>().m_Rigidbody.velocity = Vector3.zero;
                    m_Monster.m_Rigidbody.velocity = Vector2.zero;
                    other.GetComponent<MonsterBuildBodyContorller>().isDead = true;
                    this.isDead = true;
                    other.GetComponent<MonsterBuildBodyContorller>().PlayAnimation(2);
                    PlayAnimation(2);
                }
            }
        }
      
    }

    void OnCollisionEnter2D(Collision2D other)
    {
    }
}

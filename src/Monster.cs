/*
 * Runs one enemy through a MonsterStateMachine whose patrol, follow, follow-back, static and fight
 * states read and write this object's public fields. Awake fetches the components and the
 * Player-tagged target and builds every state, then Init loads the patrol route and enters the
 * patrol state. Each frame Update ticks the state machine before the base update and copies Hp
 * into the animator. The Detection methods store in lastPlayerPos either the seen player position
 * or a sentinel, and the states switch on it. Move turns FindPath's node list into a queue that is
 * walked one node at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Immersion;
using System;
using ConstValues;
using UnityEngine.Events;

public class Monster : ActiveObject
{
    /// <summary>
    /// Supplies TargetPoint, startPoint and m_PathList; the patrol and follow code steer by writing
    /// TargetPoint, and Move follows the resulting list.
    /// </summary>
    [HideInInspector]
    public FindPath m_FindPath;

    /// <summary>
    /// Set in Awake from the Player-tagged object; the parameterless Detection does nothing while
    /// it is null.
    /// </summary>
    [HideInInspector]
    public Base player;

    public PatrolMoveMode currentPatrolMoveMode;

    [HideInInspector]
    public enum PatrolMoveMode
    {
        顺序巡逻,
        随机巡逻
    }

    /// <summary>
    /// World positions of the PatrolPoints children, captured once in Init; both Patrol overloads
    /// and UpdatePathMoveTargetPoint index into it at random or in order.
    /// </summary>
    private Vector3[] patrolPositions;

    /// <summary>
    /// Goal of the straight-line Patrol(); Init points it at the first patrol point, matching
    /// PathCount 0.
    /// </summary>
    [HideInInspector]
    public Vector3 target;

    public float PatrolMoveSpeed = 5;
    public float DetectionDistance = 10f;

    /// <summary>
    /// MonsterFollowState swaps DetectionDistance for this value on entry and restores the old one
    /// on exit for non-Boss monsters.
    /// </summary>
    public float DetectionDistanceInFollow = 11f;
    public float DetectionAngle = 180f;
    /// <summary>
    /// The follow state enters fight when the player's collider centre is closer than this; a Boss
    /// sets it to 0 in the fight state, after which that distance test can never pass.
    /// </summary>
    public float AttackDistance = 5f;
    public float MoveSpeed = 5f;

    /// <summary>
    /// Point that MonsterFollowBackState sets as its path target and snaps onto when the path runs
    /// out.
    /// </summary>
    [HideInInspector]
    public Vector3 startFollowPos;

    //子状态机的所有可能出现的状态
    [HideInInspector]
    public MonsterFightState m_FightState;

    [HideInInspector]
    public MonsterFollowState m_FollowState;
    [HideInInspector]
    public MonsterFollowBackState m_FollowBackState;

    [HideInInspector]
    public MonsterPatrolState m_PatrolState;

    [HideInInspector]
    public MonsterStaticState m_StaticState;

    /// <summary>
    /// Holds the current and global states; it is created before the state objects so Init can
    /// switch it into patrol.
    /// </summary>
    [HideInInspector]
    public MonsterStateMachine m_StateMachine;

    public FACSkillSetting currentFACSkillSetting;

    /// <summary>
    /// Close-attack tuning; the two radius and attack-point pairs are read by the
    /// AnimationBindNormalClose methods.
    /// </summary>
    [System.Serializable]
    public struct FACSkillSetting
    {
        public int AttackCircleMaxNumber;
        [Space(20f)]
        public int AttackMethod_01Number;
        public bool isMethod_01CanRepeat;
        public float Method_01CoolDown;
        public float AttackMethod_01Radious;
        public float N01_AttackPoint;

        [Space(20f)]
        public int AttackMethod_02Number;
        public bool isMethod_02CanRepeat;
        public float Method_02CoolDown;
        public float AttackMethod_02Radious;
        public float N02_AttackPoint;

        [Space(20f)]
        public int DelayUseSkillNumber;
        public int AttackRushNumber;

        public bool isRushCanRepeat;
        public float RushCoolDown;

    }

    public ShootBulletSkillSetting currentShootBulletSkillSetting;
    [System.Serializable]
    public struct ShootBulletSkillSetting
    {
        public GameObject bullet;
        public float shoutRate;
        public float attackDistance;
        public float ATk;
    }

    public CrashSkillSetting currentCrashSkillSetting;
    [System.Serializable]
    public struct CrashSkillSetting
    {
        [Header("Boss撞墙后的眩晕时间")]
        public float stunTime;
        public AnimationCurve speedCurve;
    }

    [Header("定义Boss进入第二阶段的血线（剩余1% ～ 99%后进入）")]
    [Range(1, 99)]
    public int SecondStage;


    public BuildBodySkillSetting currentBuildBodySkillSetting;
    [System.Serializable]
    public struct BuildBodySkillSetting
    {
        public GameObject smallBodyModel;
        public Transform[] positions;
        public float duration;
        public bool isEndQuealStart;
        public float minMoveTime;
        public float maxMoveTime;
        public float cooldown;
    }

    /// <summary>
    /// isFinishLaserAttack is written by MonsterAnimationController's laser animation events
    /// through this field directly, so the change lands on the stored struct.
    /// </summary>
    public LaserAttackSkillSetting currentLaserAttackSkillSetting;
    [System.Serializable]
    public struct LaserAttackSkillSetting
    {
        public float LaserLength;
        public float cooldown;
        public bool isFinishLaserAttack;
        public float laserTraceDisappearTime;
        public float attackPoint;
    }

    [HideInInspector]
    public MonsterAnimationController mac;

    /// <summary>
    /// Order matters: the base Awake, component lookups, player lookup and all state objects must
    /// exist before Init, which hands m_PatrolState to the state machine.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_FindPath = GetComponent<FindPath>();
        mac = GetComponent<MonsterAnimationController>();
        this.player = GameObject.FindGameObjectWithTag("Player").GetComponent<Base>();
        m_StateMachine = new MonsterStateMachine(this);
        m_FightState = new MonsterFightState();
        m_FollowState = new MonsterFollowState();
        m_FollowBackState = new MonsterFollowBackState();
        m_PatrolState = new MonsterPatrolState();
        m_StaticState = new MonsterStaticState();
        Init();
    }

    /// <summary>
    /// Virtual start-up hook; this version expects a child named PatrolPoints with at least one
    /// child, whose world positions become the route.
    /// </summary>
    protected virtual void Init()
    {
        Transform PatrolPoints = transform.FindChild("PatrolPoints");
        patrolPositions = new Vector3[PatrolPoints.childCount];
        for (int i = 0; i < PatrolPoints.childCount; i++)
        {
            patrolPositions[i] = PatrolPoints.GetChild(i).position;
        }
        target = patrolPositions[0];
        m_StateMachine.ChangeState(m_PatrolState);
    }

    /// <summary>
    /// Start runs after every Awake, so mac is already cached when the starting Hp is pushed to the
    /// animator.
    /// </summary>
    protected void Start()
    {
        currentActiveState = Base.ActiveState.Move;
        mac.MonsterAnimation(MonsterAnimationName.AnimationParameterName.FloatBossHp, this.Hp);
    }

    #region Move Methods
    void Patrol(Transform[] path)
    {

    }
    /// <summary>
    /// Straight-line patrol without pathfinding: moves toward target at PatrolMoveSpeed, snaps on
    /// within 0.2, and once on the point advances to the next one in order, wrapping at the end.
    /// </summary>
    public void Patrol()
    {
        // Patrolling pauses while any player position is recorded.
        if (lastPlayerPos != ConstVectorValue.ConstVectorValue_Vector2)
        {
            return;
        }
        Vector3 selfPos = new Vector3(this.transform.position.x, this.transform.position.y, 0);
        // Exact comparison works because the snap below copies target into the position; z is
        // flattened to 0 for the test.
        if (Vector3.Distance(selfPos, target) != 0)
        {
            // The direction is normalized so each frame moves PatrolMoveSpeed times deltaTime
            // regardless of distance.
            this.transform.Translate((target - this.transform.position).normalized * Time.deltaTime * PatrolMoveSpeed);
            selfPos = new Vector3(this.transform.position.x, this.transform.position.y, 0);
            if (Vector3.Distance(selfPos, target) < 0.2f)
            {
                this.transform.position = target;
            }
        }
        else if (Vector3.Distance(selfPos, patrolPositions[PathCount]) == 0)
        {
            PathCount = (++PathCount) % patrolPositions.Length;
            target = patrolPositions[PathCount];
        }

    }

    /// <summary>
    /// Pathfinding variant; the float only selects this overload. When FindPath's start point
    /// equals its target, a random patrol point is picked (possibly the same one) before Move
    /// follows the path.
    /// </summary>
    public void Patrol(float method)
    {
        base.Move(null);
        if (m_FindPath.startPoint.position == m_FindPath.TargetPoint)
        {
            m_FindPath.TargetPoint = patrolPositions[UnityEngine.Random.Range(0, patrolPositions.Length)];
        }
        Move();
    }

    /// <summary>
    /// Index of the current point for the ordered Patrol(); starts at 0.
    /// </summary>
    private int PathCount;


    /// <summary>
    /// Picks a random patrol point different from the current target; when no point differs, the
    /// target stays.
    /// </summary>
    public void UpdatePathMoveTargetPoint()
    {
        Vector3 tempTarget = patrolPositions[UnityEngine.Random.Range(0, patrolPositions.Length)];
        // The Array.Exists guard ends the retry loop when no point differs from the current
        // target, for example a route with one point.
        while (m_FindPath.TargetPoint == tempTarget && Array.Exists(patrolPositions, p => p != m_FindPath.TargetPoint))
        {
            tempTarget = patrolPositions[UnityEngine.Random.Range(0, patrolPositions.Length)];
        }
        m_FindPath.TargetPoint = tempTarget;
    }
    #endregion

    #region Search Method
    /// <summary>
    /// The sentinel ConstVectorValue_Vector2 means no player seen; any other value is where the
    /// player was seen. Patrol and the follow states branch on it.
    /// </summary>
    [HideInInspector]
    public Vector2 lastPlayerPos = ConstValues.ConstVectorValue.ConstVectorValue_Vector2;

    /// <summary>
    /// 判断玩家是进入怪物的检测范围
    /// </summary>
    public void Detection(Vector2 direction)
    {
        lastPlayerPos = Actions.DetectView(this, player.gameObject, DetectionDistance, 180, direction, 5, 1024);
    }

    /// <summary>
    /// Looks along the current facing; a direction outside the four cases leaves lastPlayerPos
    /// unchanged.
    /// </summary>
    public void Detection()
    {
        if (player == null)
        {
            return;
        }
        switch (m_Direction)
        {
            case MoveDirection.Up:
                lastPlayerPos = Actions.DetectView(this, player.gameObject, DetectionDistance, DetectionAngle, Vector2.up, 5, 1024);
                break;
            case MoveDirection.Down:
                lastPlayerPos = Actions.DetectView(this, player.gameObject, DetectionDistance, DetectionAngle, Vector2.down, 5, 1024);
                break;
            case MoveDirection.Left:
                lastPlayerPos = Actions.DetectView(this, player.gameObject, DetectionDistance, DetectionAngle, Vector2.left, 5, 1024);
                break;
            case MoveDirection.Right:
                lastPlayerPos = Actions.DetectView(this, player.gameObject, DetectionDistance, DetectionAngle, Vector2.right, 5, 1024);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Physics variant the follow states call with 0: gathers colliders within DetectionDistance
    /// and, for the first Player-tagged one, checks line of sight and then the facing cone.
    /// </summary>
    public void Detection(float version)
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(new Vector2(transform.position.x, transform.position.y), DetectionDistance, 1024);
        foreach (var item in colliders)
        {
            if (item.transform.tag == "Player")
            {
                // XY offset from monster to player, used both as the ray direction and for the
                // cone angle.
                Vector2 vectorPos = new Vector2((item.transform.position - transform.position).x, (item.transform.position - transform.position).y);
                Debug.DrawLine(new Vector2(transform.position.x, transform.position.y), new Vector2(item.transform.position.x, item.transform.position.y), Color.red);
                // Physics2D.RaycastAll sorts hits by distance, so index 0 is the nearest object on
                // the line; if it is not the player the view is blocked and the method returns,
                // leaving whatever earlier loop passes stored.
                RaycastHit2D[] raycastHit2Ds = Physics2D.RaycastAll((Vector2)transform.position, vectorPos, 20f, 3072);
                if (raycastHit2Ds.Length != 0)
                {
                    if (raycastHit2Ds[0].collider != null)
                    {
                        if (raycastHit2Ds[0].transform.tag != "Player")
                        {

                            return;
                        }
                    }
                }

                switch (m_Direction)
                {
                    case MoveDirection.Up:
                        // The player counts as seen within half of DetectionAngle less one degree
                        // of the facing axis; DetectionAngle 180 accepts up to 89 degrees.
                        if (Vector2.Angle(Vector2.up, vectorPos) <= DetectionAngle / 2 - 1)
                        {
                            lastPlayerPos = new Vector2(item.transform.position.x, item.transform.position.y);
                        }
                        else
                        {
                            lastPlayerPos = ConstVectorValue.ConstVectorValue_Vector2;
                        }
                        Debug.DrawRay(transform.position, vectorPos, Color.yellow);
                        Debug.DrawRay(transform.position, Vector2.up * 100, Color.yellow);
                        break;
                    case MoveDirection.Down:
                        if (Vector2.Angle(Vector2.down, vectorPos) <= DetectionAngle / 2 - 1)
                        {
                            lastPlayerPos = new Vector2(item.transform.position.x, item.transform.position.y);
                        }
                        else
                        {
                            lastPlayerPos = ConstVectorValue.ConstVectorValue_Vector2;
                        }
                        Debug.DrawRay(transform.position, vectorPos, Color.yellow);
                        Debug.DrawRay(transform.position, Vector2.down * 100, Color.yellow);
                        break;
                    case MoveDirection.Left:
                        if (Vector2.Angle(Vector2.left, vectorPos) <= DetectionAngle / 2 - 1)
                        {
                            lastPlayerPos = new Vector2(item.transform.position.x, item.transform.position.y);
                        }
                        else
                        {
                            lastPlayerPos = ConstVectorValue.ConstVectorValue_Vector2;
                        }
                        Debug.DrawRay(transform.position, vectorPos, Color.yellow);
                        Debug.DrawRay(transform.position, Vector2.left * 100, Color.yellow);
                        break;
                    case MoveDirection.Right:
                        if (Vector2.Angle(Vector2.right, vectorPos) <= DetectionAngle / 2 - 1)
                        {
                            lastPlayerPos = new Vector2(item.transform.position.x, item.transform.position.y);
                        }
                        else
                        {
                            lastPlayerPos = ConstVectorValue.ConstVectorValue_Vector2;
                        }
                        Debug.DrawRay(transform.position, vectorPos, Color.yellow);
                        Debug.DrawRay(transform.position, Vector2.right * 100, Color.yellow);
                        break;
                    default:
                        break;
                }
                // Stops at the first Player collider so later colliders cannot overwrite the
                // result.
                break;
            }
            else
            {
                // A non-player collider clears the result, but a Player collider later in the
                // array still sets it.
                lastPlayerPos = ConstVectorValue.ConstVectorValue_Vector2;
            }
        }
        // With no colliders the loop body never runs, so the result is cleared here.
        if (colliders.Length == 0)
        {
            lastPlayerPos = ConstVectorValue.ConstVectorValue_Vector2;
        }

    }

    #endregion

    /// <summary>
    /// State logic runs before the base update, then Hp is sent to the animator each frame.
    /// </summary>
    protected override void Update()
    {
        m_StateMachine.OnUpdate();
        base.Update();
        mac.MonsterAnimation(MonsterAnimationName.AnimationParameterName.FloatBossHp, this.Hp);
    }

    void OnDrawGizmos()
    {
        //绘制检测范围
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, DetectionDistance);
    }

    #region Follow Methods

    /// <summary>
    /// 记录上一次的寻路路线
    /// </summary>
    private List<Node> lastPath;

    /// <summary>
    /// Seeds the truePath queue from FindPath's list the first time, refills it whenever the list
    /// differs by node positions, then steps toward the head node. A null or empty list moves
    /// nothing.
    /// </summary>
    public override void Move(params object[] objs)
    {
        base.Move(objs);
        if (m_FindPath.m_PathList != null && m_FindPath.m_PathList.Count > 0)
        {
            if (lastPath == null)
            {
                lastPath = m_FindPath.m_PathList;
                for (int i = 0; i < m_FindPath.m_PathList.Count; i++)
                {
                    truePath.Enqueue(m_FindPath.m_PathList[i]);
                }
            }
            // A changed path clears progress and restarts the queue from the new list's first
            // node.
            if (!IsSameList(lastPath, m_FindPath.m_PathList))
            {
                truePath.Clear();
                for (int i = 0; i < m_FindPath.m_PathList.Count; i++)
                {
                    truePath.Enqueue(m_FindPath.m_PathList[i]);
                }
                lastPath = m_FindPath.m_PathList;
            }
            if (truePath.Count != 0)
            {
                PathMove();
            }
        }
    }

    /// <summary>
    /// 判断两个列表是否相等
    /// </summary>
    /// <param name="l1">列表一</param>
    /// <param name="l2">列表二</param>
    bool IsSameList(List<Node> l1, List<Node> l2)
    {
        // Compares element by element on worldPos; both lists must be non-null.
        if (l1.Count != l2.Count)
        {
            return false;
        }
        for (int i = 0; i < l2.Count; i++)
        {
            if (l1[i].worldPos != l2[i].worldPos)
            {
                return false;
            }
        }
        return true;
    }

    private Queue<Node> truePath = new Queue<Node>();
    /// <summary>
    /// Translates by the unnormalized offset times deltaTime and MoveSpeed, so the step shrinks
    /// near the node: 1 unit away with MoveSpeed 5 and deltaTime 0.02 moves 0.1. The 0.01 snap then
    /// dequeues and hands over to the next node. Move calls this only with a non-empty queue.
    /// </summary>
    void PathMove()
    {
        this.transform.Translate((truePath.Peek().worldPos - this.transform.position) * Time.deltaTime * MoveSpeed);
        if (Vector3.Distance(this.transform.position, truePath.Peek().worldPos) < 0.01f)
        {
            this.transform.position = truePath.Dequeue().worldPos;
        }
    }
    #endregion


    public GameObject ShootBullet(Quaternion originAngle)
    {
        return null;
    }


    /// <summary>
    /// 矫正角色的朝向
    /// </summary>
    /// <param name="moveTarget">目标点</param>
    public void AmendMoveDirection(Vector3 moveTarget)
    {
        Vector2 target = new Vector2(moveTarget.x, moveTarget.y);
        Vector2 directionVector = new Vector2((moveTarget - this.transform.position).x, (moveTarget - this.transform.position).y);
        float angle = Vector2.Angle(Vector2.up, directionVector.normalized);
        if (angle > 10 && angle <= 120)
        {
            if (target.x > this.transform.position.x)
            {
                this.m_Direction = MoveDirection.Right;
                ControlDirectionAnimation("Right");
            }
            else if (target.x < this.transform.position.x)
            {
                this.m_Direction = MoveDirection.Left;
                ControlDirectionAnimation("Left");
            }
        }
        else
        {
            if (target.y > this.transform.position.y)
            {
                this.m_Direction = MoveDirection.Up;
                ControlDirectionAnimation("Up");
            }
            else if (target.y < this.transform.position.y)
            {
                this.m_Direction = MoveDirection.Down;
                ControlDirectionAnimation("Down");
            }
        }
        if (mac != null)
        {
            mac.MonsterMoveAnimation(m_Direction);
        }
    }

    public void UseDeath()
    {
        Death();
    }

    /// <summary>
    /// Unity defers Destroy until after the current frame's update, so the state set on the next
    /// line still reaches this object.
    /// </summary>
    public override void Death()
    {
        base.Death();
        UnityEngine.Object.Destroy(this.gameObject);
        currentActiveState = ActiveState.Death;
    }

    #region AnimationBind

    /// <summary>
    /// Animation events that run a close attack against Player-tagged objects with the matching
    /// FACSkillSetting radius and attack point.
    /// </summary>
    public void AnimationBindNormalClose_01Attack()
    {
        CloseAttack(currentFACSkillSetting.AttackMethod_01Radious, new string[] { "Player" }, currentFACSkillSetting.N01_AttackPoint);
    }

    public void AnimationBindNormalClose_02Attack()
    {
        CloseAttack(currentFACSkillSetting.AttackMethod_02Radious, new string[] { "Player" }, currentFACSkillSetting.N02_AttackPoint);
    }

    /// <summary>
    /// Passes the current facing on to the base attack.
    /// </summary>
    public override void CloseAttack(float attackRadius, string[] BeAttackedTags, float ATK)
    {
        base.CloseAttack(attackRadius, BeAttackedTags, ATK, m_Direction);
    }

    #endregion

    #region TakeDamage

    /// <summary>
    /// Hp is reduced here after the base call; Update forwards the new value to the animator.
    /// </summary>
    public override void TakeDamage(Base origin, float injureValue)
    {
        base.TakeDamage(origin, injureValue);
        Hp -= injureValue;
    }

    #endregion

    #region Death Camera Movie Method

    public UnityEvent DeathCameraEvent;

    /// <summary>
    /// 丧尸死亡的时候就会执行这个摄像机方法
    /// </summary>
    public void DeathCameraMove()
    {
        // hasShowDeathMovie is raised only together with invoking the event.
        if (DeathCameraEvent != null)
        {
            DeathCameraEvent.Invoke();
            mac.anim.SetBool("hasShowDeathMovie", true);
        }
    }

    /// <summary>
    /// 播放角色的死亡动画
    /// </summary>
    /// <param name="deathAniamtionName">死亡动画的名称</param>
    public virtual void PlayDeathAniamtion(string deathAniamtionName)
    {
        // Animator.Play jumps straight to the named state on mac's animator.
        mac.anim.Play(deathAniamtionName);
    }

    #endregion

}

/*
 * Player character. Awake snapshots hp, full hp and max speed for Restart, and Start gathers
 * components and builds the state machine that ChangeState maps the State enum onto. Affect sends
 * environment effects to handlers that change counters in m_StateEffect (fall, land, floatIsle,
 * Ice, transport); most of them then test ScanFallDeath. sm exists only after Start, so
 * ChangeState must not be called before that.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Immersion;
using UnityEngine.SceneManagement;

[AddComponentMenu("孤独星球/生物/玩家角色/角色")]
public class PlayerController : Base, IEffect
{
    public Animator anim;
    public MoveDirection m_Direction;
    public Vector2 direction;
    [HideInInspector]
    public ReliveSite reliveSite;

    private StateMachine sm;

    [HideInInspector]
    public bool isOnFloatIsle;

    [HideInInspector]
    public SpecialState currentSpecialState;
    private MoveState currentMoveState;
    public MoveState CurrentMoveState
    {
        get { return currentMoveState; }
        set { currentMoveState = value; }
    }
    private bool isGetKeyInput;
    private Vector2 inputDirection;
    private bool hasBindMoveEvent;
    [Tooltip("最小移动速度，用于让角色每次移动都有个最小距离")]
    public float minSpeed;
    [HideInInspector]
    public float externAdditionSpeed;
    [HideInInspector]
    public float externFriction;
    [Tooltip("移动的最高速度")]
    public float maxSpeed = 5f;
    [Tooltip("摩擦力,代表每秒钟的速度变化量")]
    public float friction = 1.7f;
    [Tooltip("移动速度")]
    [HideInInspector]
    public Vector2 velocity;
    [Tooltip("阴影的动画")]
    public Animator shadowAnim;
    [Tooltip("跑动转向的烟雾")]
    public ParticleSystem runSmoke;
    /// <summary>
    /// Prefabs that GenerateDeathMarks picks from at random.
    /// </summary>
    [Tooltip("标记玩家曾经死亡的位置")]
    public DeathMark[] deathMarks;
    [Tooltip("场景中最多有几个死亡标记")]
    [SerializeField]
    private int deathMarksMaxCount = 50;
    /// <summary>
    /// Spawned marks, oldest first; once full, the oldest is moved and rotated to the end.
    /// </summary>
    private List<DeathMark> deathMarkContainer = new List<DeathMark>();
    private int deathMarkIndex;
    /// <summary>
    /// Filled in Awake and read by Restart.
    /// </summary>
    private ParameterRecord pr;

    [HideInInspector]
    public InputUnit inputUnit;
    [HideInInspector]
    public PlayerAudioUnit audio;
    [HideInInspector]
    public InjureModule injure;
    [HideInInspector]
    public AreaDetectUnit areaDetector;

    /// <summary>
    /// Up starts at 1, so UseWeapon indexes its hit points with (int)m_Direction - 1, which gives 0
    /// to 3 for Up, Down, Left and Right.
    /// </summary>
    public enum MoveDirection
    {
        Up = 1,
        Down,
        Left,
        Right
    }

    /// <summary>
    /// When this is 0 or less, Restart reloads the active scene.
    /// </summary>
    private int reliveCount = 1;
    public enum MoveState
    {
        Moving,
        Movend
    }

    private struct ParameterRecord
    {
        public float hp;
        public float fullHp;
        public float MoveSpeed;
    }

    [Tooltip("从普通站立变成球形站立所需时间")]
    public float enterIdleBallTime = 5f;

    [HeaderAttribute("冲刺相关")]
    [Tooltip("冲刺时的移动速度")]
    public float dodgeSpeed = 20f;
    [Tooltip("冲刺的距离")]
    public float dodgeDistance = 5f;

    public enum SpecialState
    {
        SpecialIdle = 0,
        PushBox = 1,
        NormalAttack = 2
    }
    public enum PushBoxState
    {
        Idle = 0,
        PushBox = 1,
        PullBox = 2
    }

    public event VoidFunc reliveEvt;
    public event AffectFunc affectEvt;
    public event VoidFunc transportEvt;
    protected override void Awake()
    {
        base.Awake();
        currentSpecialState = SpecialState.SpecialIdle;
        CurrentMoveState = MoveState.Movend;

        // Taken after base.Awake, so Restart can bring back the starting values after damage or
        // speed changes.
        pr.hp = Hp;
        pr.fullHp = FullHp;
        pr.MoveSpeed = maxSpeed;
        // Losing a broken ground is judged next frame, as a float isle exit is.
        m_StateEffect.LandEvt += () => Components.WaitNextFrame(this, () =>
        {
            if (ScanFallDeath() && currentActiveState != ActiveState.Death)
            {
                ChangeState(State.Death);
            }
        });
    }

    protected void Start()
    {
        inputUnit = GetComponent<InputUnit>();
        audio = GetComponentInChildren<PlayerAudioUnit>();
        injure = GetComponentInChildren<InjureModule>();
        areaDetector = GetComponentInChildren<AreaDetectUnit>();
        sm = new StateMachine(this);
        ChangeState(State.Idle);
    }

    private void Update()
    {
        UpdateZAxis();
        sm.Update();
        // The keyboard dodge is skipped on mobile, while dead, and while the Transport counter is
        // positive.
        if (!Application.isMobilePlatform && currentActiveState != ActiveState.Death && m_StateEffect.Transport <= 0)
        {
            if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.Joystick1Button6))
            {
                // The dodge key is read after the state machine update, so a dodge request in this
                // frame overrides the switch made in the update, unless that was a death.
                ChangeState(State.Dodge);
            }
        }
    }

    void FixedUpdate()
    {
        sm.FixedUpdate();
    }

    public override void TakeDamage(Base origin, float injureValue)
    {
        base.TakeDamage(origin, injureValue);
        // Hp is reduced after base.TakeDamage; for example Hp 3 and injureValue 5 give -2, which
        // triggers Death.
        Hp -= injureValue;
        if (Hp <= 0)
        {
            Death();
        }
    }

    public override void Death()
    {
        ChangeState(State.Death);
    }

    private void FallDeath()
    {
        // Stricter than ScanFallDeath: a dodge in progress also prevents this death.
        if (m_StateEffect.fall > 0 && m_StateEffect.land <= 0 && m_StateEffect.dodge <= 0 && m_StateEffect.transport <= 0)
        {
            ChangeState(State.Death);
        }
    }

    public void MeetEnemyDeath()
    {
        Death();
    }

    //玩家重生方法
    public void Restart()
    {
        if (reliveCount > 0)
        {
            Hp = pr.hp;
            FullHp = pr.fullHp;
            maxSpeed = pr.MoveSpeed;
            // Clearing Transport lets the dodge key and saw damage, which both need Transport <=
            // 0, work again after reviving.
            m_StateEffect.Transport = 0;
            if (reliveEvt != null)
                reliveEvt();
            if (reliveSite)
                reliveSite.DoReset();
            // The switch back to Idle is scheduled through Components.WaitToDo with 0.1 instead of
            // being made at once.
            Components.WaitToDo(this, () =>
            {
                ChangeState(State.Idle);
            }, 0.1f);
        }
        else
        {
            // With no revives left, the active scene is reloaded by build index.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }

    public void ChangeState(State state)
    {
        // Each State maps to one state class; there is no default case, so a value not listed
        // leaves the current state unchanged.
        switch (state)
        {
            case State.Idle: sm.SwitchTo<PlayerIdleState>(); break;
            case State.Move: sm.SwitchTo<PlayerSlipMoveEightDirState>(); break;
            case State.Death: sm.SwitchTo<PlayerDeathState>(); break;
            case State.Attack: sm.SwitchTo<PlayerAttackState>(); break;
            case State.Dodge: sm.SwitchTo<PlayerDodgeState>(); break;
            case State.Transport: sm.SwitchTo<PlayerTransportState>(); break;
        }
    }

    public void BackState()
    {
        sm.Back();
    }

    public void Affect(EffectType type, EffectData data)
    {
        switch (type)
        {
            case EffectType.Transport: AffectPortalTrans(data as TransportEffectData); break;
            case EffectType.LevelExit: AffectLevelExit(); break;
            case EffectType.Chasm: AffectChasm(data as ChasmEffectData); break;
            case EffectType.FloatIsle: AffectFloatIsle(data as FloatIsleEffectData); break;
            case EffectType.Bridge: AffectBridge(data as BridgeEffectData); break;
            case EffectType.NeedleLurker: AffectNeedleLurker(data as NeedleLurkerEffectData); break;
            case EffectType.Ice: AffectIce(data as IceEffectData); break;
            case EffectType.Bomb: AffectBomb(data as BombEffectData); break;
            case EffectType.Saw: AffectSaw(data as SawEffectData); break;
        }
        // Raised after the handler for every effect type, including types with no case above.
        if (affectEvt != null)
            affectEvt(type, data);
    }

    private void AffectSaw(SawEffectData data)
    {
        //如果碰到了锯子，并且没有在传送，则触发伤害
        if (data.isEnter && currentActiveState != ActiveState.Death && m_StateEffect.Transport <= 0)
            injure.Hit(data.damage);
    }

    private void AffectBomb(BombEffectData data)
    {
        if (currentActiveState != ActiveState.Death)
            injure.Hit(data.damagePoint);
    }

    private void AffectIce(IceEffectData data)
    {
        if (data.isEnter)
        {
            m_StateEffect.Ice++;
            // Only the first ice area entered (Ice becomes 1) sets the values, so overlapping
            // areas keep the first area's settings.
            if (m_StateEffect.Ice <= 1)
            {
                // This keeps the total friction from going below zero: with friction 1.7,
                // data.friction -1 gives 0.7 >= 0, so -1 is used; data.friction -3 gives -1.3, so
                // -1.7 is used.
                externFriction = data.friction + friction >= 0 ? data.friction : -friction;
                externAdditionSpeed = data.speed;
            }
        }
        else
        {
            // Friction and speed are reset only when the last overlapping ice area is left.
            if (--m_StateEffect.Ice <= 0)
            {
                externFriction = 0;
                externAdditionSpeed = 0;
            }
        }
    }

    private void AffectNeedleLurker(NeedleLurkerEffectData data)
    {
        if (currentActiveState != ActiveState.Death)
        {
            injure.Hit(data.hitPoint);
        }
    }

    private void AffectBridge(BridgeEffectData data)
    {
        if (data.isEnter)
        {
            // A bridge counts as land, so while it is overlapped it cancels a chasm's fall; here
            // the check runs at once, not a frame later.
            m_StateEffect.land++;
        }
        else
        {
            m_StateEffect.land--;
        }
        if (ScanFallDeath() && currentActiveState != ActiveState.Death)
        {
            ChangeState(State.Death);
        }
    }

    private void AffectPortalTrans(TransportEffectData data)
    {
        if (data.isEnter && m_StateEffect.transport <= 0)
        {
            ChangeState(State.Transport);
        }
    }

    private void AffectLevelExit()
    {
        ChangeState(State.Transport);
    }

    private void AffectChasm(ChasmEffectData data)
    {
        if (data.isEnter)
        {
            ++m_StateEffect.fall;
            // The check waits one frame so that land counters raised by other areas in the same
            // frame are counted.
            Components.WaitNextFrame(this, () =>
            {
                if (ScanFallDeath() && currentActiveState != ActiveState.Death)
                {
                    ChangeState(State.Death);
                }
            });
        }
        else
        {
            --m_StateEffect.fall;
        }
    }

    private void AffectFloatIsle(FloatIsleEffectData data)
    {
        if (data.isEnter)
        {
            ++m_StateEffect.land;
            // floatIsle is counted apart from land, so isOnFloatIsle clears only when the last
            // overlapping isle is left.
            ++m_StateEffect.floatIsle;
            isOnFloatIsle = true;
        }
        else
        {
            --m_StateEffect.land;
            if (--m_StateEffect.floatIsle <= 0)
                isOnFloatIsle = false;
            Components.WaitNextFrame(this, () =>
            {
                if (ScanFallDeath() && currentActiveState != ActiveState.Death)
                {
                    ChangeState(State.Death);
                }
            });
        }
    }

    public enum State
    {
        Idle, Move, Death, Attack, Dodge, Transport
    }

    /// <summary>
    /// Needs a chasm (fall &gt; 0), no land and no transport; for example fall 1 with land 1
    /// returns false.
    /// </summary>
    public bool ScanFallDeath()
    {
        if (m_StateEffect.fall > 0 && m_StateEffect.land <= 0 && m_StateEffect.transport <= 0)
        {
            return true;
        }
        return false;
    }
    /*
	 * 传送结束回调函数
	 * */
    public void TransportComplete()
    {
        ChangeState(State.Idle);
    }

    public void InvokeTransportEvt()
    {
        if (transportEvt != null)
        {
            transportEvt();
        }
    }

    public void GenerateDeathMarks(Vector2 pos)
    {
        if (deathMarks.Length == 0)
        {
            return;
        }
        // The integer Range excludes its maximum, so the index stays within 0 to Length - 1.
        var randomIndex = UnityEngine.Random.Range(0, deathMarks.Length);
        DeathMark dm;
        // Below the cap, a new mark is spawned at pos through ResLoad.Load and appended.
        if (deathMarkContainer.Count < deathMarksMaxCount)
        {
            var go = ResLoad.Load(deathMarks[randomIndex].gameObject, pos, Quaternion.identity);
            dm = go.GetComponent<DeathMark>();
            deathMarkContainer.Add(dm);
        }
        else
        {
            if (deathMarkIndex == deathMarksMaxCount)
            {
                deathMarkIndex = 0;
            }
            // At the cap, the oldest mark moves to pos and goes from the front to the back, so the
            // count stays at the cap; with 50, the 51st death reuses the first mark.
            dm = deathMarkContainer[0];
            deathMarkContainer[0].transform.position = pos;
            deathMarkContainer.Add(dm);
            deathMarkContainer.RemoveAt(0);
        }
        // areaUnit is optional; when present, its area detection runs again around the new
        // position.
        if (dm.areaUnit)
        {
            dm.areaUnit.DetectAreaByCenter();
        }
    }
}

/*
 * A throwable box that the player drags behind them and can throw, built on Mechanism, with its
 * behaviour in a state machine of Idle, Lift, Flying and Death states. Update refreshes the z
 * coordinate and ticks the current state. Lift() and Land() only raise liftEvt and landEvt, so
 * whichever state has subscribed decides what they do. World effects arrive through Affect, which
 * applies box-level handling (teleport, saw and spike damage, ground counting) before forwarding
 * to the active state. The land and fall counters on the shared StateEffect decide when the box is
 * lost into a chasm. Start takes an "init" memento, and Relive restores it.
 */
using UnityEngine;

/// <summary>
/// 可投掷的箱子，可以跟随玩家反方向移动
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("孤独星球/机关/箱子/箱子")]
public class ItemBox : Mechanism, Immersion.IEffect, IRelive
{
    public Animator anim;
    [Tooltip("被扔出去时初始速度")]
    public float strikeForce = 1.0f;
    /// <summary>
    /// Overwritten in Start with the rigidbody's drag, and put back on the rigidbody by the Flying
    /// state when the box is thrown.
    /// </summary>
    [HideInInspector]
    public float strikeDrag = 1.0f;
    [SerializeField]
    private float strikeTriggerTime = 0;
    /// <summary>
    /// The Lift state copies this on entry. While the box is closer than this to the player, its
    /// velocity is held at zero.
    /// </summary>
    [Tooltip("玩家离箱子的距离超过该值后箱子才会跟着玩家移动")]
    public float linkDistance = 1.5f;
    /// <summary>
    /// Used by the Lift state only as a scale. The pull speed reaches its target once the distance
    /// hits 1.2 times this value.
    /// </summary>
    [Tooltip("最远的连接距离，超过该距离后玩家不能向前移动")]
    public float maxLinkDistance = 3.0f;
    /// <summary>
    /// Set by AffectSpecialActPerceive. The Idle state reads it on entry so the box shows the
    /// perceive animation again if the player is already near.
    /// </summary>
    [HideInInspector]
    public bool inPerceiveArea = false;
    //是否被连接拉动着
    [HideInInspector]
    public bool isLinking = false;
    //是否被扔出去
    [HideInInspector]
    public bool isThrown = false;
    private PlayerController player;
    private Coroutine detectFallCor;   //检测掉落动画的协程
    public ItemBoxView view;
    [HideInInspector]
    public ItemBoxAudioUnit audio;
    [Tooltip("箱子被击碎的效果")]
    public SkeletonAnimation breakAnim;
    [HideInInspector]
    public int originSortingLayer;  //初始的sortinglayer
    /// <summary>
    /// Written by the Idle, Lift and Flying states when each is entered.
    /// </summary>
    public State state; //当前状态
    public event Immersion.AffectFunc affectEvt;
    public event VoidFunc liftEvt;
    public event VoidFunc landEvt;
    private StateMachine sm;    //箱子的工作模式
    [HideInInspector]
    public AreaDetectUnit areaDetector;  //地图边缘探测单位
    private InjureModule injure;
    protected override void Awake()
    {
        // Must run first, because it sets mainBase and the shared StateEffect that the LandEvt
        // subscription below uses.
        base.Awake();
        view = new ItemBoxView(this);
        audio = GetComponentInChildren<ItemBoxAudioUnit>();
        sm = new StateMachine(this);
        injure = GetComponentInChildren<InjureModule>();
        areaDetector = GetComponentInChildren<AreaDetectUnit>();
        // Losing a broken ground is judged at the end of the frame, as a bridge exit is.
        mainBase.m_StateEffect.LandEvt += () => Immersion.Components.WaitEndOfFrame(this, () =>
        {
            if (mainBase.m_StateEffect.land <= 0 && mainBase.m_StateEffect.fall > 0 && !isThrown)
            {
                ChangeState(State.Death);
            }
        });
    }
    /// <summary>
    /// The Idle state is entered before the "init" memento is taken, so the snapshot holds the
    /// zeroed velocity that Idle sets.
    /// </summary>
    protected void Start()
    {
        UpdateZAxis();
        ChangeState(ItemBox.State.Idle);
        player = GameManager.Instance.Player;
        // Taken after Idle is entered. Idle does not touch drag, so this is the drag set on the
        // prefab.
        strikeDrag = m_Rigidbody.drag;
        if (breakAnim)
        {
            breakAnim.gameObject.SetActive(false);
        }
        // The snapshot comes last so it records the box after setup. Relive restores exactly this.
        CreateMem("init");
    }
    /// <summary>
    /// The base handling runs first. The Death state then disables the collider and picks the fall
    /// or break ending.
    /// </summary>
    public override void Death()
    {
        base.Death();
        ChangeState(State.Death);
    }
    /// <summary>
    /// 销毁并掉落钥匙
    /// </summary>
    public void DestroyAndGetKey()
    {
        // The key is placed at the box's collider centre before Death runs, because the Death
        // state disables that collider.
        var key = ResLoad.Load("ItemKey");
        key.transform.position = m_Collider.bounds.center;
        Death();
    }
    //是拉起的时候执行
    public void Lift()
    {
        if (liftEvt != null)
        {
            liftEvt();
        }
    }
    //放下时执行
    public void Land()
    {
        if (landEvt != null)
        {
            landEvt();
        }
    }
    private void Update()
    {
        UpdateZAxis();    //更新z轴坐标
        sm.Update();
    }
    /// <summary>
    /// State.Land has no case here, so ChangeState(State.Land) falls to default and leaves the
    /// current state running.
    /// </summary>
    public void ChangeState(State state)
    {
        switch (state)
        {
            case State.Idle:
                sm.SwitchTo<ItemBoxStateIdle>();
                break;
            case State.Lift:
                sm.SwitchTo<ItemBoxStateLift>();
                break;
            case State.Flying:
                sm.SwitchTo<ItemBoxStateFlying>();
                break;
            case State.Death:
                sm.SwitchTo<ItemBoxStateDeath>();
                break;
            default:
                break;
        }
    }
    public void Relive()
    {
        // Restores position, velocity, drag, HP and the flags saved under "init".
        RestoreMem("init");
        view.ReliveAnim();
        // Clears any teleport in progress so a portal can move the box again after revival.
        m_StateEffect.Transport = 0;
        if (audio)
        {
            audio.Stop();
        }
        ChangeState(State.Idle);
    }
    /// <summary>
    /// The base call sets id to name + "_" + instance ID, so it must run first. The keys then look
    /// like "init_&lt;instance id&gt;_ItemBox_pos".
    /// </summary>
    public override void CreateMem(string name)
    {
        base.CreateMem(name);
        GameManager.Instance.archive.Save(id + "_ItemBox_velocity", mainBase.m_Rigidbody.velocity);
        GameManager.Instance.archive.Save(id + "_ItemBox_drag"                   , mainBase.m_Rigidbody.drag);
        GameManager.Instance.archive.Save(id + "_ItemBox_isLinking"              , isLinking);
        GameManager.Instance.archive.Save(id + "_ItemBox_isThrown"               , isThrown);
        GameManager.Instance.archive.Save(id + "_ItemBox_hp"                     , mainBase.Hp);
        GameManager.Instance.archive.Save(id + "_ItemBox_pos"                    , transform.position);
    }
    public override void RestoreMem(string name)
    {
        // Sets id the same way CreateMem does, so the loads below read the same keys that were
        // saved.
        base.RestoreMem(name);
        var tmpvel = Vector2.zero;
        GameManager.Instance.archive.Load(id + "_ItemBox_velocity", ref tmpvel);
        mainBase.m_Rigidbody.velocity = tmpvel;
        Vector3 pos = Vector3.zero;
        GameManager.Instance.archive.Load(id + "_ItemBox_pos", ref pos);
        transform.position                                  = pos;
        float tmpdrag = 0;
        GameManager.Instance.archive.Load(id + "_ItemBox_drag"      , ref tmpdrag);
        mainBase.m_Rigidbody.drag                            = tmpdrag;
        float tmphp = 0;
        GameManager.Instance.archive.Load(id + "_ItemBox_hp"        , ref tmphp);
        mainBase.Hp                                          = tmphp;
        GameManager.Instance.archive.Load(id + "_ItemBox_isThrown"  , ref isThrown);
        GameManager.Instance.archive.Load(id + "_ItemBox_isLinking" , ref isLinking);
        // Rebuilds the physics set-up that the flag implies. A linked box passes through the
        // player and is simulated, as the Lift state sets it up. Otherwise it collides with the
        // player and stays kinematic, as in Idle. This needs player, which Start assigns.
        if (isLinking)
        {
            Physics2D.IgnoreCollision(player.m_Collider, m_Collider, true);
            m_Rigidbody.isKinematic = false;
        }
        else
        {
            Physics2D.IgnoreCollision(player.m_Collider, m_Collider, false);
            m_Rigidbody.isKinematic = true;
        }
    }
    public void Affect(Immersion.EffectType type, Immersion.EffectData data)
    {
        // Each case casts data to its expected type with "as". A mismatched type gives null to the
        // handler.
        switch (type)
        {
            case Immersion.EffectType.Transport:
                AffectTransport(data as TransportEffectData);
                break;
            case Immersion.EffectType.SpecialActPerceive:
                AffectSpecialActPerceive(data as SpecialActEffectData);
                break;
            case Immersion.EffectType.Chasm:
                AffectChasm(data as ChasmEffectData);
                break;
            case Immersion.EffectType.FloatIsle:
                AffectFloatIsle(data as FloatIsleEffectData);
                break;
            case Immersion.EffectType.Bridge:
                AffectBridge(data as BridgeEffectData);
                break;
            case Immersion.EffectType.NeedleLurker:
                AffectNeedleLurker(data as NeedleLurkerEffectData);
                break;
            case Immersion.EffectType.Saw:
                AffectSaw(data as SawEffectData);
                break;
            default:
                break;
        }
        // Raised after the box-level handling, so a state reacting to SpecialActPerceive sees
        // inPerceiveArea already updated.
        if (affectEvt != null)
        {
            affectEvt(type, data);
        }
    }

    private void AffectSaw(SawEffectData data)
    {
        // Damage is dealt only on entering the saw, not while inside it or on leaving.
        if (data.isEnter)
        {
            injure.Hit(data.damage);
        }
    }

    private void AffectNeedleLurker(NeedleLurkerEffectData data)
    {
        // Unlike the saw, every notification hits, whether entering or leaving, for data.hitPoint.
        injure.Hit(data.hitPoint);
    }

    private void AffectBridge(BridgeEffectData data)
    {
        if (data.isEnter)
        {

            // Each ground piece the box stands on adds one. The box counts as over a chasm only
            // while the count is at or below zero.
            mainBase.m_StateEffect.land++;
        }
        else
        {
            // The land count drops, and the fall is judged, at the end of the frame, so a box
            // crossing from one platform piece straight onto the next is not judged as falling in
            // the gap.
            Immersion.Components.WaitEndOfFrame(this, () =>
            {
                mainBase.m_StateEffect.land--;
                if (mainBase.m_StateEffect.land <= 0 && mainBase.m_StateEffect.fall > 0 && !isThrown)
                {
                    ChangeState(State.Death);
                }
            });
        }
    }

    private void AffectFloatIsle(FloatIsleEffectData data)
    {
        // Handled exactly like a bridge: entry raises the land count at once, and exit lowers it
        // and checks for a fall at the end of the frame.
        if (data.isEnter)
        {

            mainBase.m_StateEffect.land++;
        }
        else
        {
            Immersion.Components.WaitEndOfFrame(this, () =>
            {
                mainBase.m_StateEffect.land--;
                if (mainBase.m_StateEffect.land <= 0 && mainBase.m_StateEffect.fall > 0 && !isThrown)
                {
                    ChangeState(State.Death);
                }
            });
        }
    }

    private void AffectChasm(ChasmEffectData data)
    {
        if (data.isEnter)
        {
            // Fall is raised, and the fall judged, at the end of the frame, so ground entered in
            // the same frame still holds the box.
            Immersion.Components.WaitEndOfFrame(this, () =>
            {
                mainBase.m_StateEffect.Fall++;
                if (mainBase.m_StateEffect.Fall > 0 && mainBase.m_StateEffect.Land == 0 && !isThrown)
                {
                    ChangeState(State.Death);
                }
            });
        }
        else
        {
            // Leaving a chasm lowers the count at once. Only entering is deferred.
            mainBase.m_StateEffect.Fall--;
        }

    }

    private void AffectSpecialActPerceive(SpecialActEffectData data)
    {
        inPerceiveArea = data.isEnter;
    }

    private void AffectTransport(TransportEffectData data)
    {
        // Teleports only on entry, only when no teleport is already in progress, and never while
        // the player is dragging the box.
        if (data.isEnter && m_StateEffect.Transport <= 0 && !isLinking)
        {
            // Raising the count first blocks the exit portal's own trigger from sending the box
            // back. The count is lowered again on the next frame.
            m_StateEffect.Transport++;
            // A Portal exit places the box at its collider's centre. Any other exit uses its
            // transform position.
            if (data.exit.GetComponent<Portal>())
            {
                transform.position = data.exit.GetComponent<Collider2D>().bounds.center;
            }
            else
            {
                transform.position = data.exit.position;
            }
            Immersion.Components.WaitNextFrame(this, () =>
            {
                m_StateEffect.Transport--;
            });
        }
    }
    /// <summary>
    /// Land is listed here but has no case in ChangeState.
    /// </summary>
    public enum State
    {
        Idle,     //平时待机状态
        Lift,     //被玩家拉起，被拉起时获得原来所在层Idle状态时，传送门只能传送一次
        Land,     //从拉起的状态放下
        Flying,   //被扔起后飞行状态，飞行时可以撞坏一些易碎墙
        Death,    //销毁
    }
}

/*
 * Sends objects that enter its scan area to an exit, which is either another Portal or a plain
 * position. On a Scan effect it packs the exit, the camera timing, an entrance-effect callback and
 * a defaultAffect callback into TransportEffectData and hands it to the object's own Affect, which
 * decides what to use. The defaultAffect callback moves the object only when its Base state allows
 * transport. When the exit is a portal, Transport lines up the colliders. Start caches the
 * animation and audio units and the exit's Portal, then takes the snapshot that Relive restores.
 */
using Immersion;
using UnityEngine;
/// <summary>
/// 传送门，将对象传送到相应的位置(双向传送门可互相传送，单向传送门只可单方向传送)
/// 移动平台的状态最好是逻辑开
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("孤独星球/机关/传送门/传送门")]
public class Portal : Mechanism,IEffect,IRelive
{
    /// <summary>
    /// 出口
    /// </summary>
    [SerializeField]
    [Tooltip("需要传送到的位置")]
    private GameObject exit;
    /// <summary>
    /// 双向传送门
    /// </summary>
    private Portal portalExit;
    /// <summary>
    /// 相机移动到出口的时间
    /// </summary>
    [SerializeField]
    [Tooltip("传送过程中相机移动到出口所需的时间")]
    private float cameraCruiseDuration;
    /// <summary>
    /// 是否可传送
    /// </summary>
    [HideInInspector]
    public bool isTransportable = true;
    private Coroutine corTransProcess;
    private PortalAnimUnitSpine animUnit;
    private PortalAudioUnit audio;
    protected void Start()
    {
        animUnit = GetComponentInChildren<PortalAnimUnitSpine>();
        audio = GetComponentInChildren<PortalAudioUnit>();
        // Null when exit has no Portal, which makes this a one-way door to exit's position.
        portalExit = exit.GetComponent<Portal>();
        CreateMem("init");
    }
    public void Affect(EffectType type, EffectData data = null)
    {        
        switch (type)
        {
            case EffectType.Scan:
                AffectAreaDetect(data as AreaDetectEffectData);
                break;
        }
    }
    private void AffectAreaDetect(AreaDetectEffectData data)
    {
        //处理特性：
        //1.在传送门附近时，传送门的播放动画
        //1.进入传送门后可以传送的对象传送至出口位置，提示可传送的方式
        IEffect effectObject = data.transform.GetComponent<IEffect>();
        // Objects with no IEffect cannot receive the transport data and are ignored.
        if (effectObject == null)
        {
            return;
        }
        TransportEffectData transportData = new TransportEffectData();
        transportData.originPos = m_Collider.bounds.center;
        transportData.exit = exit.transform;
        transportData.isExitPortal = portalExit ? true : false;
        transportData.cameraCruiseDuration = cameraCruiseDuration;
        transportData.StartEntranceEffect = EntranceEffect;
        transportData.isEnter = data.isEnter;
        transportData.defaultAffect = () => {
            Base baseObj = data.transform.GetComponent<Base>();
            // Checked when the callback runs, not when the data is built, so the object's state at
            // that moment decides.
            if (baseObj.m_StateEffect.Transportable && baseObj.m_StateEffect.Transport <= 0)
            {
                Transport(baseObj);                
            }
        };
        effectObject.Affect(EffectType.Transport, transportData);
    }
    private void EntranceEffect()
    {
        animUnit.PlayTransport();
        audio.PlayTransport();
    }
    private void Transport(Base target)
    {
        //出口为传送门
        if (portalExit != null)
        {
            // Marks the exit portal as not transportable. Each portal's Relive resets its own
            // flag.
            portalExit.isTransportable = false;
            // 优先级刚体>碰撞体
            if ((target.m_Rigidbody && target.m_Collider))
            {
                // Lines up the collider centres: the target's transform lands at the exit collider
                // centre minus the target's own collider offset. Example: an exit at (10, 0) with
                // offset (0, 1) and a target offset of (0, 0.5) put the target at (10, 0.5), with
                // its collider centre at (10, 1).
                target.transform.position = (Vector2)portalExit.transform.position + portalExit.m_Collider.offset - target.m_Collider.offset;
            }
            else if (target.m_Rigidbody)
            {
                // Without a collider, the Rigidbody2D position goes to the exit collider centre.
                target.m_Rigidbody.position = (Vector2)portalExit.transform.position + portalExit.m_Collider.offset;
            }
            else if (target.m_Collider)
            {
                target.transform.position = (Vector2)portalExit.transform.position + portalExit.m_Collider.offset - target.m_Collider.offset;
            }
        }
        else
        {
            // A non-portal exit takes the transform straight to exit's position, with no offset
            // correction.
            target.transform.position = exit.transform.position;
        }
        audio.PlayTransport();
    }

    public void Relive()
    {
        isTransportable = true;
        RestoreMem("init");
    }
}
public class TransportEffectData : EffectData
{
    /// <summary>
    /// 发出信号的起始位置(用于相机移动到出口时的起始过度)
    /// </summary>
    public Vector2 originPos;
    /// <summary>
    /// 出口
    /// </summary>
    public Transform exit;
    /// <summary>
    /// 此门的出口是否为另一个传送门
    /// </summary>
    public bool isExitPortal;
    /// <summary>
    /// 相机移动到出口的时间
    /// </summary>
    public float cameraCruiseDuration;
    /// <summary>
    /// 进入特效
    /// </summary>
    public VoidFunc StartEntranceEffect;
    /// <summary>
    /// Copied from the scan data so the receiver can tell an arrival from a departure.
    /// </summary>
    public bool isEnter;
}

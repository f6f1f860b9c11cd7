/*
 * Runs a spike trap that, when it opens, sends a NeedleLurker hit to every tracked object in its
 * scan area, and retracts when it closes. Open acts at once or after delayTime through OpenDelay,
 * and Close cancels any pending open and the one-shot timer; OpenOnce and the Auto loop build
 * timed cycles from those two. The openEvt and closeEvt delegates let NeedleLurkerView drive the
 * animators, and an optional NeedleLurkerAudioUnit plays the sounds. CreateMem and RestoreMem keep
 * the settings in the archive, so Relive can return to the snapshot taken in Start.
 */
using Immersion;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("孤独星球/机关/地刺/地刺")]
[DisallowMultipleComponent]
[RequireComponent(typeof(Collider2D))]
public class NeedleLurker : Mechanism, IEffect ,IRelive
{
    public Animator anim;
    /// <summary>
    /// 控制多个地刺动画
    /// </summary>
    public Animator[] anims;
    /// <summary>
    /// Seconds between a call to Open and the spikes coming out. Below 0.01, Open acts at once.
    /// </summary>
    public float delayTime;
    /// <summary>
    /// 持续时间
    /// </summary>
    public float sustainTime;
    /// <summary>
    /// 间隔时间
    /// </summary>
    public float intervalTime;
    /// <summary>
    /// Overwritten from sustainTime in Start, then used as how long the spikes stay out in OpenOnce
    /// and Auto. RestoreMem can load it back from the archive.
    /// </summary>
    public float openDuration;
    /// <summary>
    /// Overwritten from intervalTime in Start. Auto waits this long after closing before starting
    /// the next open.
    /// </summary>
    public float closeDuration;
    public int attackPoint;
    /// <summary>
    /// 地刺是否被地刺管理器所控制
    /// </summary>
    [HideInInspector]
    public bool isUnderControl;
    /// <summary>
    /// 哪些标签的物体会被地刺扎到
    /// </summary>
    [SerializeField]
    [Tooltip("该标签的物体才能影响到自身")]
    private string[] targetTag;
    public string[] TargetTag
    {
        get { return targetTag; }
    }
    /// <summary>
    /// 是否为伸出
    /// </summary>
    public bool isOpen;
    /// <summary>
    /// 地刺的工作模式
    /// </summary>
    private enum Mode
    {
        /// <summary>
        /// 标准地刺
        /// </summary>
        Normal,
        /// <summary>
        /// 单次伸出
        /// </summary>
        Once,
        /// <summary>
        /// 自动
        /// </summary>
        Automatic,
    }
    [SerializeField]
    private Mode mode;
    /// <summary>
    /// Used only in Once mode: when set, a tagged object entering the scan area while the trap is
    /// closed starts OpenOnce.
    /// </summary>
    [SerializeField]
    private bool isOnceScanAuto;
    private Coroutine openDelayCor;
    private Coroutine openOnceCor;
    private Coroutine autoCor;
    NeedleLurkerView view;
    NeedleLurkerAudioUnit audio;
    /// <summary>
    /// 伸出事件
    /// </summary>
    public Mechanism.VoidFunc openEvt;
    /// <summary>
    /// 缩回事件
    /// </summary>
    public Mechanism.VoidFunc closeEvt;
    //存储上方区域的物体
    List<Transform> aboveObjects = new List<Transform>();
    
    protected override void Awake()
    {
        base.Awake();

        view = new NeedleLurkerView(this);
        audio = GetComponentInChildren<NeedleLurkerAudioUnit>();
    }
 
    protected void Start()
    {
        // Copies the inspector timings, so the values set in sustainTime and intervalTime are the
        // ones that count.
        openDuration = sustainTime;
        closeDuration = intervalTime;
        m_Collider.isTrigger = true;
        // Only the direct parent is checked. A controller further up the hierarchy does not mark
        // this trap as controlled.
        if (transform.parent && transform.parent.GetComponent<NeedleLurkerController>())
        {
            isUnderControl = true;
        }
        // A controlled trap starts closed in Normal mode, so only its controller decides when it
        // opens.
        if (isUnderControl)
        {
            mode = Mode.Normal;
            isOpen = false;
        }
        switch (mode)
        {
            case Mode.Normal:
                if (isOpen)
                {                    
                    Open();
                }                
                break;
            case Mode.Once:
                if (isOpen)
                {                    
                    Open();
                }                
                break;
            case Mode.Automatic:
                // Automatic mode starts the loop whatever the value of isOpen.
                Auto();
                break;
        }
        //存储地刺初始状态
        CreateMem("init");
    }
    /// <summary>
    /// 所有上方的物体伸出地刺
    /// </summary>
    public void StickAttack()
    {
        // Destroyed transforms compare equal to null in Unity. They are removed in place, and i
        // steps back so the next element is not skipped.
        for (int i = 0; i < aboveObjects.Count; i++)
        {
            Transform aboveObject = aboveObjects[i];
            if (!aboveObject)
            {
                aboveObjects.RemoveAt(i);
                i--;
                continue;
            }
            // Objects without an IEffect stay in the list but receive nothing.
            IEffect effect = aboveObject.GetComponent<IEffect>();
            if (effect!=null)
            {
                //伤害参数
                NeedleLurkerEffectData effectData = new NeedleLurkerEffectData();
                effectData.hitPoint = attackPoint;
                effect.Affect(EffectType.NeedleLurker, effectData);
            }
        }
        // The stick-out sound plays once per attack, even when the list is empty.
        if (audio)
        {
            audio.PlayStickOut();
        }
    }
    /// <summary>
    /// 开
    /// </summary>
    public void Open()
    {        
        // Controlled traps ignore delayTime, so the controller's own timing sets the pace.
        if (isUnderControl||delayTime<0.01f)
        {            
            isOpen = true;
            if (openEvt!=null)
                openEvt();
            // Only objects already in the area are hit here. Objects that arrive later are hit as
            // they enter, in AreaDetectAffect.
            StickAttack();
        }
        else
        {
            OpenDelay();
        }
    }
    private void OpenDelay()
    {
        // After delayTime seconds this runs the same steps as the instant branch of Open. A delay
        // still pending is replaced, so the trap opens and attacks once.
        Components.StopNotNullCoroutine(this, openDelayCor);
        openDelayCor = Components.WaitToDo(this, () => {
            isOpen = true;
            if (openEvt != null)
                openEvt();
            StickAttack();
        }, delayTime);
    }
    /// <summary>
    /// 单次伸出
    /// </summary>
    public void OpenOnce()
    {
        Components.StopNotNullCoroutine(this, openOnceCor);
        openOnceCor = StartCoroutine(OpenOnceCoroutine());
    }
    IEnumerator OpenOnceCoroutine()
    {
        // If the trap is already open, it stays out for openDuration from now. If it is closed,
        // the wait covers the delay plus openDuration. Example: delay 0.5 and openDuration 2 close
        // the trap 2.5 s after the call.
        if (isOpen)
        {
            yield return new WaitForSeconds(openDuration);
            Close();
        }
        else
        {
            OpenDelay();
            yield return new WaitForSeconds(openDuration+delayTime);
            Close();
        }
    }
    /// <summary>
    /// 关
    /// </summary>
    public void Close()
    {
        // Close runs in full even when the trap is already closed, so closeEvt and the retract
        // sound fire again. It does not stop the Auto loop.
        isOpen = false;
        // Cancelling the pending delayed open keeps a Close made during the delay from being
        // undone moments later. Cancelling openOnceCor drops its scheduled Close.
        Components.StopNotNullCoroutine(this, openDelayCor);
        Components.StopNotNullCoroutine(this, openOnceCor);
        if (closeEvt!=null)
            closeEvt();
        if (audio)
        {
            audio.PlayRetract();
        }
    }
    /// <summary>
    /// 自动开关
    /// </summary>
    public void Auto()
    {
        mode = Mode.Automatic;
        // Calling this again restarts the loop; the old one is stopped first.
        Components.StopNotNullCoroutine(this, autoCor);
        autoCor = StartCoroutine(AutoCoroutine());
    }
    IEnumerator AutoCoroutine()
    {
        // Trace with delayTime 0.5, openDuration 2 and closeDuration 1: the spikes come out at 0.5
        // s and close at 2.5 s. The next OpenDelay starts at 3.5 s, so they reopen at 4 s and the
        // cycle repeats every 3.5 s.
        while (true)
        {
            if (isOpen)
            {
                Close();
                yield return new WaitForSeconds(closeDuration);
            }            
            else
            {
                OpenDelay();
                yield return new WaitForSeconds(openDuration + delayTime);
            }
        }
    }
    /// <summary>
    /// 开始工作
    /// </summary>
    public void StartUp()
    {        
        // Coroutines cannot start on an inactive GameObject, so StartUp and Retrieve do nothing
        // while the trap is inactive.
        if (gameObject.activeInHierarchy)
        {
            switch (mode)
            {
                case Mode.Normal:
                    Open();
                    break;
                case Mode.Once:
                    OpenOnce();
                    break;
                case Mode.Automatic:
                    Auto();
                    break;
            }
        }
    }
    /// <summary>
    /// 停止工作
    /// </summary>
    public void Retrieve()
    {        
        if (gameObject.activeInHierarchy)
        {
            Close();
        }
    }

    /// <summary>
    /// 开始自动模式
    /// </summary>
    public void StartAuto()
    {
        Auto();
    }
    /// <summary>
    /// 停止自动模式
    /// </summary>
    public void StopAuto()
    {
        // Does nothing outside Automatic mode. Afterwards the trap is left in Normal mode and
        // closed.
        if (mode == Mode.Automatic)
        {
            mode = Mode.Normal;
            if (autoCor!=null)
            {
                StopCoroutine(autoCor);
            }
            Components.StopNotNullCoroutine(this, openDelayCor);
            if (isOpen)
            {
                Close();
            }
        }
    }
    /// <summary>
    /// 死亡
    /// </summary>
    public override void Death()
    {
        base.Death();
        Components.StopNotNullCoroutine(this, openDelayCor);
        Components.StopNotNullCoroutine(this, openOnceCor);
        // Deactivating the object also stops its remaining coroutines, including the Auto loop.
        gameObject.SetActive(false);
    }
    /// <summary>
    /// 复活
    /// </summary>
    public void Relive()
    {
        StopAllCoroutines();
        // aboveObjects is emptied because its entries date from before the reset. The scan area
        // refills it as objects enter again.
        aboveObjects.Clear();
        RestoreMem("init");
    }
    public override void CreateMem(string name)
    {
        base.CreateMem(name);
        // The keys are built from id alone, so the name argument reaches only base.CreateMem.
        GameManager.Instance.archive.Save(id+ "_NeedleLurker_isOpen", isOpen);
        GameManager.Instance.archive.Save(id + "_NeedleLurker_mode", (int)mode);
        GameManager.Instance.archive.Save(id + "_NeedleLurker_delayTime", delayTime);
        GameManager.Instance.archive.Save(id + "_NeedleLurker_openDuration", openDuration);
        GameManager.Instance.archive.Save(id + "_NeedleLurker_closeDuration", closeDuration);
        GameManager.Instance.archive.Save(id + "_NeedleLurker_attackPoint", attackPoint);
        GameManager.Instance.archive.Save(id + "_NeedleLurker_pos", transform.position);
    }
    public override void RestoreMem(string name)
    {
        base.RestoreMem(name);
        // Pending delayed opens and one-shot timers are cancelled before the loaded state is
        // applied, so they cannot fire on top of it.
        Components.StopNotNullCoroutine(this, openDelayCor);
        Components.StopNotNullCoroutine(this, openOnceCor);
        GameManager.Instance.archive.Load(id + "_NeedleLurker_attackPoint", ref attackPoint);
        GameManager.Instance.archive.Load(id + "_NeedleLurker_isOpen", ref isOpen);
        GameManager.Instance.archive.Load(id + "_NeedleLurker_delayTime", ref delayTime);
        GameManager.Instance.archive.Load(id + "_NeedleLurker_openDuration", ref openDuration);
        GameManager.Instance.archive.Load(id + "_NeedleLurker_closeDuration", ref closeDuration);
        Vector3 pos = Vector3.zero;
        GameManager.Instance.archive.Load(id + "_NeedleLurker_pos", ref pos);
        transform.position = pos;
        int tempMode = 0;
        GameManager.Instance.archive.Load(id + "_NeedleLurker_mode", ref tempMode);
        // The mode is stored as its int value and cast back here.
        mode = (Mode)tempMode;
        // Reapplies the loaded state through the usual entry points, so an open Normal trap
        // attacks again and an open Once trap restarts its timer.
        switch (mode)
        {
            case Mode.Normal:
                if (isOpen)
                {
                    Open();
                }
                else
                {
                    Close();
                }
                break;
            case Mode.Once:
                if (isOpen)
                {
                    OpenOnce();
                }
                else
                {
                    Close();
                }
                break;
            case Mode.Automatic:
                Auto();
                break;
        }
    }
    /// <summary>
    /// 重写IEffect接口中的方法
    /// </summary>
    /// <param name="type">效果类型</param>
    /// <param name="data">效果的数据</param>
    public void Affect(EffectType type, EffectData data = null)
    {        
        switch (type)
        {
            case EffectType.Scan:
                AreaDetectAffect(data as AreaDetectEffectData);
                break;
        }
    }
    /// <summary>
    /// 地刺的区域扫描效果处理
    /// </summary>
    /// <param name="data">效果数据</param>
    private void AreaDetectAffect(AreaDetectEffectData data)
    {
        //处理特性：
        //1.进入后，若为指定标签发送:
        //  a.允许攻击 伸出地刺 
        //2.离开时，若为指定标签则移出上方物体列表
        if (data.isEnter)
        {
            // Only tags in targetTag are tracked. An object that enters twice without leaving is
            // added twice, and each leave removes one entry.
            if (Components.CompareTags(data.transform,targetTag))
            {
                aboveObjects.Add(data.transform);
                if (!isOpen && mode == Mode.Once&& isOnceScanAuto)
                {
                    OpenOnce();
                }
                // Spikes that are already out hit a newcomer straight away. Otherwise the newcomer
                // is hit by StickAttack when the spikes next open.
                if (isOpen)
                {                    
                    IEffect effect = data.transform.GetComponent<IEffect>();
                    if (effect!=null)
                    {
                        //伤害参数
                        NeedleLurkerEffectData effectData = new NeedleLurkerEffectData();
                        effectData.hitPoint = attackPoint;
                        effect.Affect(EffectType.NeedleLurker, effectData);
                    }
                }            
            }
            
        }
        else
        {
            if (Components.CompareTags(data.transform, targetTag))
            {
                aboveObjects.Remove(data.transform);
            }
        }
    }
}
/// <summary>
/// Carries the trap's attackPoint to the object being hit.
/// </summary>
public class NeedleLurkerEffectData : EffectData
{
    public int hitPoint;
}

using UnityEngine;

/// <summary>
/// 门：TriggerToggle 的目标（StartUp 开门，Retrieve 关门），也可由 UnityEvent 以指定方式打开。
/// Logic half only: it holds isOpen and raises the events the view animates.
/// <see cref="GateView"/>
/// <see cref="GateAudioUnit"/>
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("孤独星球/机关/门/门")]
public class Gate : Mechanism, IRelive
{
    public Animator anim;
    /// <summary>
    /// 控制多个门的动画
    /// </summary>
    public Animator[] anims = new Animator[0];
    [Tooltip("钥匙锁的动画")]
    public SkeletonAnimation keyAnim;
    /// <summary>
    /// 是否打开
    /// </summary>
    public bool isOpen;
    [HideInInspector]
    public GateAudioUnit audio;
    /// <summary>
    /// Built in Awake, so the view shows isOpen as set in the scene and is bound before any Open
    /// call.
    /// </summary>
    private GateView view;

    /// <summary>
    /// 开门事件，参数为开门方式："normal"、"instant"、"key"、"code"
    /// </summary>
    public ArgFunc openEvt;
    /// <summary>
    /// 关门事件
    /// </summary>
    public VoidFunc closeEvt;
    /// <summary>
    /// 打开钥匙锁事件
    /// </summary>
    public VoidFunc openKeyEvt;

    protected override void Awake()
    {
        base.Awake();
        audio = GetComponentInChildren<GateAudioUnit>();
        view = new GateView(this);
    }

    protected void Start()
    {
        CreateMem("init");
    }

    /// <summary>
    /// 开门
    /// </summary>
    /// <param name="way">开门方式："normal"、"instant"、"key"、"code"</param>
    public void Open(string way)
    {
        isOpen = true;
        if (openEvt != null)
        {
            openEvt(way);
        }
    }

    /// <summary>
    /// 关门
    /// </summary>
    public void Close()
    {
        isOpen = false;
        if (closeEvt != null)
        {
            closeEvt();
        }
    }

    /// <summary>
    /// 打开钥匙锁
    /// </summary>
    public void OpenKey()
    {
        if (openKeyEvt != null)
        {
            openKeyEvt();
        }
    }

    /// <summary>
    /// 开始工作：开门
    /// </summary>
    public void StartUp()
    {
        Open("normal");
    }

    /// <summary>
    /// 停止工作：关门
    /// </summary>
    public void Retrieve()
    {
        Close();
    }

    public void Relive()
    {
        RestoreMem("init");
    }

    public override void CreateMem(string name)
    {
        base.CreateMem(name);
        GameManager.Instance.archive.Save(id + "_Gate_isOpen", isOpen);
    }

    public override void RestoreMem(string name)
    {
        base.RestoreMem(name);
        GameManager.Instance.archive.Load(id + "_Gate_isOpen", ref isOpen);
        // A door restored open shows fully open at once; a closed one closes again.
        if (isOpen)
        {
            Open("instant");
        }
        else
        {
            Close();
        }
    }
}

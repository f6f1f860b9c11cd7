/*
 * Opens and closes a group of spike traps, either directly or through child controllers, all at
 * once or staggered by innerInterval. Start decides whether it manages controllers or traps, then
 * waits a frame before applying the open or automatic setting. Staggered runs are kept in
 * orderCorList so ClearOrderCorList can stop them, and AutoCoroutine alternates Open and Close
 * using the outer durations. Relive and RestoreMem stop everything and replay the two flags, and
 * CreateMem saves the settings under the given name and this instance's ID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 地刺管理器，可以挂在顶端，此时不能有地刺(或挂在多个地刺的父亲级)，也可以挂在一个地刺对象上
/// </summary>
[AddComponentMenu("孤独星球/机关/地刺/地刺管理器")]
[DisallowMultipleComponent]
public class NeedleLurkerController : MonoBehaviour, IMementoAction
{
    /// <summary>
    /// 管理的整体地刺
    /// </summary>
    [SerializeField]
    private NeedleLurkerController[] ctls;
    /// <summary>
    /// 管理的单个地刺
    /// </summary>
    [SerializeField]
    private NeedleLurker[] traps;
    /// <summary>
    /// 是否为伸出状态
    /// </summary>
    [SerializeField]
    private bool isOpen;
    /// <summary>
    /// 是否为自动状态
    /// </summary>
    [SerializeField]
    private bool isAutomatic;
    /// <summary>
    /// 内部间隔时间
    /// </summary>
    [SerializeField]
    private float innerInterval;
    /// <summary>
    /// 外部伸出持续时间，伸出一段时间后再缩回
    /// </summary>
    [SerializeField]
    private float outerOpenDuration;
    /// <summary>
    /// 外部缩回持续时间，缩回一段时间后再伸出
    /// </summary>
    [SerializeField]
    private float outerCloseDuration;    
    private Coroutine orderOpenCor;
    private Coroutine orderCloseCor;
    private Coroutine autoCor;
    private List<Coroutine> orderCorList = new List<Coroutine>();
    
    private bool isManageMode;
    private bool isManual;
    void Start()
    {
        // With nothing assigned, the children are searched. GetComponentsInChildren also returns
        // this controller first, so manage mode needs at least one other controller and the loops
        // skip index 0. Example: a parent with two child controllers gets ctls of length 3 and
        // drives ctls[1] and ctls[2].
        if (ctls.Length == 0)
        {
            isManual = false;
            ctls = GetComponentsInChildren<NeedleLurkerController>();
            if (ctls.Length > 1)
            {
                isManageMode = true;
            }
        }
        else
        {
            // Every assigned controller is driven, starting at index 0.
            isManual = true;
            isManageMode = true;
        }
        // A controller with no trap list takes every NeedleLurker below it, including one on its
        // own object.
        if (!isManageMode&&traps.Length == 0)
        {
            traps = GetComponentsInChildren<NeedleLurker>();
        }
        // A nested controller starts closed and not automatic, so it follows only its parent's
        // commands.
        if (transform.parent && transform.parent.GetComponent<NeedleLurkerController>())
        {
            isOpen = false;
            isAutomatic = false;
        }
        // Deferred one frame so child controllers and traps have run their own Start, which resets
        // their state, before this controller opens them.
        Immersion.Components.WaitNextFrame(this,()=> { 
        if (isAutomatic)
        {
            Auto();
        }
        else
        {
            if (isOpen)
            {
                Open();
            }
        } });
    }
    /// <summary>
    /// 自动开关地刺
    /// </summary>
    private void Auto()
    {
        // The handle check keeps repeated calls from starting a second loop.
        if (autoCor == null)
        {
            autoCor = StartCoroutine(AutoCoroutine());
            isAutomatic = true;
        }
    }
    /// <summary>
    /// With innerInterval set, Open only starts the staggered run, so the outer wait counts from
    /// the first trap. Example: with 4 traps 0.5 s apart, the last one opens 1.5 s after Open, so
    /// an outerOpenDuration under 1.5 s starts closing before all of them are out.
    /// </summary>
    IEnumerator AutoCoroutine()
    {
        while (true)
        {
            if (isOpen)
            {
                Close();
                yield return new WaitForSeconds(outerCloseDuration);
            }
            else
            {
                Open();
                yield return new WaitForSeconds(outerOpenDuration);
            }
        }
    }
    /// <summary>
    /// 停止自动
    /// </summary>
    public void StopAuto()
    {
        if (autoCor!=null)
        {
            // Stopping the loop also cancels any staggered run and shuts every trap at once.
            ClearOrderCorList();
            StopCoroutine(autoCor);
            autoCor = null;
            CloseAll();
            isAutomatic = false;
        }
    }
    /// <summary>
    /// 开
    /// </summary>
    public void Open()
    {
        // An interval below 0.01 s counts as zero, and all traps open together.
        if (innerInterval < 0.01f)
        {
            OpenAll();
        }
        else
        {
            OpenInOrder();
        }        
        isOpen = true;
    }
    /// <summary>
    /// 关
    /// </summary>
    private void Close()
    {
        if (innerInterval < 0.01f)
        {
            CloseAll();
        }
        else
        {
            CloseInOrder();
        }
        isOpen = false;
    }
    /// <summary>
    /// 全部伸出
    /// </summary>
    private void OpenAll()
    {
        ClearOrderCorList();
        if (isManageMode)
        {            
            // Child controllers are told to Open, so each one applies its own innerInterval.
            for (int i = (isManual?0:1); i < ctls.Length; i++)
            {
                ctls[i].Open();
            }
        }
        else
        {
            for (int i = 0; i < traps.Length; i++)
            {
                traps[i].Open();
            }
        }
    }
    /// <summary>
    /// 全部关闭
    /// </summary>
    private void CloseAll()
    {
        ClearOrderCorList();
        // Set here too because parents call CloseAll directly on child controllers, which bypasses
        // Close.
        isOpen = false;
        if (isManageMode)
        {           
            for (int i = (isManual ? 0 : 1); i < ctls.Length; i++)
            {
                ctls[i].CloseAll();
            }
        }
        else
        {
            for (int i = 0; i < traps.Length; i++)
            {
                traps[i].Close();                
            }
        }
    }
    /// <summary>
    /// 按顺序伸出所有的地刺
    /// </summary>
    private void OpenInOrder()
    {        
        orderCorList.Add(StartCoroutine(OpenInOrderCoroutine()));
    }
    IEnumerator OpenInOrderCoroutine()
    {
        if (isManageMode)
        {            
            // As in OpenAll, assigned controllers start at index 0 and found ones at 1.
            for (int i = (isManual ? 0 : 1); i < ctls.Length; i++)
            {
                // Entries that are already open are skipped, so a trap does not attack again, but
                // the interval is still waited for each one.
                if (!ctls[i].isOpen)
                {
                    ctls[i].Open();
                }
                yield return new WaitForSeconds(innerInterval);
            }
        }
        else
        {
            for(int i = 0; i < traps.Length; i++)
            {
                if (!traps[i].isOpen)
                {
                    traps[i].Open();
                }
                yield return new WaitForSeconds(innerInterval);
            }
        }
    }
    /// <summary>
    /// 按顺序缩回所有的地刺
    /// </summary>
    private void CloseInOrder()
    {
        orderCorList.Add(StartCoroutine(CloseInOrderCoroutine()));
    }
    IEnumerator CloseInOrderCoroutine()
    {
        if (isManageMode)
        {            
            for (int i = (isManual ? 0 : 1); i < ctls.Length; i++)
            {
                if (ctls[i].isOpen)
                {
                    ctls[i].Close();
                }                
                yield return new WaitForSeconds(innerInterval);
            }
        }
        else
        {
            for (int i = 0; i < traps.Length; i++)
            {
                if (traps[i].isOpen)
                {
                    traps[i].Close();
                }                
                yield return new WaitForSeconds(innerInterval);
            }
        }
    }
    /// <summary>
    /// 停止并清空对于内部按顺序伸出缩回的协程数组
    /// </summary>
    private void ClearOrderCorList()
    {
        // Stops every staggered run started since the last clear, so an all-at-once command is not
        // undone by a sequence still running.
        for (int i = 0; i < orderCorList.Count; i++)
        {
            StopCoroutine(orderCorList[i]);
        }
        orderCorList.Clear();
    }

    public void Relive()
    {
        // StopAllCoroutines also ends autoCor, so the handle is cleared for Auto to start the loop
        // again.
        StopAllCoroutines();
        autoCor = null;
        orderCorList.Clear();
        // If both flags are set, Open runs first. The loop's first pass then sees isOpen and
        // starts closing at once.
        if (isOpen)
        {
            Open();
        }
        if (isAutomatic)
        {
            Auto();
        }
    }
    public void CreateMem(string name)
    {
        // The key combines name with GetInstanceID, which Unity assigns per object for a single
        // run, so it matches only within the same session.
        string key = name + "_" + GetInstanceID() + "_NeedleLurkerController";
        GameManager.Instance.archive.Save(key + "_isAutomatic", isAutomatic);
        GameManager.Instance.archive.Save(key + "_isOpen", isOpen);
        GameManager.Instance.archive.Save(key + "_innerInterval", innerInterval);
        GameManager.Instance.archive.Save(key + "_outerCloseDuration", outerCloseDuration);
        GameManager.Instance.archive.Save(key + "_outerOpenDuration", outerOpenDuration);
    }
    public void RestoreMem(string name)
    {
        string key = name + "_" + GetInstanceID() + "_NeedleLurkerController";
        GameManager.Instance.archive.Load(key + "_isAutomatic", ref isAutomatic);
        GameManager.Instance.archive.Load(key + "_isOpen", ref isOpen);
        GameManager.Instance.archive.Load(key + "_innerInterval", ref innerInterval);
        GameManager.Instance.archive.Load(key + "_outerCloseDuration", ref outerCloseDuration);
        GameManager.Instance.archive.Load(key + "_outerOpenDuration", ref outerOpenDuration);
        // As in Relive, the stopped autoCor is cleared.
        StopAllCoroutines();
        autoCor = null;
        orderCorList.Clear();
        if (isOpen)
        {
            Open();
        }
        if (isAutomatic)
        {
            Auto();
        }
    }
}

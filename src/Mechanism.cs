/*
 * Base class for level mechanisms. In Awake, the first Base component on the object becomes
 * mainBase, and every part shares its StateEffect, created if missing, so land, fall and transport
 * counts are common to all parts. CreateMem and RestoreMem key archive entries by memento name
 * plus instance ID. Only the main component saves and restores active state and position.
 * Subclasses extend both methods and rely on the id that these set.
 */
using UnityEngine;

public class Mechanism : Base, IMementoAction
{
    //所属区域是否在镜头内
    [HideInInspector]
    public bool isInExtent;
    //机关的主导出组件
    [HideInInspector]
    public Base mainBase;
    //是否是主导出组件
    protected bool isMain;
    //标记该控件的id
    protected string id;
    public delegate void ArgFunc(object arg);
    public delegate void VoidFunc();
    public event VoidFunc inExtentEvt;
    public event VoidFunc outExtentEvt;
    // 距离镜头多远开判定区域内物体停止运动
    private float invisibleDistance = 30.0f;
    protected override void Awake()
    {
        base.Awake();
        // GetComponent<Base> returns the first Base on the object, so only that one component is
        // main.
        isMain = GetComponent<Base>() == this ? true : false;
        mainBase = GetComponent<Base>();
        //当找不到主导出组件时自行创建
        if (mainBase.m_StateEffect == null)
        {
            mainBase.m_StateEffect = new StateEffect(mainBase);
        }
        m_StateEffect = mainBase.m_StateEffect;//当自身不是主导出组件时取得主导出组件

    }
    //保存存档
    public virtual void CreateMem(string name)
    {
        // For example, name "init" gives "init_<instance id>". Subclasses add their own suffixes
        // to this id.
        id = name + "_" + GetInstanceID();
        if (isMain)
        {
            GameManager.Instance.archive.Save(id + "_activeState", (int)this.currentActiveState);
            GameManager.Instance.archive.Save(id + "_position", transform.position);
        }
    }
    //存档读档
    public virtual void RestoreMem(string name)
    {
        id = name + "_" + GetInstanceID();
        if (isMain)
        {
            int tmpState = 0;
            GameManager.Instance.archive.Load(id + "_activeState", ref tmpState);
            currentActiveState = (ActiveState)tmpState;
            // A saved Death deactivates the object and returns before the position is loaded. Only
            // this base method returns; a subclass override carries on after its base call.
            if (currentActiveState == ActiveState.Death)
            {
                currentActiveState = ActiveState.Death;
                gameObject.SetActive(false);
                return;
            }
            else
            {
                gameObject.SetActive(true);
            }
            Vector2 tmpVec = Vector2.zero;
            GameManager.Instance.archive.Load(id + "_position", ref tmpVec);
            transform.position = tmpVec;
        }
    }
}

/*
 * Base component for timed skills. Cast accepts a living role only when no cast is running.
 * BeforeCast, Casting and AfterCast then follow one another through Components.WaitToDo, after
 * preTime and then duration, and AfterCast clears the busy flag. A subclass keeps this chain only
 * if its overrides call the base versions.
 */
using UnityEngine;
using UnityEngine.Events;
using Immersion;

/// <summary>
/// 技能类
/// </summary>
[DisallowMultipleComponent]
public class Skill : MonoBehaviour {
    //技能预备时间
    [SerializeField]
    protected float preTime;
    //技能持续赏时间
    [SerializeField]
    protected float duration;
    //技能延后时间
    [SerializeField]
    protected float laterTime;

    protected UnityEvent castSuccessEvt;
    protected UnityEvent castFailEvt;

    //施放技能的主体
    protected ActiveObject role;

    //用于标志当前技能是否正在释放
    bool isCasting;

    //技能释放使用的的音效播放器
    protected AudioSource audioSrc;
    
    protected virtual void Start()
    {
        //添加音效播放器组件
        audioSrc = gameObject.AddComponent<AudioSource>();
        audioSrc.playOnAwake = false;
        // A spatialBlend of 1 makes the source fully 3D.
        audioSrc.spatialBlend = 1;
    }

    //暴露在外给编辑器调用
    public void DoCast(ActiveObject role=null)
    {
        bool isCastSuccess=Cast(role);
        if (isCastSuccess)
        {
            if (castSuccessEvt != null)
                castSuccessEvt.Invoke();
        }
        else
        {
            if (castFailEvt != null)
                castFailEvt.Invoke();
        }
    }

    //如果技能对象正在施放技能，返回false
    public bool Cast(ActiveObject role)
    {
        if (!isCasting)
        {
            // A null or dead role is refused without changing any state, so isCasting stays false.
            if (role == null || role.currentActiveState==Base.ActiveState.Death)
            {
                return false;
            }

            this.role = role;
            isCasting = true;


            BeforeCast();
            return true;
        }
        else
        {
            return false;
        }
    }

    protected virtual void BeforeCast()
    {
        Components.WaitToDo(this, Casting,preTime);
    }
    protected virtual void Casting()
    {
        Components.WaitToDo(this, AfterCast, duration);
    }
    protected virtual void AfterCast()
    {
        // Until this runs, every further Cast returns false; an override that skips the base call
        // leaves the skill locked.
        isCasting = false;
    }
    public virtual void Reset()
    {
    }
}

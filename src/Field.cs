/*
 * A trigger region that tracks tagged Base objects and calls the InitIn and InitOut hooks as each
 * object's collider centre moves into or out of the region's shape. A trigger enter only puts a
 * matching object on a near list. While that list is non-empty, every frame re-checks each near
 * object's bounds centre against this collider, so "inside" means the centre is inside, not just
 * touching. A trigger exit, deactivation or destruction drops the object and runs InitOut if it
 * was inside. The memento methods save and restore active state and position under a key built
 * from a name and the instance ID.
 */
using UnityEngine;
using System.Collections.Generic;
using Immersion;

/// <summary>
/// 物体经过这片区域将会发生一定效果
/// </summary>
public class Field : Base, IMementoAction
{
    public event VoidFunc inExtentEvt;                                  //进入了触发区域时调用的函数

    public event VoidFunc outExtentEvt;                                 //离开触发区域时调用的函数

    [HideInInspector]
    public bool isInExtent;

    protected string id;                                                //在房间中的ID

    [SerializeField, Tooltip("该标签的物体才能影响到自身")]
    private string[] targetTag;                                         //该区域感应到的物体的Tag

    private float invisibleDistance = 30f;                              //物体和摄像机最远触发距离

    /// <summary>
    /// This becomes false once a tagged object is near. Only a trigger exit that empties nearList
    /// sets it back to true, and Update skips BoundDetect while it is true.
    /// </summary>
    private bool isEmpty = true;                                        //区域内是否为空

    /// <summary>
    /// Every object added here by BoundDetect has had InitIn, and this class runs InitOut whenever
    /// it removes one. Subclasses can read and clear the list.
    /// </summary>
    protected List<Base> insideList = new List<Base>();                 //区域内的物体

    private List<Base> nearList = new List<Base>();                     //靠近区域的物体

    public int InsideCount                                              //区域物体列表计数
    {
        get { return insideList.Count; }
    }

    public string[] TargetTag
    {
        get { return targetTag; }
    }

    protected void Start()
    {
        // As a trigger, the region raises enter and exit callbacks instead of blocking objects.
        m_Collider.isTrigger = true;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (Components.CompareTags(collision, TargetTag))
        {
            Base thing = collision.GetComponent<Base>();
            // The duplicate check keeps a second enter callback for the same object from listing
            // it twice.
            if (thing != null && !nearList.Contains(thing))
            {
                nearList.Add(thing);
                isEmpty = false;
            }
        }
        // This runs right away, so an object whose centre is already inside on entry is counted
        // before the next Update.
        BoundDetect();
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (Components.CompareTags(collision, TargetTag))
        {
            Base thing = collision.GetComponent<Base>();

            // If the collider has no Base, thing is null, matches neither list and is skipped.
            if (nearList.Contains(thing))
            {
                nearList.Remove(thing);
            }

            if (insideList.Contains(thing))
            {
                insideList.Remove(thing);
                InitOut(thing);
            }

            if (nearList.Count == 0)
            {
                isEmpty = true;
            }
        }
    }

    private void Update()
    {
        if (!isEmpty)
        {
            BoundDetect();
        }
    }

    //边界检测
    private void BoundDetect()
    {
        // Entries can be removed mid-loop, so i is stepped back after RemoveAt to avoid skipping
        // the next element.
        for (int i = 0; i < nearList.Count; i++)
        {
            // Destroyed or inactive objects are dropped, and InitOut runs for those counted inside,
            // so subclass counters such as Land are taken back for them.
            if (nearList[i] == null || !nearList[i].gameObject.activeSelf)
            {
                if (insideList.Remove(nearList[i]))
                {
                    InitOut(nearList[i]);
                }
                nearList.RemoveAt(i);
                i--;
                continue;
            }

            // Only the object's bounds centre is tested. For example, an object overlapping the
            // edge with its centre outside is near but not inside, and InitIn runs when its centre
            // crosses in.
            if (m_Collider.OverlapPoint(nearList[i].m_Collider.bounds.center))
            {
                if (!insideList.Contains(nearList[i]))
                {
                    insideList.Add(nearList[i]);
                    InitIn(nearList[i]);
                }
            }
            else if (insideList.Contains(nearList[i]))
            {
                insideList.Remove(nearList[i]);
                InitOut(nearList[i]);
            }
        }
    }

    protected virtual void InitIn(Base thing) { }

    protected virtual void InitOut(Base thing) { }

    /// <summary>
    /// This applies the same tag filter that the trigger callbacks use to a given object.
    /// </summary>
    public bool VerifyEntry(Base tar)
    {
        if (Components.CompareTags(tar, TargetTag))
        {
            return true;
        }
        else
        {
            return false;
        }    
    }
    public virtual void CreateMem(string name)
    {
        // The key is the name plus the instance ID. For example, name "RoomA" with ID 1234 saves
        // "RoomA_1234_activeState" and "RoomA_1234_position".
        id = name + "_" + GetInstanceID();
        GameManager.Instance.archive.Save(id + "_activeState", (int)currentActiveState);
        GameManager.Instance.archive.Save(id + "_position", transform.position);
    }

    public virtual void RestoreMem(string name)
    {
        id = name + "_" + GetInstanceID();
        int state = 0;
        GameManager.Instance.archive.Load(id + "_activeState", ref state);
        currentActiveState = (ActiveState)state;
        // A dead object is deactivated and its saved position is not applied. Any other state
        // reactivates it and moves it back to the stored position.
        if (currentActiveState == ActiveState.Death)
        {
            currentActiveState = ActiveState.Death;
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        Vector2 position = Vector2.zero;
        GameManager.Instance.archive.Load(id + "_position", ref position);
        transform.position = position;
    }
}

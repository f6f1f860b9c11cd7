/*
 * Checkpoint: when the Player-tagged collider enters this trigger, it becomes the player's current
 * relive site. At start it walks each resetLevels tree once and records the resettable components
 * it finds. DoReset then moves the player to spawnPos, calls Relive on the recorded components and
 * removes every Bullet-tagged object through the pool. Objects added to those trees after Start
 * are not recorded.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 复活点
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(Collider2D))]
public class ReliveSite : MonoBehaviour 
{
    /// <summary>
    /// 标记顺时针
    /// </summary>
    public int order;
    /// <summary>
    /// 角色出生点
    /// </summary>
    [SerializeField]
    Transform spawnPos;
    /// <summary>
    /// 包含要复原的物体的关卡树
    /// </summary>
    [SerializeField]
    Transform[] resetLevels;

    /// <summary>
    /// 摄像机巡航节点
    /// </summary>
    List<CameraCruise> cruiseList = new List<CameraCruise>();
    /// <summary>
    /// 自动开关
    /// </summary>
    List<TriggerToggle> toggleList = new List<TriggerToggle>();
    /// <summary>
    /// 陷阱控制器
    /// </summary>
    List<NeedleLurkerController> trapCtlList = new List<NeedleLurkerController>();
    /// <summary>
    /// 碰撞体
    /// </summary>
    List<Base> baseList = new List<Base>();
    /// <summary>
    /// 复活接口
    /// </summary>
    List<IRelive> relives = new List<IRelive>();


    void Start()
    {
        // The collider is forced to be a trigger so the player passes through it and
        // OnTriggerEnter2D fires.
        GetComponent<Collider2D>().isTrigger = true;

        if(!spawnPos)
        {
            // Without a set spawn point the player respawns at this checkpoint's own position.
            spawnPos = transform;
        }

        for (int i = 0; i < resetLevels.Length; i++)
        {
            FindReset(resetLevels[i]);
        }
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.CompareTag("Player") == true)
        {
            // The checkpoint entered last wins; entering an earlier one again makes it current.
            GameManager.Instance.Player.reliveSite = this;
        }
    }

    public void DoReset()
    {
        ResetPlayerPos();
        ResetBase();
        // Bullets are removed last, after the player has been moved and objects revived.
        RemoveBullets();
    }
    void RemoveBullets()
    {
        foreach (var item in GameObject.FindGameObjectsWithTag("Bullet"))
        {
            PrefabPool.Remove(item);
        }
    }
    void ResetPlayerPos()
    {
        GameManager.Instance.Player.transform.position = spawnPos.position;
    }
    void ResetBase()
    {
        for (int i = 0; i < relives.Count; i++)
        {
            relives[i].Relive();
        }
        for (int i = 0; i < toggleList.Count; i++)
        {
            toggleList[i].Relive();
        }
        for (int i = 0; i < trapCtlList.Count; i++)
        {
            // Destroyed trap controllers compare equal to null in Unity and are skipped.
            if(trapCtlList[i])
            {
                trapCtlList[i].Relive();
            }
        }
    }

    /// <summary>
    /// 寻找要复活的物体与开关
    /// </summary>
    /// <param name="thing"></param>
    void FindReset(Transform thing)
    {
        // Depth-first: a node's own components are recorded before its children's, so within each
        // list the relive order runs from the root downward.
        foreach(var item in thing.GetComponents<IRelive>())
        {
            relives.Add(item);
        }
        Base[] b = thing.GetComponents<Base>();
        for (int j = 0; j < b.Length; j++)
        {
            baseList.Add(b[j]);
        }
        TriggerToggle[] t = thing.GetComponents<TriggerToggle>();
        for (int j = 0; j < t.Length; j++)
        {
            toggleList.Add(t[j]);
        }
        NeedleLurkerController[] m = thing.GetComponents<NeedleLurkerController>();
        for (int j = 0; j < m.Length; j++)
        {
            trapCtlList.Add(m[j]);
        }
        for (int j = 0; j < thing.childCount; j++)
        {
            FindReset(thing.GetChild(j));
        }
    }
}

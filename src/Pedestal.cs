/*
 * Drives a platform's parent Base transform along the child waypoints of path with DOTween, one
 * tween per leg, in one direction, wrapping, or back and forth. ForwardMove and BackwardMove head
 * to the current waypoint, then the matching ...Complete methods chain themselves from each
 * tween's completion callback, reading PathSite speed and stay time as they pass. Update pauses
 * the tween while blockers are listed, resumes once they are gone, then records the frame offset.
 * ChangePath first walks the shorter way round the old path to the point nearest the new path's
 * start, then switches paths. An "init" snapshot taken in Start is restored by Relive.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Immersion;
using UnityEngine.Events;

[AddComponentMenu("孤独星球/模块/移动/路径点")]
[DisallowMultipleComponent]
public class Pedestal : MoveUnit, IMementoAction, IRelive
{
    public bool isMoveAuto;
    public bool isLoop;
    /// <summary>
    /// With isLoop set, reaching either end reverses direction instead of wrapping round to the
    /// other end.
    /// </summary>
    public bool isInverseMoveEnabled;
    public Transform path;
    [SerializeField]
    private float MoveSpeed;
    private bool isMoving = false;//是否正在移动
    private bool isOnInversePath = false;//是否处于反向
    private bool isBlocked;
    /// <summary>
    /// Objects that halt the platform; destroyed entries are pruned in Block, and movement resumes
    /// only when none remain.
    /// </summary>
    private List<GameObject> blockList = new List<GameObject>();
    [SerializeField]
    private bool isRemainingTimeEnabled;
    private bool isWaitingTime;
    /// <summary>
    /// Delay before the next leg, copied from the stay time of the last reached PathSite and reset
    /// to 0 once used.
    /// </summary>
    private float remainTime;
    [SerializeField]
    private Ease moveStyle = Ease.Linear;
    /// <summary>
    /// The tween currently driving mainTransform; each new leg replaces it.
    /// </summary>
    private Tweener curMove;
    /// <summary>
    /// Briefly reaches childCount or -1 inside the completion callbacks before being wrapped or
    /// clamped.
    /// </summary>
    private int curIndex;//当前点序
    /// <summary>
    /// Old-path waypoint indexes that ChangePathMove visits in order before switching paths.
    /// </summary>
    private int[] changePathIndexes;
    /// <summary>
    /// The parent Base transform; the tweens move it rather than this component's transform.
    /// </summary>
    private Transform mainTransform;

    [SerializeField]
    [Tooltip("非循环移动时到达终点触发的事件")]
    private UnityEvent moveCompleteEvt;

    protected override void Start()
    {
        base.Start();
        // Needs a Base on this object or a parent, since the whole Base is what moves.
        mainTransform = GetComponentInParent<Base>().transform;
        // Snapshot taken before any movement, so Relive returns to the initial state.
        CreateMem("init");
        if (isMoveAuto)
        {
            // Auto movement starts through Components.WaitToDo rather than directly in Start.
            Immersion.Components.WaitToDo(this, StartMove, 1);
        }
    }
    void Update()
    {
        Block();
        // GetOffset measures this transform, which moves with mainTransform, so offset carries the
        // platform's motion for the frame.
        GetOffset();
    }
    private void Block()
    {
        // PauseMove clears isMoving, so on later frames a blocked platform takes the resume branch
        // below.
        if (isMoving)
        {
            if (blockList.Count > 0)
            {
                isBlocked = true;
                PauseMove();
            }
        }
        else
        {
            if (isBlocked)
            {
                // The index steps back after RemoveAt so the element shifted into slot i is
                // checked too.
                for (int i = 0; i < blockList.Count; i++)
                {
                    if (blockList[i] == null)
                    {
                        blockList.RemoveAt(i);
                        i--;
                    }
                    else
                    {
                        continue;
                    }
                }
                // Resume only once every blocker is gone; StartMove then continues in the stored
                // direction.
                if (blockList.Count == 0)
                {
                    isBlocked = false;
                    StartMove();
                }
            }
        }
    }
    /// <summary>
    /// 开始移动
    /// </summary>
    public void StartMove()
    {
        // Calls made while already moving are ignored.
        if (!isMoving)
        {
            isMoving = true;
            // No live tween (none yet, killed, or finished): start a new leg toward curIndex.
            if (curMove == null || !curMove.IsActive())
            {
                if (isOnInversePath)//判断是否符合倒序
                {
                    BackwardMove();//执行倒序
                }
                else
                {
                    ForwardMove();//执行顺序
                }
            }
            else
            {
                if (isRemainingTimeEnabled)
                {
                    curMove.Play();
                }
                else
                {
                    // Killing without completing skips OnComplete, so curIndex doesn't advance;
                    // the new leg recomputes its duration from the current position, which keeps
                    // the speed constant.
                    curMove.Kill(false);
                    if (isOnInversePath)
                    {
                        BackwardMove();
                    }
                    else
                    {
                        ForwardMove();
                    }
                }
            }
        }
    }
    /// <summary>
    /// 暂停移动
    /// </summary>
    public void PauseMove()
    {
        // Clearing isMoving lets Block treat the platform as halted and lets StartMove act again.
        isMoving = false;
        // Does nothing if no tween has been created yet (curMove is still null).
        curMove.Pause();
    }

    /// <summary>
    /// 停止移动
    /// </summary>
    public void StopMove()
    {
        isMoving = false;
        // The next StartMove heads back to the first waypoint from wherever the platform stopped.
        curIndex = 0;
        curMove.Kill(false);
    }
    /// <summary>
    /// 切换路径
    /// </summary>
    /// <param name="newPath">新的路径</param>
    public void ChangePath(Transform newPath)
    {
        // Index list on the current path leading to its point nearest the new path's first
        // waypoint.
        changePathIndexes = GetNearestPath(newPath.GetChild(0).position, path);
        curMove.Kill(false);
        // GetNearestPath may leave curIndex at the last index, but ChangePathMove reads
        // changePathIndexes from 0.
        curIndex = 0;
        ChangePathMove(newPath);
    }
    private void ChangePathMove(Transform newPath)
    {
        // Example: 6 units away at MoveSpeed 2 gives a 3-second leg.
        float time = Vector2.Distance(path.GetChild(changePathIndexes[curIndex]).position, mainTransform.position) / MoveSpeed;//重新定义时间(距离/速度)
        // No SetEase here, so transfer legs don't use moveStyle.
        curMove = mainTransform.DOMove(path.GetChild(changePathIndexes[curIndex]).position, time).OnComplete(() =>
        {
            curIndex++;
            // After the last transfer point the new path starts from its first waypoint.
            if (curIndex == changePathIndexes.Length)
            {
                curIndex = 0;
                path = newPath;
                curMove.Kill(false);
                ForwardMove();
            }
            else
            {
                ChangePathMove(newPath);
            }
        });
    }

    /// <summary>
    /// 切换移动速度
    /// </summary>
    /// <param name="speed"></param>
    public void ChangeSpeed(float speed)
    {
        MoveSpeed = speed;
    }

    /// <summary>
    /// 获取离固定位置最近的路点
    /// </summary>
    /// <param name="tarpos"></param>
    /// <returns></returns>
    private int[] GetNearestPath(Vector3 tarpos, Transform path)
    {
        // Returns the waypoints to visit, in order, to reach the point nearest tarpos from
        // curIndex, choosing whichever direction round the path is shorter. Example with four
        // points, curIndex 1 and nearest 3: forward gives [1,2,3], backward gives [0,3].
        int length = path.childCount;
        Vector2[] points = new Vector2[length];
        for (int i = 0; i < length; i++)
        {
            points[i] = path.GetChild(i).position;
        }
        // dis < 0 marks that no distance has been taken yet, so the first point becomes the
        // initial nearest.
        float dis = -1;
        int nearestIndex = 0;
        for (int l = 0; l < length; l++)
        {
            var tmpDis = Vector2.Distance(points[l], tarpos);
            if (dis < 0)
            {
                dis = tmpDis;
                nearestIndex = l;
                continue;
            }
            if (tmpDis < dis)
            {
                dis = tmpDis;
                nearestIndex = l;
            }
        }

        int[] resultIndex = new int[0];
        List<int> tmp = new List<int>();
        float tmpPath = 0;
        Vector2 last = mainTransform.position;
        // Forward walk from curIndex, wrapping past the last child to 0 and collecting points
        // until the nearest is reached.
        for (int i = curIndex; i < 50; i++)
        {
            if (i == length)
            {
                i = 0;
            }
            if (i == nearestIndex)
            {
                break;
            }
            // The summed cost is the length of the route: from the platform, then point to point.
            tmpPath += Vector2.Distance(points[i], last);
            last = points[i];
            tmp.Add(i);
        }
        // The nearest point itself is always the final entry.
        tmpPath += Vector2.Distance(path.GetChild(nearestIndex).position, last);
        tmp.Add(nearestIndex);
        dis = tmpPath;
        resultIndex = tmp.ToArray();
        tmp.Clear();
        tmpPath = 0;
        last = mainTransform.position;
        int tmpIndex;
        // With curIndex 0 the backward walk starts at the last point, and the field itself is set
        // to that index.
        if (curIndex == 0)
        {
            tmpIndex = curIndex = length - 1;
        }
        else
        {
            tmpIndex = curIndex - 1;
        }
        // Backward walk with no bound: it wraps below 0 to the last child and stops at the nearest
        // index.
        for (int i = tmpIndex; ; i--)
        {
            if (i < 0)
            {
                i = length - 1;
            }
            if (i == nearestIndex)
            {
                break;
            }
            tmp.Add(i);
            tmpPath += Vector2.Distance(points[i], last);
            last = points[i];
        }
        tmpPath += Vector2.Distance(path.GetChild(nearestIndex).position, last);
        tmp.Add(nearestIndex);
        // The backward route replaces the forward one only when strictly shorter; ties keep
        // forward.
        if (tmpPath < dis)
        {
            resultIndex = tmp.ToArray();
        }
        return resultIndex;
    }

    /// <summary>
    /// 设置是否是循环运动
    /// </summary>
    /// <param name="loop"></param>
    public void SetLoop(bool loop)
    {
        isLoop = loop;
    }


    /// <summary>
    /// 获取当前路径点(path site)属性
    /// </summary>
    private void GetPathSiteProperty(PathSite site)
    {
        // Without a PathSite, the caller's reset of remainTime to 0 stands and the speed is
        // unchanged.
        if (site == null)
        {
            return;
        }
        // A speed of 0 means keep the current speed; stayTime always replaces remainTime.
        if (site.speed != 0)
        {
            MoveSpeed = site.speed;
        }
        remainTime = site.stayTime;
    }


    /// <summary>
    /// First leg, from wherever the platform is to waypoint curIndex; its completion hands off to
    /// ForwardMoveComplete.
    /// </summary>
    private void ForwardMove()
    {
        float time = Vector2.Distance(path.GetChild(curIndex).position, mainTransform.transform.position) / MoveSpeed;//重新定义时间(距离/速度)
        isOnInversePath = false;
        curMove = mainTransform.transform
            .DOMove(path.GetChild(curIndex).position, time)
            .SetEase(moveStyle)
            .OnComplete(ForwardMoveComplete);
    }
    private void ForwardMoveComplete()
    {
        // The first call lands on the point already reached, so its zero-length tween only waits
        // remainTime; after curIndex advances each call is a real leg, delayed by the previous
        // point's stay time. Example: at point 2 with stayTime 1.5, the leg to point 3 starts 1.5
        // seconds later.
        float time = Vector2.Distance(path.GetChild(curIndex).position, mainTransform.transform.position) / MoveSpeed;//重新定义时间(距离/速度)
        isOnInversePath = false;
        curMove = mainTransform.transform
            .DOMove(path.GetChild(curIndex).position, time)
            .SetEase(moveStyle)
            .SetDelay(remainTime)
            .OnComplete(() =>
            {
                remainTime = 0;
                // The PathSite of the point just reached sets speed and stay time for the next
                // leg.
                GetPathSiteProperty(path.GetChild(curIndex).GetComponent<PathSite>());

                curIndex++;
                if (curIndex == path.childCount)
                {
                    if (isLoop)
                    {
                        // Reversing: step back to the last index, where BackwardMoveComplete's
                        // first tween is a zero-length wait.
                        if (isInverseMoveEnabled)
                        {
                            curIndex--;
                            BackwardMoveComplete();
                        }
                        else
                        {
                            // Wrap-around: the next leg runs from the last waypoint straight to
                            // the first.
                            curIndex = 0;
                            ForwardMoveComplete();
                        }
                    }
                    else
                    {
                        curIndex = 0;//这样做的目的是支持中途改变运动类型(isLoop)
                        isMoving = false;
                        // Fires only when not looping.
                        moveCompleteEvt.Invoke();
                    }
                }
                else
                {
                    ForwardMoveComplete();
                }
            });
    }

    /// <summary>
    /// Backward counterpart of ForwardMove; unlike it, this first leg is delayed by remainTime.
    /// </summary>
    private void BackwardMove()
    {
        float time = Vector2.Distance(path.GetChild(curIndex).position, mainTransform.transform.position) / MoveSpeed;//重新定义时间(距离/速度)
        isOnInversePath = true;
        curMove = mainTransform.transform
            .DOMove(path.GetChild(curIndex).position, time)
            .SetDelay(remainTime)
            .SetEase(moveStyle)
            .OnComplete(BackwardMoveComplete);
    }
    private void BackwardMoveComplete()
    {
        // Mirrors ForwardMoveComplete with curIndex decreasing; the delay is set after OnComplete
        // but still applies to this tween.
        float time = Vector2.Distance(path.GetChild(curIndex).position, mainTransform.transform.position) / MoveSpeed;//重新定义时间(距离/速度)
        isOnInversePath = true;
        curMove = mainTransform.transform
            .DOMove(path.GetChild(curIndex).position, time)
            .SetEase(moveStyle)
            .OnComplete(() =>
            {
                remainTime = 0;
                GetPathSiteProperty(path.GetChild(curIndex).GetComponent<PathSite>());
                curIndex--;
                if (curIndex < 0)
                {
                    if (isLoop)
                    {
                        if (isInverseMoveEnabled)
                        {
                            // At index -1 a ping-pong path returns to index 0 and goes forward.
                            curIndex++;
                            ForwardMoveComplete();
                        }
                        else
                        {
                            // Wrap-around backward: the next leg runs from the first waypoint to
                            // the last.
                            curIndex = path.childCount - 1;
                            BackwardMoveComplete();
                        }
                    }
                    else
                    {
                        // A non-looping path stops at its first waypoint and fires the completion
                        // event, as the forward end does.
                        curIndex = 0;
                        isMoving = false;
                        moveCompleteEvt.Invoke();
                    }
                }
                else
                {
                    BackwardMoveComplete();
                }
            })
            .SetDelay(remainTime);
    }

    #region Memento
    public void Relive()
    {
        RestoreMem("init");
        // Resetting lastPos keeps the restore jump out of the next frame's offset.
        lastPos = transform.position;
    }

    public void CreateMem(string name)
    {
        // Keys combine the instance ID with the field name, so each Pedestal's values are stored
        // separately.
        string id = GetInstanceID() + "_Pedestal";
        GameManager.Instance.archive.Save(id + "_isLoop", isLoop);
        GameManager.Instance.archive.Save(id + "_isOnInversePath", isOnInversePath);
        GameManager.Instance.archive.Save(id + "_isBlocked", isBlocked);
        GameManager.Instance.archive.Save(id + "_MoveSpeed", MoveSpeed);
        GameManager.Instance.archive.Save(id + "_path", path);
        GameManager.Instance.archive.Save(id + "_isWaitingTime", isWaitingTime);
        GameManager.Instance.archive.Save(id + "_remainTime", remainTime);
        GameManager.Instance.archive.Save(id + "_isMoveAuto", isMoveAuto);
        // Stores the Base position, not this transform's.
        GameManager.Instance.archive.Save(id + "_pos", mainTransform.position);
    }

    public void RestoreMem(string name)
    {
        string id = GetInstanceID() + "_Pedestal";
        GameManager.Instance.archive.Load(id + "_isLoop", ref isLoop);
        GameManager.Instance.archive.Load(id + "_isOnInversePath", ref isOnInversePath);
        GameManager.Instance.archive.Load(id + "_isBlocked", ref isBlocked);
        GameManager.Instance.archive.Load(id + "_MoveSpeed", ref MoveSpeed);
        GameManager.Instance.archive.Load(id + "_path", ref path);
        GameManager.Instance.archive.Load(id + "_isWaitingTime", ref isWaitingTime);
        GameManager.Instance.archive.Load(id + "_remainTime", ref remainTime);
        GameManager.Instance.archive.Load(id + "_isMoveAuto", ref isMoveAuto);
        Vector3 pos = Vector2.zero;
        GameManager.Instance.archive.Load(id + "_pos", ref pos);
        mainTransform.position = pos;
        // StopMove kills any tween and resets curIndex to 0, so movement restarts from the first
        // waypoint; blockers are cleared so Block doesn't pause it again.
        StopMove();
        blockList.Clear();
        if (isMoveAuto)
        {
            StartMove();
        }
    }
    #endregion
}

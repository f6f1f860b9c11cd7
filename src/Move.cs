/*
 * Moves this object along the path that Grid publishes in pathList. Each frame it rereads the
 * list. When the node positions differ from the last recorded path, it refills the queue, then
 * steps toward the node at the front of the queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Move : MonoBehaviour
{
    public Grid grid;
    public float MoveSpeed;
    public Transform endPoint;
    private List<Node> path;//接受Grid.pathList;

    private List<Node> lastPath;

    private Queue<Node> truePath = new Queue<Node>();//存储准确的路径信息


    void Awake()
    {
        path = grid.pathList;
    }
    void Start()
    {
    }
    void Update()
    {
        path = grid.pathList;
        if (path != null && path.Count > 0)
        {
            // The first non-empty path fills the queue directly.
            if (path != null && lastPath == null)
            {//赋值
                lastPath = path;
                for (int i = 0; i < path.Count; i++)
                {
                    truePath.Enqueue(path[i]);
                }
            }
            //先判断是否寻路
            //判断最后一次寻的路与现在的路是否相同
            if (IsSameList(lastPath, path) == false)
            {
                truePath.Clear();
                for (int i = 0; i < path.Count; i++)
                {
                    truePath.Enqueue(path[i]);
                }
                lastPath = path;//更新记录路径
            }
            if (truePath.Count != 0)
            {
                PathMove();
            }
        }
    }

    private bool IsSameList(List<Node> l1, List<Node> l2)
    {
        // Paths are equal when they have the same length and the same worldPos at every index.
        if (l1.Count != l2.Count)
            return false;
        for (int i = 0; i < l2.Count; i++)
        {
            if (l1[i].worldPos != l2[i].worldPos)
            {
                return false;
            }
        }
        return true;
    }


    private void PathMove()
    {
        // Each frame covers a fixed fraction of the remaining gap. For example, MoveSpeed 5 with
        // deltaTime 0.02 moves 10% of the gap, so the object slows as it nears the node.
        transform.Translate((truePath.Peek().worldPos - transform.position) * Time.deltaTime * MoveSpeed);
        // Within 0.01 the object snaps to the node and moves on to the next one.
        if (Vector3.Distance(transform.position, truePath.Peek().worldPos) < 0.01f)
        {
            transform.position = truePath.Dequeue().worldPos;
        }
    }
}

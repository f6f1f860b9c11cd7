using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A* 寻路：每帧在 Grid 上求从 startPoint 到 TargetPoint 的路径。
/// The path runs from the node after the start node to the target node; an empty list means the
/// target node has been reached or cannot be reached. A new list is made on every search, and it
/// also goes to Grid.pathList, which Move follows.
/// </summary>
public class FindPath : MonoBehaviour
{
    [Tooltip("场景中的寻路网格，不设置时自动查找")]
    public Grid grid;
    [Tooltip("寻路起点，不设置时为自身")]
    public Transform startPoint;
    /// <summary>
    /// 寻路终点
    /// </summary>
    [HideInInspector]
    public Vector3 TargetPoint;
    /// <summary>
    /// 路径点
    /// </summary>
    [HideInInspector]
    public List<Node> m_PathList = new List<Node>();

    void Awake()
    {
        if (!startPoint)
        {
            startPoint = transform;
        }
    }

    void Start()
    {
        // Monsters are also spawned from prefabs, which cannot hold a scene Grid.
        if (!grid)
        {
            grid = FindObjectOfType<Grid>();
        }
    }

    void Update()
    {
        if (!grid)
        {
            return;
        }
        FindingPath(startPoint.position, TargetPoint);
    }

    private void FindingPath(Vector3 startPos, Vector3 targetPos)
    {
        Node startNode = grid.GetFromPosition(startPos);
        Node targetNode = grid.GetFromPosition(targetPos);
        // A blocked target can never be reached.
        if (!targetNode.canWalk)
        {
            SetPath(new List<Node>());
            return;
        }
        List<Node> openList = new List<Node>();
        HashSet<Node> closeSet = new HashSet<Node>();
        startNode.gCost = 0;
        startNode.hCost = GetDistance(startNode, targetNode);
        startNode.parent = null;
        openList.Add(startNode);
        while (openList.Count > 0)
        {
            // Lowest fCost first; on a tie the node nearer the target.
            Node currentNode = openList[0];
            for (int i = 1; i < openList.Count; i++)
            {
                if (openList[i].fCost < currentNode.fCost || (openList[i].fCost == currentNode.fCost && openList[i].hCost < currentNode.hCost))
                {
                    currentNode = openList[i];
                }
            }
            openList.Remove(currentNode);
            closeSet.Add(currentNode);

            if (currentNode == targetNode)
            {
                SetPath(GeneratePath(startNode, targetNode));
                return;
            }

            foreach (var node in grid.GetNeibourhood(currentNode))
            {
                if (!node.canWalk || closeSet.Contains(node))
                {
                    continue;
                }
                int newCost = currentNode.gCost + GetDistance(currentNode, node);
                bool inOpen = openList.Contains(node);
                // Costs left on a node by an earlier search are overwritten when it is first
                // opened.
                if (!inOpen || newCost < node.gCost)
                {
                    node.gCost = newCost;
                    node.hCost = GetDistance(node, targetNode);
                    node.parent = currentNode;
                    if (!inOpen)
                    {
                        openList.Add(node);
                    }
                }
            }
        }
        //找不到路径
        SetPath(new List<Node>());
    }

    /// <summary>
    /// 从终点沿 parent 倒推到起点（不含起点）
    /// </summary>
    private List<Node> GeneratePath(Node startNode, Node endNode)
    {
        List<Node> path = new List<Node>();
        Node temp = endNode;
        while (temp != startNode)
        {
            path.Add(temp);
            temp = temp.parent;
        }
        path.Reverse();
        return path;
    }

    private void SetPath(List<Node> path)
    {
        m_PathList = path;
        grid.pathList = path;
    }

    /// <summary>
    /// Grid only links the four orthogonal neighbours, so the cost is the Manhattan distance, 10
    /// per step.
    /// </summary>
    private int GetDistance(Node a, Node b)
    {
        return (Mathf.Abs(a.gridX - b.gridX) + Mathf.Abs(a.gridY - b.gridY)) * 10;
    }
}

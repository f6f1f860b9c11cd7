/*
 * Grid cell holding walkability, world centre, grid indices, path costs and a parent link;
 * Grid.CreatGrids builds one per cell.
 */
using UnityEngine;
/// <summary>
/// 路径节点
/// </summary>
public class Node
{
    public bool canWalk;//是否可行
    public Vector3 worldPos;
    public int gridX;
    public int gridY;
    public int gCost;//从起始点到当前点的代价
    public int hCost;//从当前点到结束点的代价
    public int fCost { get { return gCost + hCost; } }
    public Node parent;

    public Node(bool canWalk, Vector3 positon, int x, int y)
    {
        this.canWalk = canWalk;
        worldPos = positon;
        gridX = x;
        gridY = y;
    }
}

/*
 * Covers a rectangle centred on this object with square nodes. Each node is marked walkable if no
 * collider on WhichLayer overlaps its circle. It maps world positions to nodes and returns the up,
 * down, left and right neighbours of a node. Gizmos draw the bounds, the nodes and pathList.
 */
using UnityEngine;
using System.Collections.Generic;

public class Grid : MonoBehaviour
{
    private Node[,] grids;
    public Vector2 gridSize;
    public float nodeRadius;
    private float nodeDiameter;
    public LayerMask WhichLayer;
    //横纵节点数量
    [HideInInspector]
    public int gridContX, gridContY;

    public List<Node> pathList;//路径点

    void Start()
    {
        nodeDiameter = nodeRadius * 2;
        // Counts are rounded. For example, a width of 10 with nodeRadius 0.5 gives a diameter of 1
        // and 10 columns.
        gridContX = Mathf.RoundToInt(gridSize.x / nodeDiameter);
        gridContY = Mathf.RoundToInt(gridSize.y / nodeDiameter);
        grids = new Node[gridContX, gridContY];
        CreatGrids();



    }
    /// <summary>
    /// 创建节点
    /// </summary>
    private void CreatGrids()
    {
        // Node (0,0) is centred half a diameter in from this corner. With a diameter of 1, that is
        // corner + (0.5, 0.5).
        Vector3 worldBottomLeft = transform.position - (gridSize.x / 2f) * Vector3.right - (gridSize.y / 2) * Vector3.up;
        for (int i = 0; i < gridContX; i++)
        {
            for (int j = 0; j < gridContY; j++)
            {
                Vector3 worldPos = worldBottomLeft + (Vector3.right * (i * nodeDiameter + nodeRadius)) + (Vector3.up * (j * nodeDiameter + nodeRadius));
                // The cast direction is zero, so it tests only the circle at worldPos itself.
                bool canWalk = Physics2D.CircleCast(worldPos, nodeRadius, Vector2.zero, 20f, WhichLayer.value).collider == null ? true : false;
                grids[i, j] = new Node(canWalk, worldPos, i, j);

            }
        }
    }

    public Node GetFromPosition(Vector3 position)
    {
        // The position is turned into a 0–1 fraction across the grid and clamped, so points
        // outside the grid map to edge nodes. For example, with 10 columns the left edge gives 0
        // and the right edge gives index 9.
        float x = (position.x - transform.position.x + gridSize.x / 2f) / gridSize.x;
        float y = (position.y - transform.position.y + gridSize.y / 2f) / gridSize.y;
        x = Mathf.Clamp01(x);
        y = Mathf.Clamp01(y);
        int xx = Mathf.RoundToInt((gridContX - 1) * x);
        int yy = Mathf.RoundToInt((gridContY - 1) * y);
        return grids[xx, yy];
    }


    void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(transform.position, new Vector3(gridSize.x, gridSize.y, 1));

        if (grids == null)
        {
            return;
        }

        foreach (var node in grids)
        {
            Gizmos.color = node.canWalk ? Color.white : Color.red;
            Gizmos.DrawCube(node.worldPos, Vector3.one * (nodeDiameter - .1f));
        }

        // Path nodes are drawn last, in black, over the white and red node cubes.
        if (pathList != null)
        {
            foreach (var item in pathList)
            {
                Gizmos.color = Color.black;
                Gizmos.DrawCube(item.worldPos, Vector3.one * (nodeDiameter - 0.1f));
            }
        }


    }




   

    public List<Node> GetNeibourhood(Node parentNode)
    {
        List<Node> lists = new List<Node>();
        for (int i = -1; i <= 1; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                if (i == 0 && j == 0)
                    continue;
                // Diagonals are skipped, so each node has at most four neighbours, fewer at the
                // edges.
                if ((i == -1 && j == -1) || (i == -1 && j == 1) || (i == 1 && j == -1) || (i == 1 && j == 1))
                    continue;

                int checkX = parentNode.gridX + i;
                int checkY = parentNode.gridY + j;
                if (checkX < gridContX && checkX >= 0 && checkY >= 0 && checkY < gridContY)
                    lists.Add(grids[checkX, checkY]);

            }
        }
        return lists;
    }
}

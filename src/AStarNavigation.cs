/*
 * Builds a random 6 by 6 grid of walkable cells, draws it as green and red cubes, then searches
 * breadth-first from cell (0,0) to cell (5,5) over four-way neighbours and walks a capsule along
 * the route it finds. The order in Start matters: the grid must exist before cubes are coloured or
 * cells tested, and the player must exist before Update moves it. FindTarget fills the ways stack
 * once, and AutoMove drains it one cell at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AStarNavigation : MonoBehaviour
{
    /// <summary>
    /// Set only when the search reaches (5,5); while it is false the player never moves.
    /// </summary>
    bool canReach = false;
    /// <summary>
    /// Indexed [x, y], with y used as the world z of the cell; true means walkable.
    /// </summary>
    bool[,] maps;
    GameObject player;
    /// <summary>
    /// FIFO queue: new cells go to the end and the head is expanded, so cells are handled in order
    /// of step count from (0,0).
    /// </summary>
    List<Point> nowList = new List<Point>();
    /// <summary>
    /// Holds every cell ever queued; IsOK checks it so that no cell is queued twice.
    /// </summary>
    List<Point> visitedList = new List<Point>();
    Vector3 moveDir;

    class Point
    {
        public Point(int _x, int _y)
        {
            this.X = _x;
            this.Y = _y;
        }

        public int X { get; set; }

        public int Y { get; set; }

        public Point Parent { get; set; }
    }

    int[,] dir = new int[,]
    {
        {0,1},{0,-1},{-1,0},{1,0}
    };

    Stack<Vector3> ways = new Stack<Vector3>();


    // Use this for initialization
    void Start()
    {
        LoadGameMap();
        InitGameMap();
        FindTarget();
    }

    // Update is called once per frame
    void Update()
    {
        AutoMove();
    }

    void AutoMove()
    {
        if (canReach && ways.Count > 0)
        {
            // Moves 1 unit per second toward the top of the stack, never past it, then snaps and pops
            // once within 0.01.
            moveDir = (ways.Peek() - player.transform.position).normalized;
            player.transform.Translate(moveDir * Mathf.Min(Time.deltaTime, Vector3.Distance(ways.Peek(), player.transform.position)));
            if (Vector3.Distance(ways.Peek(), player.transform.position) < 0.01f)
            {
                player.transform.position = ways.Peek();
                ways.Pop();
            }
        }
    }

    void FindTarget()
    {
        Point start = new Point(0, 0);
        nowList.Add(start);
        visitedList.Add(start);
        while (nowList.Count > 0)
        {
            Point temp = nowList[0];
            for (int i = 0; i < 4; i++)
            {
                int x = temp.X + dir[i, 0];
                int y = temp.Y + dir[i, 1];
                if (IsOK(x, y))
                {
                    Point newPoint = new Point(x, y);
                    newPoint.Parent = temp;
                    nowList.Add(newPoint);
                    visitedList.Add(newPoint);
                    if (IsFindTarget(newPoint))
                    {
                        // Leaves only the neighbour loop; the search runs on until the queue
                        // empties, but (5,5) is then visited and can't be found a second time.
                        break;
                    }
                }
            }
            nowList.Remove(temp);
        }
    }

    bool IsOK(int x, int y)
    {
        if (x < 0 || y < 0 || x > 5 || y > 5)
        {
            return false;
        }
        foreach (Point item in visitedList)
        {
            if (item.X == x && item.Y == y)
            {
                return false;
            }
        }
        return maps[x, y];
    }

    bool IsFindTarget(Point point)
    {

        if (point.X == 5 && point.Y == 5)
        {
            // 倒推找路径
            while (point.Parent != null)
            {
                // Height 1 puts the route above the cubes. The start cell has no parent and is
                // never pushed, and the goal is pushed first, so it is popped last.
                Vector3 pos = new Vector3(point.X, 1, point.Y);
                ways.Push(pos);
                point = point.Parent;
            }
            canReach = true;
            return canReach;
        }
        return false;
    }

    public void LoadGameMap()
    {
        maps = new bool[6, 6];
        for (int x = 0; x < maps.GetLongLength(0); x++)
        {
            for (int y = 0; y < maps.GetLongLength(1); y++)
            {
                // Integer Random.Range excludes the top, so this draws 1 to 10 and about 7 in 10
                // cells are walkable.
                maps[x, y] = Random.Range(1, 11) <= 7 ? true : false;
                Debug.Log(maps[x, y]);
            }
        }
        // Only start and goal are forced open; walls between them can still cut every route and
        // leave canReach false.
        maps[0, 0] = true;
        maps[5, 5] = true;
    }

    void InitGameMap()
    {
        GameObject Maps = GameObject.FindGameObjectWithTag("Maps");
        for (int x = 0; x < 6; x++)
        {
            for (int y = 0; y < 6; y++)
            {
                GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
                if (maps[x, y])
                {
                    cube.GetComponent<Renderer>().material.color = Color.green;
                }
                else
                {
                    cube.GetComponent<Renderer>().material.color = Color.red;
                }
                cube.transform.localScale = Vector3.one * 0.8f;
                cube.transform.position = new Vector3(x, 0, y);
                cube.transform.SetParent(Maps.transform);
            }
        }

        player = GameObject.CreatePrimitive(PrimitiveType.Capsule);
        GameObject goal = GameObject.CreatePrimitive(PrimitiveType.Sphere);

        player.transform.position = new Vector3(0, 1, 0);//(0,0)
        player.transform.localScale = Vector3.one * 0.5f;
        goal.transform.position = new Vector3(5, 1, 5);//(5,5)
    }
}

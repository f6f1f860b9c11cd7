/*
 * Drives the player's velocity along a ladder while the player is inside this object's trigger.
 * The enter and exit callbacks set or clear isOnLadder. On each physics step when that flag is
 * set, SetPlayerVelocity builds a push along the ladder from the player's move state and
 * direction, adds the negated player direction, and writes the sum straight to the player's
 * Rigidbody2D. The exit handler and the velocity step rely on the references cached in Start.
 */
using UnityEngine;

/// <summary>
/// 梯子，挂载在梯子物体上，只针对玩家
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(Collider2D))]
public class Ladder : MonoBehaviour
{
    /// <summary>
    /// 梯子的方向，根据方向来判断梯子的斜率
    /// </summary>
    private enum Direction
    {
        Leftup,
        Rightup,
    }
    [SerializeField]
    private Direction direction;    
    /// <summary>
    /// 相对于斜率的偏移量
    /// </summary>
    [SerializeField]
    private Vector2 offset;
    private PlayerController player;
    private Rigidbody2D playerBody;
    /// <summary>
    /// 玩家是否在梯子上
    /// </summary>
    private bool isOnLadder;
    /// <summary>
    /// 梯子的形状是否是圆角矩形
    /// </summary>
    private bool isCircle;
    /// <summary>
    /// 是否是初代八方向
    /// </summary>
    private bool is8Direction;
    /// <summary>
    /// 反向速度向量
    /// </summary>
    private Vector2 negativeVelocity;
    /// <summary>
    /// 梯子产生的速度向量
    /// </summary>
    private Vector2 ladderVelocity;
    private void Awake()
    {        
        // The collider is forced to be a trigger so the player passes through it and contact is
        // reported only through the enter and exit callbacks.
        GetComponent<Collider2D>().isTrigger = true;
    }
    void Start()
    {
        // Caches the player once. An object tagged Player with a PlayerController must exist when
        // Start runs, or this line throws.
        player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
        playerBody = player.GetComponent<Rigidbody2D>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            isOnLadder = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {        
        if (collision.CompareTag("Player"))
        {
            isOnLadder = false;
            // Zeroing the velocity on exit keeps the last ladder velocity from carrying the player
            // on after leaving.
            playerBody.velocity = Vector2.zero;
        }
    }

    /// <summary>
    /// 设置梯子的速度向量
    /// </summary>
    private void SetLadderVelocity()
    {
        // While the player stands still (Movend) the ladder adds no push of its own.
        if (player.CurrentMoveState == PlayerController.MoveState.Moving)
        {
            // Up and Down climb straight at maxSpeed, while Left and Right follow the slope given
            // by offset and direction.
            switch (player.m_Direction)
            {
                case PlayerController.MoveDirection.Up:
                    ladderVelocity = Vector2.up * player.maxSpeed;
                    break;
                case PlayerController.MoveDirection.Down:
                    ladderVelocity = Vector2.down * player.maxSpeed;
                    break;
                case PlayerController.MoveDirection.Left:
                    switch (direction)
                    {
                        case Direction.Leftup:
                            // Example: offset (2, 1) on a Leftup ladder while moving Left gives
                            // (-2, 1).normalized, about (-0.894, 0.447), times maxSpeed, so moving
                            // left also climbs.
                            ladderVelocity = new Vector2(-offset.x, offset.y).normalized * player.maxSpeed;
                            break;
                        case Direction.Rightup:
                            // On a Rightup ladder, moving Left heads down the slope, so both
                            // components are negated.
                            ladderVelocity = new Vector2(-offset.x, -offset.y).normalized * player.maxSpeed;
                            break;
                    }
                    break;
                case PlayerController.MoveDirection.Right:
                    switch (direction)
                    {
                        case Direction.Leftup:
                            ladderVelocity = new Vector2(offset.x, -offset.y).normalized * player.maxSpeed;
                            break;
                        case Direction.Rightup:
                            ladderVelocity = new Vector2(offset.x, offset.y).normalized * player.maxSpeed;
                            break;
                    }
                    break;
            }
        }
        else
        {
            ladderVelocity = Vector2.zero;
        }
    }
    /// <summary>
    /// 设置玩家受到的反向速度
    /// </summary>
    private void SetNegativeVelocity()
    {        
        if (player.CurrentMoveState == PlayerController.MoveState.Moving)
        {
            negativeVelocity = -player.direction;
        }
        else
        {
            negativeVelocity = Vector2.zero;
        }
    }
    /// <summary>
    /// 设置玩家的速度向量，主要是用于设置只能在梯子上移动的玩家
    /// </summary>
    private void SetPlayerVelocity()
    {        
        if (isOnLadder)
        {
            SetNegativeVelocity();
            SetLadderVelocity();
            // The sum replaces any velocity set elsewhere in this step instead of adding to it.
            playerBody.velocity = ladderVelocity + negativeVelocity;
        }
    }
    void FixedUpdate()
    {
        SetPlayerVelocity();
    }
}

/*
 * State in which the player drags the box. On entry it flags linking, stops the box from being
 * teleported by portals, lets the box pass through the player and makes its body dynamic. Each
 * Update pulls the box toward the player. Land either throws the box or drops it. The player's
 * relive and transport events are followed until Exit, which undoes all of this.
 */
using UnityEngine;

public class ItemBoxStateLift : FiniteState
{
    private ItemBox self;
    private Rigidbody2D rigid;
    private PlayerController player;
    private float linkDistance;
    private float maxLinkDistance;
    private Transform transform;

    public override void Init()
    {
        self = subject as ItemBox;
        self.state = ItemBox.State.Lift;
        self.mainBase.m_StateEffect.Transportable = false;
        self.isLinking = true;
        self.anim.SetTrigger("toIdle");
        self.anim.SetBool("isLinking", true);
        self.landEvt += Land;
        if (self.audio)
        {
            self.audio.PlayLink();
        }
        rigid = self.m_Rigidbody;
        player = GameManager.Instance.Player;
        linkDistance = self.linkDistance;
        maxLinkDistance = self.maxLinkDistance;
        transform = self.transform;
        Physics2D.IgnoreCollision(player.m_Collider, self.m_Collider, true);
        rigid.isKinematic = false;
        rigid.velocity = Vector2.zero;
        player.reliveEvt += PlayerRelive;
        player.transportEvt += LinkTransport;
    }

    private void Land()
    {
        // A moving player throws the box. A player who has stopped (Movend) drops it into Idle.
        // Any other move state leaves the box linked.
        if (player.CurrentMoveState == PlayerController.MoveState.Moving)
        {
            self.ChangeState(ItemBox.State.Flying);
        }
        else if (player.CurrentMoveState == PlayerController.MoveState.Movend)
        {
            self.ChangeState(ItemBox.State.Idle);
            // Idle is entered first, then collision with the player is restored.
            Physics2D.IgnoreCollision(GameObject.FindWithTag("Player").GetComponent<PlayerController>().m_Collider, self.m_Collider, false);
            if (self.audio)
            {
                self.audio.PlayBreakLink();
            }

        }
    }

    public override void Update()
    {
        // For example, with linkDistance 1.5, maxLinkDistance 3, player.maxSpeed 5, a distance of
        // 1.8 and the box at rest: t = min(1.8 / 3.6, 1) = 0.5, the target speed is 6, so the
        // speed becomes Lerp(0, 6, 0.5) = 3, aimed at the player.
        if (Vector2.Distance(rigid.position, player.m_Rigidbody.position) >= linkDistance)
        {
            Vector2 offsetDir = player.transform.position - transform.position;
            float offsetDistance = offsetDir.magnitude;
            rigid.velocity = offsetDir.normalized * Mathf.Lerp(rigid.velocity.magnitude, 1.2f * player.maxSpeed , Mathf.Min(offsetDistance / (self.maxLinkDistance * 1.2f), 1.0f));
        }
        else
        {
            rigid.velocity = Vector2.zero;
        }
    }

    public override void Exit()
    {
        self.isLinking = false;
        self.view.LandAnim();
        self.landEvt -= Land;
        self.mainBase.m_StateEffect.Transportable = true;
        // Copies the player's teleport count, so a box dropped right after a shared teleport is
        // not sent back by the exit portal.
        self.mainBase.m_StateEffect.Transport = player.m_StateEffect.Transport;
        player.reliveEvt -= PlayerRelive;
        player.transportEvt -= LinkTransport;
        player.m_Rigidbody.velocity = Vector2.zero;
    }

    private void PlayerRelive()
    {
        self.ChangeState(ItemBox.State.Idle);
        Physics2D.IgnoreCollision(player.m_Collider, self.m_Collider, false);

    }

    /// <summary>
    /// When the player teleports, the box snaps to the player's new position and keeps its own z.
    /// </summary>
    private void LinkTransport()
    {
        transform.position = new Vector3(player.m_Rigidbody.position.x, player.m_Rigidbody.position.y, transform.position.z);
    }
}

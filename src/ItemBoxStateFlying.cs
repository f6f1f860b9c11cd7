/*
 * Thrown-box state. On entry it marks the box thrown, puts back the stored drag and launches the
 * box along the player's facing. A coroutine then checks the velocity each frame until the flight
 * ends in Death or Idle.
 */
using System.Collections;
using UnityEngine;

public class ItemBoxStateFlying : FiniteState
{
    private ItemBox self;
    private float enableFallSpeed = 12.0f;

    public override void Init()
    {
        self = subject as ItemBox;
        self.state = ItemBox.State.Flying;
        self.isThrown = true;
        self.m_Rigidbody.drag = self.strikeDrag;
        Vector2 dir = Vector2.zero;
        // The direction comes from the player's facing. Any facing other than the four listed
        // leaves dir at zero, so the box does not move.
        switch (GameManager.Instance.Player.m_Direction)
        {
            case PlayerController.MoveDirection.Up:
                dir = Vector2.up;
                break;
            case PlayerController.MoveDirection.Down:
                dir = Vector2.down;
                break;
            case PlayerController.MoveDirection.Left:
                dir = Vector2.left;
                break;
            case PlayerController.MoveDirection.Right:
                dir = Vector2.right;
                break;
            default:
                break;
        }
        // For example, facing Right with strikeForce 1.0 gives a velocity of (1, 0). Drag then
        // slows the box.
        self.m_Rigidbody.velocity = dir * self.strikeForce;
        self.StartCoroutine(SetStateWhenStand());
        if (self.audio)
        {
            self.audio.PlayThrown();
        }
    }

    public override void Exit()
    {
        // Clearing the flag here lets ItemBox's own chasm checks, which skip thrown boxes, apply
        // again.
        self.isThrown = false;
    }

    private IEnumerator SetStateWhenStand()
    {
        // Each frame the checks run in order. First, if both axes are at most 11 while over a
        // chasm with no ground, the box dies. Otherwise, if both axes are at most 1, the box
        // stops. For example, velocity (5, 0) on ground fails both checks, so the flight goes on.
        while (true)
        {
            yield return null;
            //在掉落层时速度小于11就直接掉落
            if (Mathf.Abs(self.m_Rigidbody.velocity.x) <= 11.0f)
            {
                if (Mathf.Abs(self.m_Rigidbody.velocity.y) <= 11.0f && self.m_StateEffect.Fall > 0 && self.m_StateEffect.Land <= 0)
                {
                    self.ChangeState(ItemBox.State.Death);
                    yield break;
                }
            }
            //速度小于1的时候停止移动
            if (Mathf.Abs(self.m_Rigidbody.velocity.x) <= 1.0f)
            {
                if (Mathf.Abs(self.m_Rigidbody.velocity.y) <= 1.0f)
                {
                    self.m_Rigidbody.velocity = Vector2.zero;
                    self.StartCoroutine(RetrieveTrigger());
                    yield break;
                }
            }

        }
    }

    private IEnumerator RetrieveTrigger()
    {
        // Player collision is restored only after 0.1 s, so the stopped box does not push against
        // the player at once.
        yield return new WaitForSeconds(0.1f);
        Physics2D.IgnoreCollision(GameObject.FindWithTag("Player").GetComponent<PlayerController>().m_Collider, self.m_Collider, false);
        self.ChangeState(ItemBox.State.Idle);
    }

}

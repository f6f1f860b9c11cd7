/*
 * Thin wrapper over the player's Animator parameters. The constructor starts with a faceDir of 4,
 * and the move and face setters write only when the stored value differs.
 */
using UnityEngine;

public class PlayerView
{
    private PlayerController player;
    public PlayerView(PlayerController player)
    {
        this.player = player;
        player.anim.SetInteger("faceDir", 4);
    }

    public void IdleAnim()
    {
        player.anim.SetBool("isIdle", true);
    }

    public void IdleAnimEnd()
    {
        player.anim.SetBool("isIdle", false);
    }

    public void MoveAnim()
    {
        if (!player.anim.GetBool("isMoving"))
        {
            player.anim.SetBool("isMoving", true);
        }
    }

    public void MoveAnimEnd()
    {
        if (player.anim.GetBool("isMoving"))
        {
            player.anim.SetBool("isMoving", false);
        }
    }

    public void FaceAnim(int direction)
    {
        // Compares first, so repeated calls with the same direction leave the animator untouched.
        if (player.anim.GetInteger("faceDir") != direction)
        {
            player.anim.SetInteger("faceDir", direction);
        }
    }
}

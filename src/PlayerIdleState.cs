/*
 * Player idle state. Init stops the player and sets the idle animation flags. Update switches to
 * Move as soon as any direction is pressed. A coroutine started on the controller switches the
 * player and the shadow to the ball pose after enterIdleBallTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerIdleState : FiniteState
{
    private PlayerController self;
    private Coroutine changeBallCor;

    public override void Init()
    {
        self = subject as PlayerController;

        self.currentActiveState = Base.ActiveState.Idle;
        self.currentSpecialState = PlayerController.SpecialState.SpecialIdle;
        self.CurrentMoveState = PlayerController.MoveState.Movend;
        self.velocity = Vector2.zero;

        self.anim.SetBool("isIdle", true);
        self.shadowAnim.SetTrigger("toIdle");
        changeBallCor = self.StartCoroutine(ChangeBall());
    }

    public override void Exit()
    {
        self.anim.SetBool("isIdle", false);
        // Stops the ball timer, so leaving idle early never reaches the ball pose afterwards.
        self.StopCoroutine(changeBallCor);
    }

    public override void Update()
    {
        if (Immersion.Inputs.GetDirection() != Vector2.zero)
        {
            self.ChangeState(PlayerController.State.Move);
        }
    }

    private IEnumerator ChangeBall()
    {
        yield return new WaitForSeconds(self.enterIdleBallTime);
        self.anim.SetTrigger("toIdleBall");
        self.anim.SetInteger("faceDir", -1);
        self.shadowAnim.SetTrigger("toBall");
    }



    
}

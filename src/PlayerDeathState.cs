/*
 * Player death state. Init freezes input and movement, records the collider centre, then turns the
 * collider off. It plays either the fall death or the injury death, depending on ScanFallDeath.
 * Two seconds later a coroutine on the controller leaves death marks at the recorded centre, for
 * non-fall deaths only, and calls Restart. Exit restores the collider, input, the isDeath flag and
 * the shadow.
 */
using System.Collections;
using UnityEngine;

public class PlayerDeathState : FiniteState
{
    private PlayerController self;

    private bool isFallDeath;
    /// <summary>
    /// Where the body was when it died, taken before the collider goes off (a disabled collider has
    /// no bounds).
    /// </summary>
    private Vector2 deathCenter;

    public override void Init()
    {
        self = subject as PlayerController;
        // This stops every coroutine on the controller, including the idle ball timer that
        // PlayerIdleState starts there.
        self.StopAllCoroutines();
        self.CurrentMoveState = PlayerController.MoveState.Movend;
        self.currentActiveState = Base.ActiveState.Death;
        deathCenter = self.m_Collider.bounds.center;
        self.m_Collider.enabled = false;
        self.inputUnit.InputEnable(false);
        self.anim.SetBool("isDeath", true);
        self.anim.SetInteger("faceDir", 4);
        if (self.ScanFallDeath())
        {
            isFallDeath = true;
            self.anim.SetTrigger("toFall");
        }
        else
        {
            self.anim.SetTrigger("toInjure");
        }

        self.shadowAnim.gameObject.SetActive(false);

        // The coroutine runs on the controller, so the StopAllCoroutines in Exit cancels the
        // restart if the state is left within the two seconds.
        self.StartCoroutine(RestartCoroutine());
    }

    public override void Exit()
    {
        self.StopAllCoroutines();
        self.m_Collider.enabled = true;
        self.inputUnit.InputEnable(true);
        self.anim.SetBool("isDeath", false);
        self.shadowAnim.gameObject.SetActive(true);
    }

    private IEnumerator RestartCoroutine()
    {
        yield return new WaitForSeconds(2f);
        if (!isFallDeath)
        {
            self.GenerateDeathMarks(deathCenter);

        }
        self.Restart();
    }


}

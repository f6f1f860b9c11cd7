/*
 * Entering the state plays the parent Gate's closing sound, and is skipped when the gate has no
 * audio assigned.
 */
using UnityEngine;

public class LaserAnimDoorClose : StateMachineBehaviour
{
    //override methods
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Gate gate = animator.GetComponentInParent<Gate>();
        if (gate.audio)
        {
            gate.audio.PlayClose();
        }
    }
}

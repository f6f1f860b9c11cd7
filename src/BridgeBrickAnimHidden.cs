/*
 * Animator state hook for the hidden state; its enter handler does nothing.
 */
using UnityEngine;

public class BridgeBrickAnimHidden : StateMachineBehaviour
{
    //override methods
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        
    }
}

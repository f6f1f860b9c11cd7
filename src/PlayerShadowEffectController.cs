/*
 * Drives the player's shadow Animator from the controller's active state every frame. Requests are
 * integer stages: 1 is idle, 2 is second-stage idle and 3 is move. Each request is compared with
 * the Animator's ShadowState parameter, so a stage is applied only once. Stage 2 takes effect only
 * after shadowDelayTime, through a single pending coroutine. That coroutine is cancelled when the
 * player moves or dies, or when Bool2StageIdleStart clears. Death plays the Empty clip.
 */
using System.Collections;
using UnityEngine;

public class PlayerShadowEffectController : MonoBehaviour
{
    private Animator playerAnim;
    private Animator shadowAnim;

    private PlayerController player;
    [HideInInspector]
    public Vector3 originPos;

    public float shadowDelayTime = 0.5f;
    private string shadowState = "ShadowState";
    // The pending delayed second-stage idle, started once and stopped through this handle.
    private Coroutine changePosition;
    private void Start()
    {
        shadowAnim = GetComponent<Animator>();

        player = GetComponentInParent<PlayerController>();
        playerAnim = player.transform.GetComponent<Animator>();

        // Saved once at start. Stages 1 and 3 restore this position, which undoes the small offset
        // that stage 2 applies.
        originPos = transform.localPosition;
    }

    // Update is called once per frame
    private void Update()
    {
        switch (player.currentActiveState)
        {
            case Base.ActiveState.Idle:

                // The Idle and MoveEnd cases share identical logic.
                if (playerAnim.GetBool(ConstValues.PlayerAnimationName.AnimationParameterName.Bool2StageIdleStart))
                {
                    
                    AnimationChange(2, string.Empty);
                }
                else
                {
                    Immersion.Components.StopNotNullCoroutine(this, changePosition);
                    changePosition = null;
                    AnimationChange(1, "characterShadowIdle");
                }
                break;

            case Base.ActiveState.Move:
                Immersion.Components.StopNotNullCoroutine(this, changePosition);
                changePosition = null;
                AnimationChange(3, "characterShadowMove");
                break;

            case Base.ActiveState.MoveEnd:
                if (playerAnim.GetBool(ConstValues.PlayerAnimationName.AnimationParameterName.Bool2StageIdleStart))
                {
                    
                    AnimationChange(2, string.Empty);
                }
                else
                {
                    Immersion.Components.StopNotNullCoroutine(this, changePosition);
                    changePosition = null;
                    AnimationChange(1, "characterShadowIdle");
                }
                break;
            case Base.ActiveState.Death:
                Immersion.Components.StopNotNullCoroutine(this, changePosition);
                changePosition = null;
                shadowAnim.Play("Empty");
                break;
            default:
                break;
        }
    }

    private void OnDisable()
    {
        // Hiding the shadow stops its coroutines, so the delayed idle can start again once shown.
        changePosition = null;
    }

    private void AnimationChange(int state, string name)
    {
        // A request for the stage already stored in the Animator does nothing, so Update can call
        // this every frame.
        if (state != shadowAnim.GetInteger(shadowState))
        {
            if (state == 2)
            {
                // While a delayed switch is pending, further stage-2 requests are ignored rather
                // than restarting the timer. Example: with a 0.5 s delay, stage 2 applies 0.5 s
                // after the first request.
                if (changePosition == null)
                    changePosition = StartCoroutine(ChangePosition(shadowDelayTime, state));
            }
            else
            {
                shadowAnim.SetInteger(shadowState, state);
                shadowAnim.Play(name);
                // Restoring originPos here removes any y offset left by an earlier stage-2 switch.
                transform.localPosition = originPos;
            }
        }
    }


    private IEnumerator ChangePosition(float time, int state)
    {
        yield return new WaitForSeconds(time);
        changePosition = null;
        // After the delay, the switch applies only if the player is still idle or finishing a
        // move.
        if (player.currentActiveState == Base.ActiveState.Idle || player.currentActiveState == Base.ActiveState.MoveEnd) 
        { 
            shadowAnim.SetInteger(shadowState, state);
            shadowAnim.Play("characterShadowIdle_2");
            // Lowers the world y by 0.001 on each applied stage-2 switch; the next stage 1 or 3
            // resets the position to originPos.
            transform.position = new Vector3(transform.position.x, transform.position.y- 0.001f, transform.position.z);

        }
    }
}

/*
 * Plays animations on a Spine skeleton's track 0 based on the action state of the Base component
 * on the parent object. OnEnable caches the skeleton and the parent Base, and fills a scene
 * dropdown with runsName. Each frame, Update reads the dropdown's selection into the move
 * animation name. Each physics step, FixedUpdate turns the parent's state into an idle, move or
 * death animation. SetAnimation restarts the track only when the name changes, so the repeated
 * calls don't restart a clip. Start hooks the animation start and end events, which flip the
 * skeleton during the pull animation on objects named with Left or Right.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

public class AnimationPlayControl : MonoBehaviour
{
    PlayerController playerController;
    Monster m_Monster;
    Base activeObject;
    SkeletonAnimation skeletonAnimation;
    public List<string> runsName;
    Dropdown dd;
    /// <summary>
    /// animation name:move
    /// </summary>
    public string animationName_Move = "move";
    /// <summary>
    /// animation name:idle
    /// </summary>
    public string animationName_Idle = "idle";
    /// <summary>
    /// animation name:pull
    /// </summary>
    public string animationName_Pull = "pull";
    /// <summary>
    /// animation name:push
    /// </summary>
    public string animationName_Push = "push";
    string currentAnimation = string.Empty;
    /// <summary>
    /// Unity runs OnEnable before Start, so skeletonAnimation is already assigned when these events
    /// are subscribed.
    /// </summary>
    void Start()
    {
        skeletonAnimation.state.Start += HandleStartDelegate;
        skeletonAnimation.state.End += HandleEndDelegate;
    }


    void OnEnable()
    {

        GameObject go = GameObject.Find("Dropdown_ChooseAnimaiton");
        // The dropdown is only bound when runsName has entries and the named object exists;
        // otherwise dd stays null and ChooseMoveAnimation falls back to "move".
        if (runsName.Count > 0 && go != null)
        {
            Debug.Log(go.name);

            dd = go.GetComponent<Dropdown>();
            dd.ClearOptions();
            dd.AddOptions(runsName);
        }


        // Expects a player or a Monster on the parent, cached so it is looked up only once.
        if (activeObject == null)
        {
            activeObject = transform.parent.GetComponent<Base>();
        }
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        if (runsName.Count > 0 && dd != null)
        {
            dd.ClearOptions();
            dd.AddOptions(runsName);
        }
    }

    void Update()
    {
        ChooseMoveAnimation();
    }
    void FixedUpdate()
    {
        AnimationPlayChoose();

    }

    void LateUpdate()
    {

    }

    public void ChooseMoveAnimation()
    {
        if (runsName.Count > 0 && dd != null)
        {
            // The options were built from runsName in list order, so the dropdown index maps
            // straight into it; choosing the third option gives runsName[2].
            animationName_Move = runsName[dd.value];
        }
        else
        {
            animationName_Move = "move";
        }
    }
    private void AnimationPlayChoose()
    {
        // This is looked up every physics step. Whether a PlayerController is present decides
        // which branch below runs.
        PlayerController PlayerController = transform.parent.GetComponent<PlayerController>();
        if (PlayerController != null && activeObject.currentActiveState == Base.ActiveState.Death)
        {
            // A dead player gets the non-looping "animation" clip. The SpecialIdle switch below
            // has no Death case, so it does not overwrite this clip.
            SetAnimation("animation", false);
        }
        if (PlayerController != null && PlayerController.currentSpecialState == PlayerController.SpecialState.SpecialIdle)
        {
            // MoveEnd and Idle both show the idle clip. Other states leave the current clip
            // playing.
            switch (activeObject.currentActiveState)
            {
                case Base.ActiveState.MoveEnd:
                    SetAnimation(animationName_Idle, true);
                    break;
                case Base.ActiveState.Idle:
                    SetAnimation(animationName_Idle, true);
                    break;
                case Base.ActiveState.Move:
                    SetAnimation(animationName_Move, true);
                    break;
                default:
                    break;
            }


        }
        else if (PlayerController != null && PlayerController.currentSpecialState != PlayerController.SpecialState.SpecialIdle)
        {
            if (PlayerController != null)
            {

            }
        }
        else
        {
            // Without a PlayerController (for example a monster), the same state-to-clip mapping
            // applies. Death changes nothing here.
            switch (activeObject.currentActiveState)
            {
                case Base.ActiveState.MoveEnd:
                    SetAnimation(animationName_Idle, true);
                    break;
                case Base.ActiveState.Idle:
                    SetAnimation(animationName_Idle, true);
                    break;
                case Base.ActiveState.Move:
                    SetAnimation(animationName_Move, true);
                    break;
                default:
                    break;
            }
        }

    }

    void SetAnimation(string anim, bool loop)
    {
        // currentAnimation starts empty, so the first call always starts a clip. Calling idle on
        // every step after that starts it only once.
        if (currentAnimation != anim)
        {
            currentAnimation = anim;
            skeletonAnimation.state.SetAnimation(0, anim, loop);
        }
    }

    void HandleStartDelegate(Spine.AnimationState state, int trackIndex)
    {
        // The pull clip is mirrored only for objects whose name contains Left or Right, at the
        // moment a clip starts on the track.
        if (currentAnimation == animationName_Pull)
        {
            if (transform.name.Contains("Left") || transform.name.Contains("Right"))
            {
                skeletonAnimation.skeleton.FlipX = true;
            }
        }
    }

    void HandleEndDelegate(Spine.AnimationState state, int trackIndex)
    {
        // When any clip ends on such an object, the mirror from the pull clip is undone.
        if (transform.name.Contains("Left") || transform.name.Contains("Right"))
        {
            if (skeletonAnimation.skeleton.FlipX)
            {
                skeletonAnimation.skeleton.FlipX = false;
            }
        }
    }
}

/*
 * Rating trigger. When an object with a listed tag enters it, it plays the non-looping idle2 Spine
 * animation, then opens the game manager's urlRate, saves the completion flag and deactivates. The
 * archive key has no per-object suffix, so once any RateCrab completes, every RateCrab hides
 * itself in Start.
 */
using Immersion;
using UnityEngine;
using static Immersion.Components;
using Spine.Unity;

public class RateCrab : Base
{
    [SerializeField]
    [Tooltip("能与自己产生交互的物体的标签")]
    private string[] tarTags;

    private SkeletonAnimation anim;
    private void Start()
    {
        bool isRateComlete=false ;
        GameManager.Instance.archive.Load("isRateCompleted", ref isRateComlete);
        if (isRateComlete) 
        {
            gameObject.SetActive(false);
        }

        anim = GetComponentInChildren<SkeletonAnimation>();
    }

    private void Update()
    {
        UpdateZAxis();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (CompareTags(collision, tarTags))
        {
            anim.state.SetAnimation(0, "idle2", false).Complete+= delegate (Spine.AnimationState a,int b, int c) 
            {
                Application.OpenURL(GameManager.Instance.urlRate);
                GameManager.Instance.archive.Save("isRateCompleted", true);
                gameObject.SetActive(false);
            };
        }
    }

}

/*
 * A trigger object that, when something with one of the listed tags enters it, opens a fixed web
 * page, saves a flag for this object in the game archive and deactivates itself. Start hides the
 * object at once if that flag was already saved. When a SkeletonAnimation child exists, these
 * steps wait until the non-looping idle2 animation completes; otherwise they run immediately.
 * Update calls UpdateZAxis every frame.
 */
using Immersion;
using UnityEngine;
using static Immersion.Components;
using Spine.Unity;

public class FacebookCrab : Base
{
    [SerializeField]
    [Tooltip("能与自己产生交互的物体的标签")]
    private string[] tarTags;

    private SkeletonAnimation anim;
    private string facebookUrl = "https://social.example/example-page/";
    private void Start()
    {
        bool isRateComlete = false;
        // The key includes the object name, so the flag saved on a visit hides this crab in later runs.
        GameManager.Instance.archive.Load("isRateCompleted"+ name, ref isRateComlete);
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
            if (anim)
            {
                anim.state.SetAnimation(0, "idle2", false).Complete += delegate (Spine.AnimationState a, int b, int c)
                {
                    Application.OpenURL(facebookUrl);
                    GameManager.Instance.archive.Save("isRateCompleted"+ name, true);
                    gameObject.SetActive(false);
                };
            }
            else
            {
                Application.OpenURL(facebookUrl);
                GameManager.Instance.archive.Save("isRateCompleted"+ name, true);
                gameObject.SetActive(false);
            }
        }
    }

}

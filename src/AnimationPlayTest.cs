/*
 * Each frame, chooses a move animation on track 0 from the direction of the Monster on the parent
 * object. Up plays frontmove, Down plays backmove, and Left and Right share sidemove. Other
 * directions keep the current clip. SetAnimation restarts the track only when the name differs
 * from the last one it set, so calling it every frame doesn't restart the clip.
 */
using UnityEngine;
using DG.Tweening;
/// <summary>
/// 动画播放控制  此版本专为三方向动画播放而编写
/// </summary>
public class AnimationPlayTest : MonoBehaviour
{
    PlayerController playerController;
    Monster m_Monster;
    ActiveObject activeObject;
    SkeletonAnimation skeletonAnimation;

    public string animationName_backidle = "backidle";
    public string animationName_backmove = "backmove";
    public string animationName_frontidle = "frontidle";
    public string animationName_frontmove = "frontmove";
    public string animationName_sideidle = "sideidle";
    public string animationName_sidemove = "sidemove";


    string currentAnimation = string.Empty;
    void OnEnable()
    {
        if (activeObject == null)
        {
            // The parent's Monster component is looked up once and cached across later enables.
            activeObject = transform.parent.GetComponent<Monster>();
        }
        skeletonAnimation = GetComponent<SkeletonAnimation>();
    }
    void Update()
    {
        AnimationPlayChoose();
    }

    private void AnimationPlayChoose()
    {
        switch (activeObject.m_Direction)
        {
            case ActiveObject.MoveDirection.Up:
                SetAnimation(animationName_frontmove, true);
                break;
            case ActiveObject.MoveDirection.Down:
                SetAnimation(animationName_backmove, true);
                break;
            case ActiveObject.MoveDirection.Left:
            case ActiveObject.MoveDirection.Right:
                SetAnimation(animationName_sidemove, true);
                break;

            default:
                break;
        }
    }


    void SetAnimation(string anim, bool loop)
    {
        // currentAnimation starts empty, so the first direction seen always starts its clip.
        if (currentAnimation != anim)
        {
            skeletonAnimation.state.SetAnimation(0, anim, loop);
            currentAnimation = anim;

        }
    }
}

/*
 * Dashes the casting role in its facing direction for the skill's duration, with a directional jet
 * effect and a sound. It hooks the three Skill phases: BeforeCast puts the player into the Dodge
 * state, Casting sets the velocity, raises the Dodge counter and shows the effect, and AfterCast
 * undoes each of those.
 */
using UnityEngine;

/// <summary>
/// 闪避
/// </summary>
[DisallowMultipleComponent]
public class Dodge : Skill
{
    [SerializeField]
    private float speed;

    //喷射特效
    [SerializeField]
    private GameObject effect;

    [SerializeField]
    private AudioClip soundDodge;

    /// <summary>
    /// Does not call base.Start, so no audioSrc is created for this skill; its sound goes through
    /// PlayClipAtPoint instead.
    /// </summary>
    protected override void Start()
    {
        effect.transform.FindChild("anim").gameObject.SetActive(false);
    }

    protected override void BeforeCast()
    {
        GameManager.Instance.Player.ChangeState(PlayerController.State.Dodge);
        base.BeforeCast();
    }

    protected override void Casting()
    {
        // Runs first, so AfterCast is already scheduled duration later and always pairs with the
        // counter increment below.
        base.Casting();

        if (role != null)
        {
            // The counter is incremented here and decremented in AfterCast rather than set, so it
            // stays balanced for each cast.
            role.m_StateEffect.Dodge += 1;
            switch (role.m_Direction)
            {
                case ActiveObject.MoveDirection.Up:
                    role.m_Rigidbody.velocity = Vector2.up * speed;
                    break;
                case ActiveObject.MoveDirection.Down:
                    role.m_Rigidbody.velocity = Vector2.down * speed;
                    break;
                case ActiveObject.MoveDirection.Left:
                    role.m_Rigidbody.velocity = Vector2.left * speed;
                    break;
                case ActiveObject.MoveDirection.Right:
                    role.m_Rigidbody.velocity = Vector2.right * speed;
                    break;
                default:
                    break;
            }

            CastEffect();
            SoundDodge();
        }
    }

    protected override void AfterCast()
    {
        base.AfterCast();
        // role needs no null check here because Skill.Cast refuses a null role before any phase
        // runs.
        role.m_StateEffect.Dodge -= 1;
        // Zeroing the velocity ends the dash at once instead of letting the body keep gliding.
        role.m_Rigidbody.velocity = Vector2.zero;
        effect.transform.FindChild("anim").gameObject.SetActive(false);
        effect.transform.FindChild("smoke").GetComponent<ParticleSystem>().Stop();
    }

    void SoundDodge()
    {
        AudioSource.PlayClipAtPoint(soundDodge,this.transform.position);
    }

    //播放技能特效
    void CastEffect()
    {
        if (role!=null)
        {
            effect.transform.FindChild("anim").gameObject.SetActive(true);
            effect.transform.FindChild("smoke").gameObject.SetActive(true);
            switch (role.m_Direction)
            {
                case ActiveObject.MoveDirection.Up:
                    // These rotations assume the effect art points up; Left is +90 because a
                    // positive Z angle turns counterclockwise.
                    effect.transform.localEulerAngles = new Vector3(0, 0, 0);
                    break;
                case ActiveObject.MoveDirection.Down:
                    effect.transform.localEulerAngles = new Vector3(0, 0, 180);
                    break;
                case ActiveObject.MoveDirection.Left:
                    effect.transform.localEulerAngles = new Vector3(0, 0, 90);
                    break;
                case ActiveObject.MoveDirection.Right:
                    effect.transform.localEulerAngles = new Vector3(0, 0, 270);
                    break;
                default:
                    break;
            }

            effect.transform.FindChild("smoke").GetComponent<ParticleSystem>().Play();
            //播放特效
            effect.transform.FindChild("anim").GetComponent<Animator>().Play("cast");
        }
    }
}

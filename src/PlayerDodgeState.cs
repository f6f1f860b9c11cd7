/*
 * Dodge state. Init aims a dash along the player's four-way facing, plays the dodge effect and
 * sound, and raises the Dodge counter in StateEffect. Each Update moves the rigidbody toward the
 * target point at dodgeSpeed. It returns to Move on arrival or once 0.225 s have passed. Exit
 * lowers the counter, stops the effect and leaves the controller moving at dodgeSpeed along the
 * dash, and the move state carries on from that velocity.
 */
using UnityEngine;
using static Immersion.Components;

public class PlayerDodgeState : FiniteState
{
    private PlayerController self;
    private Transform effect;

    private Vector2 tarPos;
    private Vector2 dodgeDir;

    private float speed;
    private float duration = 0.225f;

    public override void Init()
    {
        isBackEnable = true;

        self = subject as PlayerController;

        // Raised here and lowered in Exit, so the counter stays positive while the dodge lasts.
        self.m_StateEffect.Dodge++;
        speed = self.dodgeSpeed;

        effect = self.transform.FindChild("dodgeEffect");
        Effect();
        if (self.audio)
        {
            self.audio.PlayDodge();
        }
        // Any other direction leaves dodgeDir at its previous value, which is zero on the first
        // dodge. A zero direction makes tarPos the current position, so the state ends on its
        // first Update.
        switch (self.m_Direction)
        {
            case PlayerController.MoveDirection.Up:
                dodgeDir = Vector2.up;
                break;
            case PlayerController.MoveDirection.Down:
                dodgeDir = Vector2.down;
                break;
            case PlayerController.MoveDirection.Left:
                dodgeDir = Vector2.left;
                break;
            case PlayerController.MoveDirection.Right:
                dodgeDir = Vector2.right;
                break;
            default:
                break;
        }

        // Example: with dodgeDistance 3, facing Right from (1, 2), the target is (4, 2).
        tarPos = self.m_Rigidbody.position + self.dodgeDistance * dodgeDir;

    }

    public override void Update()
    {
        DodgeMove();

        // MoveTowards lands exactly on tarPos, so this equality can hold once the body has reached
        // the target.
        if (self.m_Rigidbody.position == tarPos)
        {
            self.ChangeState(PlayerController.State.Move);
        }

        duration -= Time.deltaTime;
        // This is the time cap. With dodgeSpeed 10 the dash covers only 2.25 units in 0.225 s, so
        // a longer dodgeDistance is cut short here.
        if (duration < 0f)
        {
            self.ChangeState(PlayerController.State.Move);
        }
    }

    public override void Exit()
    {
        self.m_StateEffect.Dodge--;
        // Hands the dash momentum to the next state: the controller keeps full dodge speed along
        // dodgeDir.
        self.velocity = dodgeDir * self.dodgeSpeed;
        effect.transform.FindChild("anim").gameObject.SetActive(false);
        effect.transform.FindChild("smoke").GetComponent<ParticleSystem>().Stop();
    }



    private void DodgeMove()
    {

        // Each call moves at most speed * deltaTime, for example 10 * 0.016 = 0.16 units.
        self.m_Rigidbody.MovePosition(Vector2.MoveTowards(self.m_Rigidbody.position, tarPos, speed * Time.deltaTime));
    }

    private void Effect()
    {
        effect.transform.FindChild("anim").gameObject.SetActive(true);
        effect.transform.FindChild("smoke").gameObject.SetActive(true);
        // The effect is rotated about z to match the facing; any other direction keeps the last
        // rotation.
        switch (self.m_Direction)
        {
            case PlayerController.MoveDirection.Up:
                effect.transform.localEulerAngles = new Vector3(0, 0, 0);
                break;
            case PlayerController.MoveDirection.Down:
                effect.transform.localEulerAngles = new Vector3(0, 0, 180);
                break;
            case PlayerController.MoveDirection.Left:
                effect.transform.localEulerAngles = new Vector3(0, 0, 90);
                break;
            case PlayerController.MoveDirection.Right:
                effect.transform.localEulerAngles = new Vector3(0, 0, 270);
                break;
            default:
                break;
        }
        effect.transform.FindChild("smoke").GetComponent<ParticleSystem>().Play();
        effect.transform.FindChild("anim").GetComponent<Animator>().Play("cast");
    }

}

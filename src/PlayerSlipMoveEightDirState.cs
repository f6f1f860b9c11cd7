/*
 * Player movement state with gradual acceleration and deceleration. Update reads the input
 * direction, picks a four-way facing for the animator, switches to Idle once both input and
 * velocity are zero, and plays a skid smoke burst on sharp turns at speed. FixedUpdate steps the
 * controller's shared velocity toward the input target and moves the body by it. Because that
 * velocity decays gradually, the player keeps sliding after the input is released, and the idle
 * check waits until it reaches exactly zero.
 */
using UnityEngine;
using static Immersion.Inputs;

public class PlayerSlipMoveEightDirState : FiniteState
{
    private PlayerController self;

    private Vector2 inputDir;
    private Vector2 lastInputDir;
    private Vector2 lastPos;

    private InputUnit.EightDirection faceDir;
    private InputUnit.EightDirection lastFaceDir;


    private bool isAnimMoving;

    private int obstacleLayer;
    private bool isFromStaticToDynamic = true;

    public PlayerSlipMoveEightDirState()
    {
        isBackEnable = true;
    }

    //开始移动
    public override void Init()
    {
        self = subject as PlayerController;

        self.currentActiveState = Base.ActiveState.Move;
        self.CurrentMoveState = PlayerController.MoveState.Moving;
        self.anim.SetBool("isMoving", true);
        self.shadowAnim.SetTrigger("toMove");
        // Starts the facing from the controller's four-way direction, so the animator keeps the
        // current heading until new input arrives. Any other direction value leaves faceDir
        // unchanged.
        switch (self.m_Direction)
        {
            case PlayerController.MoveDirection.Up:
                faceDir = InputUnit.EightDirection.Up;
                break;
            case PlayerController.MoveDirection.Down:
                faceDir = InputUnit.EightDirection.Down;
                break;
            case PlayerController.MoveDirection.Left:
                faceDir = InputUnit.EightDirection.Left;
                break;
            case PlayerController.MoveDirection.Right:
                faceDir = InputUnit.EightDirection.Right;
                break;
            default:
                break;
        }
        obstacleLayer = LayerMask.NameToLayer(ConstValues.LayerName.Obstacle);
        // Read here, as the first FixedUpdate runs before this state's first Update.
        UpdateInput();
    }

    public override void Update()
    {
        UpdateInput();
        UpdateAnim();
        DetectIdle();
        DetectRunSmoke();
    }

    public override void FixedUpdate()
    {
        MovePlayer(Time.fixedDeltaTime);
    }

    public override void Exit()
    {
        // Marks MoveEnd rather than Idle; PlayerShadowEffectController treats MoveEnd the same as
        // Idle.
        self.currentActiveState = Base.ActiveState.MoveEnd;
        self.CurrentMoveState = PlayerController.MoveState.Movend;

        self.anim.SetBool("isMoving", false);
    }

    private void DetectRunSmoke()
    {
        // Fires only on a frame where faceDir changed to a value whose enum number differs from
        // the previous one by exactly 4, and never when the new facing is None.
        if (faceDir!=lastFaceDir&& faceDir != InputUnit.EightDirection.None && Mathf.Abs((int)lastFaceDir - (int)faceDir) == 4)
        {

            // The speed measured here was built up before the turn, since MovePlayer has not yet
            // applied the new input. With maxSpeed 5 the player must be moving faster than 3.5.
            if (self.velocity.magnitude > self.maxSpeed*0.7f)
            {
                switch (faceDir)
                {
                    case InputUnit.EightDirection.Up:
                        self.runSmoke.transform.localEulerAngles = new Vector3(90, 90, -90);
                        self.runSmoke.Play();
                        break;
                    case InputUnit.EightDirection.Down:
                        self.runSmoke.transform.localEulerAngles = new Vector3(-90, 90, -90);
                        self.runSmoke.Play();
                        break;
                    case InputUnit.EightDirection.Left:
                        self.runSmoke.transform.localEulerAngles = new Vector3(0, 90, -90);
                        self.runSmoke.Play();
                        break;
                    case InputUnit.EightDirection.Right:
                        self.runSmoke.transform.localEulerAngles = new Vector3(180, 90, -90);
                        self.runSmoke.Play();
                        break;
                    default:
                        break;
                }
            }
        }
        // Updated every frame, including frames with no change, so a turn is compared only with
        // the previous frame's facing.
        lastFaceDir = faceDir; 
    }



    private void MovePlayer(float deltaTime)
    {
        // Snaps straight to minSpeed in the input direction instead of accelerating from rest. It
        // is skipped while Ice is positive, so on ice the motion starts from the existing
        // velocity. The flag is cleared after the first call on this instance, so later steps only
        // accelerate.
        if (isFromStaticToDynamic && self.m_StateEffect.Ice <= 0)
        {
            self.velocity = inputDir * self.minSpeed;
        }
        isFromStaticToDynamic = false;

        // Velocity moves toward the target by at most (friction + externFriction) * deltaTime per
        // step. With maxSpeed 5, minSpeed 2, friction 20 and a 0.02 s step, it rises 0.4 per step:
        // from 2 to 5 in 8 steps. On release it falls from 5 to 0 in 13 steps.
        self.velocity = Vector2.MoveTowards(self.velocity, inputDir * (self.maxSpeed + self.externAdditionSpeed), (self.friction + self.externFriction) * deltaTime);
        // The controller's direction follows the velocity, so it keeps pointing along the slide
        // after input is released.
        self.direction = self.velocity;
        // The body's velocity (a ladder's push) is added to the player's own.
        Vector2 deltaVelocity = (self.velocity + self.m_Rigidbody.velocity) * deltaTime;

        if (self.isOnFloatIsle)
        {
            // On a floating island the transform is moved directly instead of through the
            // rigidbody's MovePosition.
            self.transform.Translate(deltaVelocity);
        }
        else
        {
            self.m_Rigidbody.MovePosition(self.m_Rigidbody.position + deltaVelocity);
        }
    }

    private void DetectIdle()
    {
        // MoveTowards lands exactly on a zero target, so the deceleration in MovePlayer does reach
        // zero and this check can succeed.
        if (self.velocity == Vector2.zero && inputDir == Vector2.zero)
        {
            self.ChangeState(PlayerController.State.Idle);
        }
    }

    private void UpdateInput()
    {
        // Without an input unit, inputDir keeps its last value, so the player keeps heading toward
        // the old target.
        if (!self.inputUnit) return;
        inputDir = self.inputUnit.GetInputDir();
    }



    private void UpdateAnim()
    {
        // Facing is recalculated only when the input changes. A zero or partial input matches no
        // branch and keeps the previous faceDir.
        if (inputDir != lastInputDir)
        {
            if (inputDir == Vector2.up)
            {
                faceDir = InputUnit.EightDirection.Up;
            }
            else if (inputDir == Vector2.right)
            {
                faceDir = InputUnit.EightDirection.Right;
            }
            else if (inputDir == Vector2.down)
            {
                faceDir = InputUnit.EightDirection.Down;
            }
            else if (inputDir == Vector2.left)
            {
                faceDir = InputUnit.EightDirection.Left;
            }
            else if (inputDir == Vector2.one.normalized)
            {
                // A diagonal keeps the vertical facing only if the previous input was exactly that
                // vertical. Holding up then adding right stays Up. Holding right then adding up,
                // or moving straight from down-right, faces Right.
                if (lastInputDir == Vector2.up)
                {
                    faceDir = InputUnit.EightDirection.Up;
                }
                else
                {
                    faceDir = InputUnit.EightDirection.Right;
                }

            }
            else if (inputDir == new Vector2(1, -1).normalized)
            {
                if (lastInputDir == Vector2.down)
                {
                    faceDir = InputUnit.EightDirection.Down;
                }
                else
                {
                    faceDir = InputUnit.EightDirection.Right;
                }

            }
            else if (inputDir == new Vector2(-1, -1).normalized)
            {
                if (lastInputDir == Vector2.down)
                {
                    faceDir = InputUnit.EightDirection.Down;
                }
                else
                {
                    faceDir = InputUnit.EightDirection.Left;
                }

            }
            else if (inputDir == new Vector2(-1, 1).normalized)
            {
                if (lastInputDir == Vector2.up)
                {
                    faceDir = InputUnit.EightDirection.Up;
                }
                else
                {
                    faceDir = InputUnit.EightDirection.Left;
                }
            }
        }

        lastInputDir = inputDir;
        // Only the four cardinal facings update m_Direction; the diagonal and None cases leave the
        // controller's direction unchanged.
        switch (faceDir)
        {
            case InputUnit.EightDirection.Up:
                self.m_Direction = PlayerController.MoveDirection.Up;
                break;
            case InputUnit.EightDirection.UpRight:
                break;
            case InputUnit.EightDirection.Right:
                self.m_Direction = PlayerController.MoveDirection.Right;
                break;
            case InputUnit.EightDirection.DownRight:
                break;
            case InputUnit.EightDirection.Down:
                self.m_Direction = PlayerController.MoveDirection.Down;
                break;
            case InputUnit.EightDirection.DownLeft:
                break;
            case InputUnit.EightDirection.Left:
                self.m_Direction = PlayerController.MoveDirection.Left;
                break;
            case InputUnit.EightDirection.UpLeft:
                break;
            case InputUnit.EightDirection.None:
                break;
            default:
                break;
        }
        // The animator receives the raw enum value of faceDir every frame, even when it has not
        // changed.
        self.anim.SetInteger("faceDir", (int)faceDir);
    }

}

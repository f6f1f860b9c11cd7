/*
 * Runs a test melee attack on the R key. TestAttack marks the player as attacking, starts the
 * attack animation after attackTime and places the effect at the hit point for the facing
 * direction. Each frame it then pushes the parent along that direction by the curve value until
 * time passes attackCircleTime, and then steps back toward the start point. Damage is applied in
 * AnimationAttackEvent, which WeaponAniamtionBind calls.
 */
using UnityEngine;
using System.Collections;

public class UseWeapon : MonoBehaviour
{
    private Quaternion originRotation;
    private Vector3 originPosition;
    private float timeDelta;
    private SpriteRenderer sr;
    private bool isAttackSkill;
    private Animator anim;

    [Header("攻击半径")]
    [Space(-10)]
    public float AttackRadious;
    [Header("攻击力")]
    public float AttackPoint;

    [Header("以下参数暂时作废")]
    [Space(20)]
    public float toStep01Time = 0.15f;
    public float step01distance = 0.7f;
    public float toStep02Time = 0.1f;
    public float step02distance = -1.7f;

    [Space(10)]
    public AnimationCurve playerFight_01Curve;
    public float attackCircleTime;//整个攻击过程耗费的时间
    [Header("小于AttackCircleTime,用于在此时间点激发攻击事件")]
    public float attackTime;

    /// <summary>
    /// False for the whole TestAttack run; both the R key and Use check it, so attacks never
    /// overlap.
    /// </summary>
    private bool canAttack = true;

    private PlayerController playerInstace;
    /// <summary>
    /// Reset to 0 on an R press and advanced in Update only while canAttack is false; TestAttack
    /// reads it as the curve time.
    /// </summary>
    private float time = 0;

    public float step01_stopTime;
    public float step02_stopTime;
    public float toStep03; 

	// Use this for initialization
	void Start ()
	{
        // FindChild searches only direct children by name; the four slots follow MoveDirection
        // order: Up, Down, Left, Right.
        hitPoints[0] = transform.FindChild("HitPoint_Up");
        hitPoints[1] = transform.FindChild("HitPoint_Down");
        hitPoints[2] = transform.FindChild("HitPoint_Left");
        hitPoints[3] = transform.FindChild("HitPoint_Right");
        playerInstace = GetComponentInParent<PlayerController>();
        anim = GetComponentInChildren<Animator>();
	}

    Transform[] hitPoints = new Transform[4];
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.R) && canAttack)
        {
            time = 0;
            StartCoroutine(TestAttack(playerFight_01Curve, attackCircleTime));
        }

        if (!canAttack)
        {
            time += Time.deltaTime;
        }
    }
    
    private IEnumerator TestAttack(AnimationCurve ac, float attackCircleTime)
    {
        canAttack = false;
        // With Clamp, time past the last key returns the last key's value; both callers pass
        // playerFight_01Curve, so this applies to ac.
        playerFight_01Curve.postWrapMode = WrapMode.Clamp;
        playerInstace.currentActiveState = Base.ActiveState.Attack;
        playerInstace.currentSpecialState = PlayerController.SpecialState.NormalAttack;

        // This local hides the field of the same name and holds the parent's start point for the
        // return leg.
        Vector3 originPosition = transform.parent.position;
        StartCoroutine(UseAttackInstace(attackTime));

        //特效相关
        anim.transform.position = hitPoints[(int)playerInstace.m_Direction-1].position;
        // m_Direction starts at Up = 1, so subtracting 1 maps Up to 0 and Right to 3.
        anim.transform.rotation = hitPoints[(int)playerInstace.m_Direction-1].rotation;

        // The loop ends once time exceeds attackCircleTime + 0.01; each frame's offset is the
        // curve value itself, with no Time.deltaTime factor.
        while (time <= attackCircleTime + 0.01f)
        {
            switch (playerInstace.m_Direction)
            {
                case PlayerController.MoveDirection.Up:
                    transform.parent.position = new Vector3(transform.parent.position.x, transform.parent.position.y + ac.Evaluate(time), transform.parent.position.z);
                    break;
                case PlayerController.MoveDirection.Down:
                    transform.parent.position = new Vector3(transform.parent.position.x, transform.parent.position.y - ac.Evaluate(time), transform.parent.position.z);
                    break;
                case PlayerController.MoveDirection.Left:
                    transform.parent.position = new Vector3(transform.parent.position.x - ac.Evaluate(time), transform.parent.position.y, transform.parent.position.z);
                    break;
                case PlayerController.MoveDirection.Right:
                    transform.parent.position = new Vector3(transform.parent.position.x + ac.Evaluate(time), transform.parent.position.y, transform.parent.position.z);
                    break;
            }

            yield return new WaitForEndOfFrame();
        }

        // This is the curve value at the final time, which Clamp makes the last key's value. Each
        // return step moves by it in the facing direction, so the parent heads back only when it
        // is negative; for example -0.3 facing Right moves x by -0.3.
        float BackSpeed = ac.Evaluate(time);
        while (Vector2.Distance(transform.parent.position, originPosition) > Mathf.Abs(BackSpeed))
        {
            switch (playerInstace.m_Direction)
            {
                case PlayerController.MoveDirection.Up:
                    transform.parent.position = new Vector3(transform.parent.position.x, transform.parent.position.y + BackSpeed, transform.parent.position.z);
                    break;
                case PlayerController.MoveDirection.Down:
                    transform.parent.position = new Vector3(transform.parent.position.x, transform.parent.position.y - BackSpeed, transform.parent.position.z);
                    break;
                case PlayerController.MoveDirection.Left:
                    transform.parent.position = new Vector3(transform.parent.position.x - BackSpeed, transform.parent.position.y, transform.parent.position.z);
                    break;
                case PlayerController.MoveDirection.Right:
                    transform.parent.position = new Vector3(transform.parent.position.x + BackSpeed, transform.parent.position.y, transform.parent.position.z);
                    break;
            }
            // Snaps to the start once within |BackSpeed| + 0.5, which ends the loop at the next
            // check; with BackSpeed -0.3, a remaining distance of 0.7 is within 0.8 and snaps.
            if (Vector2.Distance(transform.parent.position, originPosition) <= (Mathf.Abs(BackSpeed) + 0.5f))
            {
                transform.parent.position = originPosition;
            }
            yield return new WaitForEndOfFrame();
        }

        playerInstace.currentSpecialState = PlayerController.SpecialState.SpecialIdle;
        // Cleared last, so a new R press can start only after the return leg finishes.
        canAttack = true;
    }

    public IEnumerator UseAttackInstace(float delayTime)
    {
        // WaitForSeconds uses scaled time, so the delay follows Time.timeScale.
        yield return new WaitForSeconds(delayTime);
        anim.Play("TestFigth_01");
    }

    public void AnimationAttackEvent()
    {
        // The circle is centred on the effect animator, which TestAttack moved to the current hit
        // point.
        Collider2D[] colliders = Physics2D.OverlapCircleAll(anim.transform.position, AttackRadious);
        for (int i = 0 ; i < colliders.Length ; i++)
        {
            // Only colliders tagged Boss take damage, once per collider per call, with the
            // parent's Base passed as the source.
            if (colliders[i].transform.tag == "Boss")
            {
                colliders[i].GetComponent<Base>().TakeDamage(transform.parent.GetComponent<Base>(), AttackPoint);
            }
        }
    }

    #region 被作废
    /// <summary>
    /// Starts the same attack as the R key, behind the same canAttack guard.
    /// </summary>
    public void Use()
    {
        if(canAttack)
            StartCoroutine(TestAttack(playerFight_01Curve, attackCircleTime));
    }

    private void OnTriggerEnter2D(Collider2D other)
    {

    }

    private IEnumerator _UseWeapon(float time)
    {
        // The per-frame angle is worked out once from the first frame's deltaTime; for example
        // time 0.5 and deltaTime 0.02 give 14.4 degrees per frame.
        float angle = 360 / time * Time.deltaTime;
        while (timeDelta < time)
        {
            timeDelta += Time.deltaTime;
            transform.RotateAround(transform.parent.position, Vector3.forward, angle);
            yield return null;
        }
        // The saved local rotation and position are restored after the spin.
        transform.localRotation = originRotation;
        transform.localPosition = originPosition;
        timeDelta = 0;
        sr.enabled = false;
        isAttackSkill = false;
    }
    #endregion
}

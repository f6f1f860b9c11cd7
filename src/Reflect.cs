/*
 * Raises a directional mirror shield for the cast, plays a hit sound when bullets strike it, and
 * switches a laser reflector on or off by the player's height relative to the boss. BeforeCast
 * picks the shield from role's facing and caches that shield's LaserReflect child, the boss
 * collider and the player. Update reads those cached values each frame. AfterCast hides the shield
 * once its current animation state's length has passed.
 */
using UnityEngine;
using Immersion;

[DisallowMultipleComponent]
public class Reflect : Skill
{

    [SerializeField]
    private Animator shieldUp;
    [SerializeField]
    private Animator shieldRight;
    [SerializeField]
    private Animator shieldDown;
    [SerializeField]
    private Animator shieldLeft;

    private Animator shield;
    private GameObject laserReflect;

    //由于激光触发范围较大，需要进一步比较判断激光是否真的碰到自己玩家
    private Collider2D bossBox;
    private Transform player;
    [SerializeField]
    private float laserDetectWidth = 1f;

    [SerializeField]
    private AudioClip soundCast;
    private AudioSource audioHitSrc;
    [SerializeField]
    private AudioClip soundHit;

    protected override void Start()
    {
        // base.Start adds an AudioSource first, so the GetComponent lookup below can return that
        // same source, and the cast and hit sounds then share it.
        base.Start();

        // Handlers are bound before each shield is hidden, because GetComponentsInChildren without
        // includeInactive skips inactive children.
        AnimBinding(shieldUp, shieldUp.GetComponentsInChildren<AntiBullet>());

        shieldUp.gameObject.SetActive(false);

        AnimBinding(shieldRight, shieldRight.GetComponentsInChildren<AntiBullet>());
        AnimBinding(shieldDown, shieldDown.GetComponentsInChildren<AntiBullet>());
        shieldRight.gameObject.SetActive(false);

        AnimBinding(shieldLeft, shieldLeft.GetComponentsInChildren<AntiBullet>());
        shieldDown.gameObject.SetActive(false);

        shieldLeft.gameObject.SetActive(false);

        //获取或添加音效组件
        audioHitSrc = GetComponent<AudioSource>();
        if (audioHitSrc==null)
        {
            audioHitSrc = gameObject.AddComponent<AudioSource>();
        }
    }

    void AnimBinding(Animator shieldAnim, AntiBullet[] antiBullets)
    {
        for (int i = 0; i < antiBullets.Length; i++)
        {
            // Each closure captures its own shieldAnim, so a bullet hitting one shield's children
            // acts only on that shield's animator.
            antiBullets[i].hitEvt += delegate
            {
                shieldAnim.Play(string.Empty);

                // The clip is set back to soundHit here because BeforeCast may have left soundCast
                // on this same source.
                if (audioHitSrc.clip != soundHit)
                {
                    audioHitSrc.clip = soundHit;
                    audioHitSrc.loop = false;
                }
                audioHitSrc.Play();

            };
        }
    }

    protected override void BeforeCast()
    {
        base.BeforeCast();

        switch (role.m_Direction)
        {
            case ActiveObject.MoveDirection.Up:
                shield = shieldUp;
                break;
            case ActiveObject.MoveDirection.Right:
                shield = shieldRight;
                break;
            case ActiveObject.MoveDirection.Down:
                shield = shieldDown;
                break;
            case ActiveObject.MoveDirection.Left:
                shield = shieldLeft;
                break;
            default:
                shield = shieldDown;
                break;
        }

        {
            shield.gameObject.SetActive(true);
            shield.Play("idle");

            if (shield.transform.FindChild("LaserReflect"))
            {
                laserReflect = shield.transform.FindChild("LaserReflect").gameObject;
            }
            if (GameObject.FindWithTag("Boss"))
            {
                bossBox = GameObject.FindWithTag("Boss").GetComponent<Collider2D>();
            }
            player = GameManager.Instance.Player.transform;
        }

        audioSrc.clip = soundCast;
        audioSrc.loop = false;
        audioSrc.Play();
    }

    protected override void AfterCast()
    {
        // Hiding the shield and releasing the cast lock both wait for the length of layer 0's
        // current state, so a cast lasts preTime plus duration plus that length.
        Components.WaitToDo(this, () =>
        {
            shield.gameObject.SetActive(false);
            base.AfterCast();

        }, shield.GetCurrentAnimatorStateInfo(0).length);
    }

    void Update()
    {
        //保证镜盾的时候才能检测激光
        if (laserReflect)
        {
            if (bossBox)
            {
                // Example with laserDetectWidth 1: a player at y 2.4 against a boss centre at 3.0
                // differs by 0.6, so the reflector turns on; at y 4.1 the gap is 1.1, so it turns
                // off.
                if (Mathf.Abs(player.position.y - bossBox.bounds.center.y) < laserDetectWidth)
                {
                    laserReflect.SetActive(true);
                }
                else
                {
                    laserReflect.SetActive(false);
                }
            }
            else
            {
                laserReflect.SetActive(false);
            }

        }


    }

}

/*
 * Drives a slime boss that flies up, lands near the player and can be stunned. Animation events
 * forwarded by MonsterSlimAnimationController call InitFly, FindFallDownPoint, FallDown and
 * FallDownEnd, turning the collider off in the air and solid on landing. While the animator is in
 * FallDown, touching the player deals AttackPoint, unless a trap has queued an entry in
 * damageList. Damage holds a trap animation for StunDuration before ReCover clears the queue and
 * the stun, and low health leads to DeathCameraMove.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Immersion;

public class MonsterSlim : Monster,IEffect
{
    #region field
    public MonsterSkillModel.Boss_SlimSkillModel.FlyFallSkillSetting currentSlimSkillModel;

    /// <summary>
    /// 是否已经启动飞行准备技能
    /// </summary>

    bool IsFly;
    private float originSlimMoveSpeed;
    #endregion
    [HideInInspector]
    public bool isStun=false;

    /// <summary>
    /// Non-empty after BeTraped, which blocks contact damage until ReCover clears it.
    /// </summary>
    private Queue<Transform> damageList = new Queue<Transform>();

    float canBeHurtTimeDelta = 0f;

    private BoxCollider2D m_BC2D;
    private Transform detectivePoint;

    private bool isFinishFly=true;
    public AudioClip flyClip;
    public AudioClip fallClip;
    public AudioClip attackClip;
    public AudioClip TumbleClip;
    public AudioClip takeDamageClip;
    public AudioClip DeathClip;
    public AudioClip BeginDeathClip;

    #region 扩展声音
    /// <summary>
    /// 声音1
    /// </summary>
    public AudioClip _1audio;
    /// <summary>
    /// 声音2
    /// </summary>
    public AudioClip _2audio;
    /// <summary>
    /// 声音3
    /// </summary>
    public AudioClip _3audio;
    /// <summary>
    /// 声音4
    /// </summary>
    public AudioClip _4audio;
    /// <summary>
    /// 声音5
    /// </summary>
    public AudioClip _5audio;
    
    #endregion
    protected override void Awake()
    {
        base.Awake();
        mac = GetComponentInChildren<MonsterSlimAnimationController>();
        m_FightState = new MonsterSlimFightState();
        originSlimMoveSpeed = MoveSpeed;
        m_BC2D = transform.GetComponent<BoxCollider2D>();
        m_BC2D.enabled = true;
        detectivePoint = transform.FindChild("DetectivePoint");
    }

    protected override void Update()
    {
        base.Update();
        UpdateZAxis();
        // Pushes the stun and flight-finished flags to the animator every frame.
        mac.MonsterAnimation("IsStun", isStun);
        mac.MonsterAnimation("IsFinishFly", isFinishFly);      
        
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.transform.CompareTag("Player"))
        {
            if (damageList.Count==0)
            {
                // Contact damage needs layer 0 to be in the FallDown state, so touching the boss
                // at other times does no harm.
                if (mac.anim.GetCurrentAnimatorStateInfo(0).IsName("FallDown"))
                {
                    PlayerController player = other.transform.GetComponent<PlayerController>();
                    if (player)
                    {
                        player.TakeDamage(transform.GetComponent<Base>(), currentSlimSkillModel.AttackPoint);
                    }
                }                
            }
        }
    }


    /// <summary>
    /// 侦查范围，处理技能碰撞Bug
    /// </summary>
    void Detective()
    {
        // Centers the search box on detectivePoint and extends it twice the collider size each
        // way: a 1 x 1 collider at (0,0) checks from (-2,-2) to (2,2). The first open NeedleLurker
        // whose name contains BossAbout traps the boss.
        Collider2D[] detectives = Physics2D.OverlapAreaAll(new Vector2(detectivePoint.position.x - m_BC2D.size.x * 2, detectivePoint.position.y - m_BC2D.size.y * 2), new Vector2(detectivePoint.position.x + m_BC2D.size.x * 2, detectivePoint.position.y + m_BC2D.size.y * 2));
        for (int i = 0; i < detectives.Length; i++)
        {
            Collider2D col = detectives[i];
            if (col.transform.name.Contains("BossAbout") && isStun == false&&col.transform.GetComponent<NeedleLurker>().isOpen)
            {
                BeTraped();
                break;
            }           
        }      
    }
    public void PlayerAudio(string audioName)
    {
        // Matches clips by name in this fixed order, and only the first match plays. The seven
        // main clips are compared without a null check, so each must be assigned; the five extra
        // clips are skipped when empty.
        if (audioName == flyClip.name)
        {
            AudioSource.PlayClipAtPoint(flyClip, transform.position);
        }
        else if (audioName == fallClip.name)
        {
            AudioSource.PlayClipAtPoint(fallClip, transform.position);
        }
        else if (audioName == attackClip.name)
        {
            AudioSource.PlayClipAtPoint(attackClip, transform.position);
        }
        else if (audioName == TumbleClip.name)
        {
            AudioSource.PlayClipAtPoint(TumbleClip, transform.position);
        }
        else if (audioName == takeDamageClip.name)
        {
            AudioSource.PlayClipAtPoint(takeDamageClip, transform.position);
        } 
        else if (audioName == DeathClip.name )
        {
            AudioSource.PlayClipAtPoint(DeathClip, transform.position);
        }
        else if (audioName == BeginDeathClip.name )
        {
            AudioSource.PlayClipAtPoint(BeginDeathClip, transform.position);
        }
        #region 扩展声音播放
        else if (_1audio != null&&audioName == _1audio.name )
        {
            AudioSource.PlayClipAtPoint(_1audio, transform.position);
        }
        else if (_2audio != null&&audioName == _2audio.name )
        {
            AudioSource.PlayClipAtPoint(_2audio, transform.position);
        }
        else if (_3audio != null&&audioName == _3audio.name )
        {
            AudioSource.PlayClipAtPoint(_3audio, transform.position);
        }
        else if (_4audio != null&&audioName == _4audio.name )
        {
            AudioSource.PlayClipAtPoint(_4audio, transform.position);
        }
        else if (_5audio != null&&audioName == _5audio.name )
        {
            AudioSource.PlayClipAtPoint(_5audio, transform.position);
        }
        
        #endregion
    }
    public void FallDown()
    {
        MoveSpeed = 0;
        m_BC2D.enabled = true;
        // Landing makes the collider solid, so OnCollisionEnter2D can hit the player.
        m_BC2D.isTrigger = false;
    }


    public void FallDownEnd()
    {
        // Following resumes toward the player's collider center as it is at landing.
        m_FollowState.isUpdateTargetPoint = true;
        m_FindPath.TargetPoint = GameManager.Instance.Player.m_Collider.bounds.center;
        isFinishFly = true;
    }
    public void ReCover()
    {
        MoveSpeed = originSlimMoveSpeed;
        mac.MonsterAnimation(ConstValues.MonsterAnimationName.AnimationParameterName.BoolBeTrap, false);
        mac.MonsterAttackAnimation(0);
        // Clearing the queue re-enables contact damage.
        this.damageList.Clear();
        isStun = false;
        m_FollowState.isUpdateTargetPoint = true;
        m_FindPath.TargetPoint = GameManager.Instance.Player.m_Collider.bounds.center;
    }

    public void BeTraped()
    {
        mac.MonsterAttackAnimation(-2);
        mac.MonsterAnimation(ConstValues.MonsterAnimationName.AnimationParameterName.BoolBeTrap, true);
        MoveSpeed = 0;
        isStun = true;
        // The queued entry marks the boss as trapped for OnCollisionEnter2D.
        damageList.Enqueue(this.transform);
    }

    public override void TakeDamage(Base origin, float injureValue)
    {
        if (Hp>0)
        {
            base.TakeDamage(origin, injureValue);        
            // After the hit, 0.5 or less counts as dead. A result of 0.4 drops to -9.6, so later
            // hits fail the Hp > 0 check, and the death camera starts. Otherwise ReCover runs
            // after StunDuration.
            if (Hp<=0.5f)
            {
                this.Hp -= 10f;
                this.DeathCameraMove();
            }
            else
            {
                mac.MonsterAnimation(ConstValues.MonsterAnimationName.AnimationParameterName.BoolBeTrap, true);
                this.WaitToDo(this.ReCover, currentSlimSkillModel.StunDuration);
            }

        }
    }

    public override void PlayDeathAniamtion(string deathAniamtionName)
    {
        base.PlayDeathAniamtion(deathAniamtionName);
    }

    public override void Death()
    {
        base.Death();
    }


    /// <summary>
    /// 启动飞行
    /// </summary>
    public void InitFly()
    {
        // 防止Boss 在fly状态陷入到地里面
        m_BC2D.enabled = false;
        // Disabling the collider and making it a trigger keeps the flying boss from colliding.
        // Setting isFinishFly to false also makes Affect ignore needle traps.
        m_BC2D.isTrigger = true;
        m_FollowState.isUpdateTargetPoint=false;
        isFinishFly = false;
    }
    public void FindFallDownPoint()
    {
        // Fixes the landing spot at the player's position at this moment. InitFly stopped target
        // updates, so the spot stays put until FallDownEnd.
        m_FindPath.TargetPoint = GameManager.Instance.Player.m_Collider.bounds.center;
        m_BC2D.enabled = false;
        if(MoveSpeed==0)
        {
            MoveSpeed = currentSlimSkillModel.FlySpeed;
        }
       
    }

    /// <summary>
    /// 受地刺影响，落地时受伤并眩晕
    /// </summary>
    public void Affect(EffectType type, EffectData data)
    {
        if (type == EffectType.NeedleLurker)
        {
            NeedleLurkerEffectData effectData = data as NeedleLurkerEffectData;
            // Needles only hurt a grounded boss. The damage has no origin, and data must be a
            // NeedleLurkerEffectData.
            if (isFinishFly)
            {
                TakeDamage(null, effectData.hitPoint);
                isStun = true;
            }
        }
    }
}

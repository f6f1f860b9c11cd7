/*
 * A boss enemy that hops between fixed path points and attacks from them, driven by a state
 * machine of move, fight, tumble and static states. Init records the path points and starts the
 * move state; that state picks a point through FlowerMove and Move, then hands over to the fight
 * state, whose animation events call UseAttack and AttackEnd. AttackEnd schedules ToMove, which
 * restarts movement and, below an Hp threshold, may start a run of quick moves with second-stage
 * bullets. Hp drops only while tumbling, which a bomb effect starts through Affect, and fired
 * bullets are kept so OnDestroy can remove them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonsterFlower : Monster , Immersion.IEffect
{
    #region 成员变量

    public MonsterFlowerMoveState m_MonsterFlowerMoveState;

    public MonsterFlowerFightState m_MonsterFlowerFightState;

    public MonsterFlowerTumbleState m_MonsterFlowerTumbleState;

    /// <summary>
    /// Tuning read by the states and the cannons; ToMove changes its two stay times at runtime and
    /// restores them from the saved originals below.
    /// </summary>
    public MonsterSkillModel.Boss_FlowerSkillModel.FlowerShootSkillSetting currentFlowerShootSkillSetting;

    public bool CanAttack;

    protected float originPathPointStayTime_01Stage;//原来的第一阶段 路径节点停留时间

    protected float originPathPointStayTime_02Stage;//原来的第二阶段 路径节点停留时间

    /// <summary>
    /// 0 means normal attacks; from 1 up to ContinueMoveCount it counts the quick moves of a run,
    /// during which UseAttack fires SecondStageBullet instead.
    /// </summary>
    private int SpecialMoveCount = 0;//记录当前移动次数

    /// <summary>
    /// Set by UseAttack and cleared at the end of ToMove; while true, Affect ignores bombs.
    /// </summary>
    protected bool isAttack;//是否攻击中

    protected List<Vector3> pathPoint = new List<Vector3>();

    /// <summary>
    /// Index into BulletKinds of the Model_01 bullet already fired in this attack; the cannons read
    /// and set it, and the fight state's Exit resets it to -1.
    /// </summary>
    public int hasShootSpecialBullet = -1;//当前发射的特殊子弹 -1是没有
    #region 音频

    public AudioClip moveClip;

    public AudioClip attackClip;

    public AudioClip TumbleClip;

    public AudioClip takeDamageClip;

    public AudioClip DeathClip;

    public AudioClip BeginDeathClip;
    public AudioClip _1audio;
    public AudioClip _2audio;
    public AudioClip _3audio;
    public AudioClip _4audio;
    public AudioClip _5audio;
    public AudioSource m_AudioSource;
    #endregion

    #endregion

    #region 初始化

    protected override void Init()
    {
        mac = GetComponentInChildren<MonsterFlowerAnimationController>();

        // Positions are read once as world positions, so the points stay fixed in the world
        // although their transforms sit under the flower and move with it.
        Transform pathPointRoot = transform.FindChild("PathPoint");

        for (int i = 0; i < pathPointRoot.childCount; i++)
        {
            pathPoint.Add(pathPointRoot.GetChild(i).position);
        }

        m_MonsterFlowerMoveState = new MonsterFlowerMoveState();
        m_MonsterFlowerFightState = new MonsterFlowerFightState();
        m_MonsterFlowerTumbleState = new MonsterFlowerTumbleState();
        m_StaticState = new MonsterFlowerStaticState();

        m_StateMachine = new MonsterStateMachine(this);
        m_StateMachine.ChangeState(m_MonsterFlowerMoveState);
        // Saved so ToMove can restore the stay times after a quick-move run has set them to 0.
        originPathPointStayTime_01Stage = currentFlowerShootSkillSetting.PathPointStayTime_01Stage;
        originPathPointStayTime_02Stage = currentFlowerShootSkillSetting.PathPointStayTime_02Stage;
    }

    #endregion

    #region 更新

    protected override void Update()
    {
        base.Update();
        UpdateZAxis();
        mac.PlayAnimation(ConstValues.MonsterAnimationName.AnimationParameterName.IntActiveState, (int)currentActiveState);
    }

    #endregion

    #region 播放声音

    /// <summary>
    /// Plays the first clip, in field order, whose name equals audioName, at the flower's position;
    /// null clips are skipped and an unmatched name plays nothing.
    /// </summary>
    public void PlayerAudio(string audioName)
    {
        if (moveClip != null && audioName == moveClip.name)
        {
            AudioSource.PlayClipAtPoint(moveClip, transform.position, 1.0f);
        }
        else if (attackClip != null && audioName == attackClip.name)
        {          
            AudioSource.PlayClipAtPoint(attackClip, transform.position, 1.0f); 
        }
        else if (TumbleClip != null && audioName == TumbleClip.name)
        {
            AudioSource.PlayClipAtPoint(TumbleClip, transform.position, 1.0f);
        }
        else if (takeDamageClip != null && audioName == takeDamageClip.name)
        {
            AudioSource.PlayClipAtPoint(takeDamageClip, transform.position, 1.0f);
        }
        else if (DeathClip != null && audioName == DeathClip.name)
        {
            AudioSource.PlayClipAtPoint(DeathClip, transform.position, 1.0f);
        }
        else if (BeginDeathClip != null && audioName == BeginDeathClip.name)
        {
            AudioSource.PlayClipAtPoint(BeginDeathClip, transform.position);
        }
        else if (_1audio != null && audioName == _1audio.name)
        {
            AudioSource.PlayClipAtPoint(_1audio, transform.position);
        }
        else if (_2audio != null && audioName == _2audio.name)
        {
            AudioSource.PlayClipAtPoint(_2audio, transform.position);
        }
        else if (_3audio != null && audioName == _3audio.name)
        {
            AudioSource.PlayClipAtPoint(_3audio, transform.position);
        }
        else if (_4audio != null && audioName == _4audio.name)
        {
            AudioSource.PlayClipAtPoint(_4audio, transform.position);
        }
        else if (_5audio != null && audioName == _5audio.name)
        {
            AudioSource.PlayClipAtPoint(_5audio, transform.position);
        }
    }

    #endregion

    #region 移动

    /// <summary>
    /// 获得最近节点
    /// </summary>
    /// <returns></returns>
    public Vector3 FlowerMove()
    {
        float temp_distance = Vector2.Distance(transform.position, player.transform.position);

        //新加排序算法
        pathPoint.Sort(new MyDistanceComparer(player.transform));
        // The list is sorted by 2D distance to the player, nearest first, and the loop starts at
        // index 1, so the point nearest the player is never chosen; a point at the flower's exact
        // x and y is skipped. Example: with points at distances 1, 4 and 6 and the flower standing
        // on the 4 one, the 6 one is returned.
        for (int i = 1; i < pathPoint.Count; i++)
        {
            if (pathPoint[i].x == transform.position.x)
            {
                if (pathPoint[i].y == transform.position.y)
                {
                    continue;
                }
            }

            return pathPoint[i];
        }

        // Returned when no point qualifies, as with fewer than two points.
        return Vector3.one * 1000000;
    }

    public void Move(Vector3 target)
    {
        if (Hp < 1 && currentActiveState != ActiveState.CanNotMove)
        {
            return;
        }

        currentActiveState = ActiveState.Move;

        // The normalized direction keeps the speed at MoveSpeed units per second whatever the
        // distance; the move state snaps onto the target once within 0.1.
        transform.Translate((target - transform.position).normalized * MoveSpeed * Time.deltaTime);
    }

    public override void MoveEnd()
    {
        CanAttack = true;
        base.MoveEnd();
    }

    #endregion

    #region 特效受击接口

    public void Affect(Immersion.EffectType type, Immersion.EffectData data)
    {
        if (type == Immersion.EffectType.Bomb)
        {
            if (m_StateMachine.m_CurrentState != m_MonsterFlowerTumbleState)
            {
                if (!isAttack)
                {
                    // The state changes before TakeDamage because TakeDamage only subtracts Hp
                    // while the tumble state is current.
                    m_StateMachine.ChangeState(m_MonsterFlowerTumbleState);

                    BombEffectData effectData = data as BombEffectData;

                    TakeDamage(null, effectData.damagePoint);
                }
            }
        }
    }

    #endregion

    #region 攻击

    public virtual void UseAttack()
    {
        isAttack = true;

        // A nonzero count means a quick-move run is going, so every cannon fires the second-stage
        // bullet; otherwise each cannon gets its index, which ShootBullet(int) uses when picking a
        // kind.
        if (SpecialMoveCount == 0)
        {
            for (int i = 0; i < m_MonsterFlowerFightState.cannons.Length; i++)
            {
                // Stored so OnDestroy can remove bullets still alive; an entry is null when the
                // cannon has no muzzles.
                bullets.Add(m_MonsterFlowerFightState.cannons[i].ShootBullet(i));
            }
        }
        else
        {
            for (int i = 0; i < m_MonsterFlowerFightState.cannons.Length; i++)
            {
                bullets.Add(m_MonsterFlowerFightState.cannons[i].ShootBullet(currentFlowerShootSkillSetting.SecondStageBullet));
            }
        }
    }

    public virtual void AttackEnd()
    {
        CanAttack = false;
        // Movement restarts only after the stage-two stay time, which ToMove sets to 0 during a
        // quick-move run.
        StartCoroutine(ToMove(currentFlowerShootSkillSetting.PathPointStayTime_02Stage));
    }

    #endregion

    #region 受击

    public override void TakeDamage(Base origin, float injureValue)
    {
        currentActiveState = ActiveState.BeAttack;
        if (m_StateMachine.m_CurrentState == m_MonsterFlowerTumbleState&& Hp > 0)
        {
            mac.MonsterAnimation("BeHurt");

            Hp -= injureValue;
            // The Hp > 0 check above limits DeathCameraMove to the one hit that takes Hp to 0 or
            // below.
            if (Hp <= 0)
            {
                DeathCameraMove();
            }
        }

    }

    #endregion

    #region 死亡

    public override void Death()
    {
        base.Death();
    }

    public override void PlayDeathAniamtion(string deathAniamtionName)
    {

    }

    #endregion

    #region On FightState Exit方法

    protected IEnumerator ToMove(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        // The move state is entered first; its Execute reads PathPointStayTime_01Stage every
        // frame, so stay times changed below still apply to this move.
        m_StateMachine.ChangeState(m_MonsterFlowerMoveState);
        //血量小于多少的时候会有机会触发
        if (Hp < currentFlowerShootSkillSetting.HpLineTo02Stage * 0.01f * FullHp)
        {
            //如果激活被动技能
            if (SpecialMoveCount == 0 && Random.Range(0, 2) == 0)
            {
                // Threshold example: HpLineTo02Stage 40 with FullHp 500 gives 200 Hp. Below it a
                // run starts on a one-in-two chance, as Random.Range(0, 2) returns 0 or 1, and
                // zeroing both stay times keeps the flower moving.
                SpecialMoveCount++;//设置当前连续移动次数为1

                currentFlowerShootSkillSetting.PathPointStayTime_01Stage = 0;
                currentFlowerShootSkillSetting.PathPointStayTime_02Stage = 0;
            }
            //如果不为0  那么发射特殊子弹后再次逃离的次数
            else if (SpecialMoveCount != 0)
            {
                // Example with ContinueMoveCount 3: the count goes 1, 2, 3, then resets to 0 and
                // the saved stay times come back, ending the run.
                if (SpecialMoveCount < currentFlowerShootSkillSetting.ContinueMoveCount)
                {
                    SpecialMoveCount++;
                }
                else
                {
                    SpecialMoveCount = 0;

                    currentFlowerShootSkillSetting.PathPointStayTime_01Stage = originPathPointStayTime_01Stage;
                    currentFlowerShootSkillSetting.PathPointStayTime_02Stage = originPathPointStayTime_02Stage;
                }
            }
        }
        // Cleared only after the wait, so a bomb can't tumble the flower until then.
        isAttack = false;
    }

    #endregion

    /// <summary>
    /// Orders points by 2D distance to the target transform; the Vector2 conversion drops z.
    /// </summary>
    private class MyDistanceComparer : IComparer<Vector3>
    {
        private Transform target;

        public MyDistanceComparer(Transform target)
        {
            this.target = target;
        }

        public int Compare(Vector3 x, Vector3 y)
        {
            float distanceToX = Vector2.Distance(target.position, x);
            float distanceToY = Vector2.Distance(target.position, y);
            return distanceToX.CompareTo(distanceToY);
        }
    }

    List<GameObject> bullets = new List<GameObject>();

    private void OnDestroy()
    {
        for (int i = 0; i < bullets.Count; i++)
        {
            // The Unity object test skips null entries and bullets already destroyed elsewhere.
            if (bullets[i])
            {
                GameObject.Destroy(bullets[i]);
            }
        }

        bullets.Clear();
    }
}

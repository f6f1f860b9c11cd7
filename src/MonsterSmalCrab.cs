/*
 * Small crab built on MonsterFlower. It starts in a static state. When the child bullet model
 * reports that it has finished moving, the crab sets the animator flag and rebuilds its path
 * points from the PathPoint children. After a random delay it triggers Birth. Animation events
 * then show the root bone and start movement. Only Player hits count. At Hp 2 the first such hit
 * knocks it into the tumble state, where it can be carried as an ItemBox.
 */
using UnityEngine;
using System.Collections;

public class MonsterSmalCrab : MonsterFlower
{
    public AudioClip fallBreakAudio;//坠落的破裂声
    public AudioClip LandAudio;//着地的声音
    public GameObject RootBone;
    public MonsterSkillModel.Boss_SmallCrabSkillModel.SmallCrabSkillSetting currentSmallCrabSkillSetting;

    private MonsterFlowerBulletModel_01 bulletModel;
    private bool isStart = false;
    private Animator effectAnim;



    protected override void Init()
    {
        base.Init();
        currentFlowerShootSkillSetting.PathPointStayTime_01Stage = currentSmallCrabSkillSetting.PathPointStayTime_01Stage;
        currentFlowerShootSkillSetting.PathPointStayTime_02Stage = currentSmallCrabSkillSetting.PathPointStayTime_02Stage;

        originPathPointStayTime_01Stage = currentFlowerShootSkillSetting.PathPointStayTime_01Stage;
        originPathPointStayTime_02Stage = currentFlowerShootSkillSetting.PathPointStayTime_02Stage;
        bulletModel = GetComponentInChildren<MonsterFlowerBulletModel_01>();

        m_MonsterFlowerTumbleState = new MonsterSmallCrabTumbleState();

        m_StaticState = new MonsterStaticState();
        // The base state set up earlier is replaced, so the small crab waits in place until the
        // landing sequence runs.
        m_StateMachine.ChangeState(m_StaticState);
        effectAnim = GetComponent<Animator>();
    }
    protected override void Update()
    {
        base.Update();
        // isStart makes this one-time setup run only on the first frame after landing.
        if (bulletModel.hasFinishMove && !isStart)
        {
            effectAnim.SetBool("HasFinishFly", bulletModel.hasFinishMove);
            isStart = true;
            // The path is rebuilt from world positions taken now, after the landing.
            Transform pathTransform = transform.FindChild("PathPoint");
            pathPoint.Clear();
            for (int i = 0; i < pathTransform.childCount; i++)
            {
                pathPoint.Add(pathTransform.GetChild(i).position);
            }
            // The delay is random, between 0 and EggDuration, before Birth plays.
            StartCoroutine(EggIdleDuration(Random.Range(0, currentSmallCrabSkillSetting.EggDuration)));
        }
    }

    IEnumerator EggIdleDuration(float duration)
    {
        yield return new WaitForSeconds(duration);
        effectAnim.SetTrigger("Birth");
    }



    public void SmallCrabUseAttack()
    {
        isAttack = true;
        for (int i = 0; i < m_MonsterFlowerFightState.cannons.Length; i++)
        {
            // The crab passes itself to ShootBullet along with the bullet kind, unlike the big
            // crab.
            m_MonsterFlowerFightState.cannons[i].ShootBullet(currentSmallCrabSkillSetting.BulletKinds[0], this);
        }
    }

    public override void TakeDamage(Base origin, float injureValue)
    {
        currentActiveState = ActiveState.BeAttack;
        // Only hits from the Player count (a bomb blast, sent through Affect, has no origin), and
        // only after the root bone is shown.
        if (origin != null && origin.tag == "Player" && RootBone.activeSelf)
        {
            // Example: at Hp 2 a hit tumbles the crab and drops Hp to 1. The next hit plays BeHurt
            // and drops Hp to 0. A hit at Hp 2 while already tumbling or attacking does nothing.
            if (this.Hp == 2)
            {
                if (m_StateMachine.m_CurrentState != m_MonsterFlowerTumbleState && !isAttack)
                {
                    m_StateMachine.ChangeState(m_MonsterFlowerTumbleState);
                    Hp--;
                }
            }
            else
            {
                this.mac.MonsterAnimation("BeHurt");
                Hp--;
            }
        }
    }

    public void AnimationBindEvent_BeginMove()
    {
        m_StateMachine.ChangeState(m_MonsterFlowerMoveState);
    }

    public void SmallCrabAfterTumble2Move()
    {
        m_StateMachine.ChangeState(m_MonsterFlowerMoveState);
    }

    public void AnimationBindEvent_ShowRoot()
    {
        RootBone.gameObject.SetActive(true);
    }

    //播放音频
    public void PlayAudios(string audioName)
    {
        // The event string is matched against the clip asset names, so names that match neither
        // play nothing.
        if (audioName == fallBreakAudio.name)
        {
            AudioSource.PlayClipAtPoint(fallBreakAudio,transform.position);
        }
        else if (audioName == LandAudio.name)
        {
            AudioSource.PlayClipAtPoint(LandAudio,transform.position);
        }
    }

}

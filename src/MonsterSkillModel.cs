/*
 * Serializable setting structs that group tuning values for several bosses so they can be edited
 * in the Unity inspector. They hold no logic. The Header, Range and Space attributes only change
 * how the inspector shows and limits the fields.
 */
using System;

[Serializable]
public class MonsterSkillModel
{
    /// <summary>
    /// Only this model holds fields of its own; the other four models just nest setting struct
    /// types.
    /// </summary>
    [Serializable]
    public struct Boss_01SkillModel
    {
        public FACSkillSetting currentFACSkillSetting;//最终Boss攻击技能设定
        public ShootBulletSkillSetting currentShootBulletSkillSetting;//发射子弹技能设定
        public CrashSkillSetting currentCrashSkillSetting;//扑击技能设定
        /// <summary>
        /// Range(1, 99) limits the inspector slider only; a value assigned from code is not
        /// clamped. Per the header, the value is a percentage of remaining HP.
        /// </summary>
        [UnityEngine.Header("定义Boss进入第二阶段的血线（剩余1% ～ 99%后进入）")]
        [UnityEngine.Range(1, 99)]
        public int SecondStage;
        public BuildBodySkillSetting currentBuildBodySkillSetting;//搭建身体技能设定
        public LaserAttackSkillSetting currentLaserAttackSkillSetting;//蓄力激光技能设定

        [Serializable]
        public struct FACSkillSetting
        {
            /// <summary>
            /// Counts whole rounds, not single attacks.
            /// </summary>
            public int AttackCircleMaxNumber;//单个攻击模式最多能使用几轮（一轮 == 方式1->方式2->冲撞->方式1->方式2->冲撞）

            /// <summary>
            /// Space(20) only adds inspector spacing between the method 1, method 2 and rush
            /// groups.
            /// </summary>
            [UnityEngine.Space(20)]
            public int AttackMethod_01Number;//技能1该方式重复使用次数
            public bool isMethod_01CanRepeat;//技能1是否可以重复使用
            public float Method_01CoolDown;//技能1冷却
            public float AttackMethod_01Radious;//技能1爆炸半径

            [UnityEngine.Space(20)]
            public int AttackMethod_02Number;//技能2该方式重复使用次数
            public bool isMethod_02CanRepeat;//技能2是否可以重复使用
            public float Method_02CoolDown;//技能2冷却
            public float AttackMethod_02Radious;//技能2爆炸半径

            /// <summary>
            /// The 1-or-2 range in the comment is not enforced by any attribute, unlike the stage
            /// thresholds.
            /// </summary>
            [UnityEngine.Space(20)]
            public int DelayUseSkillNumber;//技能1/2在使用几轮后发动（1 or 2）
            public int AttackRushNumber;//该冲撞方式重复使用次数
            public bool isRushCanRepeat;//冲撞是否可以重复使用
            public float RushCoolDown;//冲撞冷却
        }

        /// <summary>
        /// The bullet field is a prefab reference; the numeric fields carry no range limits.
        /// </summary>
        [Serializable]
        public struct ShootBulletSkillSetting
        {
            public UnityEngine.GameObject bullet;//发射的子弹类型
            public float shoutRate;//射击频率
            public float attackDistance;//攻击距离
            public float ATk;//攻击点
        }

        /// <summary>
        /// Unity serializes the AnimationCurve, so the dash speed profile is drawn in the
        /// inspector; its time and value units are set by the code that evaluates it.
        /// </summary>
        [Serializable]
        public struct CrashSkillSetting
        {
            public UnityEngine.AnimationCurve speedCurve;//定义冲刺速度曲线
        }

        /// <summary>
        /// Holds a prefab, an array of scene Transforms and a min/max move time pair; nothing here
        /// keeps minMoveTime at or below maxMoveTime.
        /// </summary>
        [Serializable]
        public struct BuildBodySkillSetting
        {
            public UnityEngine.GameObject smallBodyModel;
            public UnityEngine.Transform[] positions;
            public float duration;
            public bool isEndQuealStart;
            public float minMoveTime;
            public float maxMoveTime;
            public float cooldown;
        }

        /// <summary>
        /// isFinishLaserAttack sits next to the configuration values; because this is a struct,
        /// setting it on a copy leaves the stored setting unchanged.
        /// </summary>
        [Serializable]
        public struct LaserAttackSkillSetting
        {
            public float LaserLength;
            public float cooldown;
            public bool isFinishLaserAttack;
        }
    }

    [Serializable]
    public struct Boss_CrabSkillModel
    {
        [Serializable]
        public struct CrabSkillSetting
        {
            public float PathPointStayTime_01Stage;//在一号点停留时间（不冲撞）
            public float PathPointStayTime_02Stage;//在二号点停留时间（三分之一血线后冲撞）
            public float StunDuration;//僵持状态的持续时间
            public UnityEngine.GameObject[] BulletKinds;//当出生子弹的时候，随机产出的子弹种类的数组

            /// <summary>
            /// Same 1 to 99 inspector-only limit as SecondStage.
            /// </summary>
            [UnityEngine.Header("定义Boss进入第二阶段的血线（剩余1% ～ 99%后进入）")]
            [UnityEngine.Range(1, 99)]
            public int HpLineTo02Stage;
            public UnityEngine.GameObject SecondStageBullet;//第二阶段死亡后该生成的子弹
        }
    }

    [Serializable]
    public struct Boss_FlowerSkillModel
    {
        [Serializable]
        public struct FlowerShootSkillSetting
        {
            public float PathPointStayTime_01Stage;//在一号点停留时间
            public float PathPointStayTime_02Stage;//在二号点停留时间
            public float StunDuration;//僵持状态的持续时间
            public UnityEngine.GameObject[] BulletKinds;//当出生子弹的时候，随机产出的子弹种类的数组

            [UnityEngine.Header("定义Boss进入第二阶段的血线（剩余1% ～ 99%后进入）")]
            [UnityEngine.Range(1, 99)]
            public int HpLineTo02Stage;
            public UnityEngine.GameObject SecondStageBullet;//第二阶段死亡后该生成的子弹
            public int ContinueMoveCount;//到达终点一次后，最少移动几次再进入终点停留状态
        }
    }

    [Serializable]
    public struct Boss_SlimSkillModel
    {
        /// <summary>
        /// Holds only float values.
        /// </summary>
        [Serializable]
        public struct FlyFallSkillSetting
        {
            public float CoolDown;//冷却时间
            public float StunDuration;//僵持时间
            public float AttackPoint;//攻击回合标志Hp
            public float FlySpeed;//飞行速度
        }
    }

    [Serializable]
    public struct Boss_SmallCrabSkillModel
    {
        [Serializable]
        public struct SmallCrabSkillSetting
        {
            public float EggDuration;//产蛋持续时间
            public float PathPointStayTime_01Stage;//在一号点停留时间（不冲撞）
            public float PathPointStayTime_02Stage;//在二号点停留时间（三分之一血线后冲撞）
            public float StunDuration;//僵持状态的持续时间
            public UnityEngine.GameObject[] BulletKinds;//当出生子弹的时候，随机产出的子弹种类的数组
        }
    }
}

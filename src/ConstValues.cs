using UnityEngine;

// Names and values shared by many scripts. Where an Animator or a save key is also reached through a
// literal elsewhere, the constant holds that same literal.
namespace ConstValues
{
    /// <summary>
    /// 存档名
    /// </summary>
    public static class ArchiveName
    {
        /// <summary>
        /// The level-start snapshot; objects that write the literal "init" use the same memento.
        /// </summary>
        public const string INIT = "init";
        /// <summary>
        /// Farthest story level reached; the challenge mode keeps its own under "Challange_Level".
        /// </summary>
        public const string TALE_LEVEL_NAME = "Tale_Level";
    }

    /// <summary>
    /// 物理层
    /// Layer table: 10 Player, 11 Obstacle (the masks 1024 and 3072 in Monster), 12 LaserReflect.
    /// </summary>
    public static class LayerName
    {
        public const string Obstacle = "Obstacle";
        public const string LaserReflect = "LaserReflect";
        /// <summary>
        /// Mask of the LaserReflect layer (layer 12); keep it equal to 1 &lt;&lt; NameToLayer(LaserReflect).
        /// </summary>
        public const int LASER_REFLECT = 1 << 12;
    }

    /// <summary>
    /// The "nothing seen / no position yet" marker, a point far outside any level.
    /// </summary>
    public static class ConstVectorValue
    {
        public static readonly Vector2 ConstVectorValue_Vector2 = Vector2.one * 10086;
        public static readonly Vector3 ConstVectorValue_Vector3 = Vector3.one * 10086;
    }

    /// <summary>
    /// 怪物动画
    /// </summary>
    public static class MonsterAnimationName
    {
        /// <summary>
        /// Animator parameters; the prefix only tells the parameter's type.
        /// </summary>
        public static class AnimationParameterName
        {
            public const string IntAttackState = "AttackState";
            public const string IntMoveDirection = "MoveDirection";
            public const string IntActiveState = "ActiveState";
            public const string FloatBossHp = "BossHp";
            public const string BoolCanUseRushSkill = "CanUseRushSkill";
            public const string BoolIsFinishRush = "IsFinishRush";
            public const string BoolBeTrap = "BeTrap";
            public const string TriggerHitWall = "HitWall";
            public const string TriggerBeHit = "BeHit";
        }
    }

    /// <summary>
    /// 机关动画：箱子、炸弹、门、地刺、墙、反射器、桥砖
    /// </summary>
    public static class MechanismAnimationName
    {
        public const string IS_DEATH = "isDeath";
        public const string IS_LINKING = "isLinking";
        public const string IS_RELIVE = "isRelive";
        public const string IS_DROPING = "isDroping";
        public const string IS_OPEN = "isOpen";
        public const string IS_STICK_OUT = "isStickOut";
        public const string BREAK_TRIGGER = "toBreak";
        public const string RETRIEVE_TRIGGER = "toRetrieve";
        public const string ROLLING_TRIGGER = "toRolling";
        public const string DIRECTION = "direction";
        public const string BRIDGEBRICK_EMERGE = "toEmerge";
        public const string BRIDGEBRICK_VISIBLE = "toVisible";
        public const string BRIDGEBRICK_HIDDEN = "toHidden";
        /// <summary>
        /// State names, played directly.
        /// </summary>
        public const string BRIDGEBRICK_VANISH = "vanish";
        public const string ITEMBOX_END_LINK = "unlink";
    }

    /// <summary>
    /// 玩家动画
    /// </summary>
    public static class PlayerAnimationName
    {
        public static class AnimationParameterName
        {
            public const string Bool2StageIdleStart = "2StageIdleStart";
        }
    }

    /// <summary>
    /// 相机动画
    /// </summary>
    public static class CameraAnimationName
    {
        public const string MAINCAM_PLAYER_HURT = "toPlayerHurt";
        public const string MAINCAM_PLAYER_HURT_END = "toPlayerHurtEnd";
    }
}

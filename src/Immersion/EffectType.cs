namespace Immersion
{
    /// <summary>
    /// Values are implicit, 0 to 12 by position; inserting a member shifts any stored integers.
    /// </summary>
    public enum EffectType
    {
        AreaDetect,
        Bomb,
        Bridge,
        Bullet,
        Chasm,
        FloatIsle,
        Ice,
        LevelExit,
        NeedleLurker,
        ReflectBar,
        Saw,
        SpecialActPerceive,
        Transport
    }
}

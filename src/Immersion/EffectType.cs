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
        Transport,
        // Other names for AreaDetect: the area checks of portals, spike traps (Scan) and grass
        // (CheckArea) receive what AreaDetectUnit sends.
        Scan = AreaDetect,
        CheckArea = AreaDetect
    }
}

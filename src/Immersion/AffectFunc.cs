/*
 * Delegate with the same parameters as IEffect.Affect: an EffectType plus its EffectData.
 */
namespace Immersion
{
    public delegate void AffectFunc(EffectType type, EffectData data);
}

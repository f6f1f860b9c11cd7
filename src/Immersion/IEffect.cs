/*
 * Receives an effect by its EffectType; callers may omit data, which defaults to null.
 */
namespace Immersion
{
    public interface IEffect
    {
        void Affect(EffectType type, EffectData data = null);
    }
}

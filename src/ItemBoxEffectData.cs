/// <summary>
/// An effect data type that adds no fields to Immersion.EffectData.
/// </summary>
public class ItemBoxEffectData : Immersion.EffectData
{
}

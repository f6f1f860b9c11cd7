using UnityEngine;

/// <summary>
/// Sent by an exploding bomb to everything in its blast.
/// </summary>
public class BombEffectData : Immersion.EffectData
{
    public int damagePoint;
    /// <summary>
    /// The bomb that exploded.
    /// </summary>
    public GameObject gameObject;
}

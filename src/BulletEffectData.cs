using UnityEngine;

/// <summary>
/// Sent by a bullet to what it hits.
/// </summary>
public class BulletEffectData : Immersion.EffectData
{
    /// <summary>
    /// The bullet itself.
    /// </summary>
    public GameObject gameObject;
}

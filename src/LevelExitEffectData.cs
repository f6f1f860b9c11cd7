/*
 * Carries a level exit's centre point and the callback that loads the next level.
 */
using UnityEngine;

public class LevelExitEffectData : Immersion.EffectData
{
    public Vector2 originPos;
    public Immersion.VoidFunc NextLevel;
}

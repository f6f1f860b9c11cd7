/*
 * Base for sound helpers: each instance adds its own AudioSource to the given Base's GameObject
 * and copies the shared effect settings from AudioMgr into it.
 */
using UnityEngine;

public abstract class BaseSound
{
    protected AudioSource src;

    protected BaseSound(Base attached)
    {
        src = attached.gameObject.AddComponent<AudioSource>();
        src.playOnAwake = AudioMgr.Instance.effectPlayOnAwake;
        src.spatialBlend = AudioMgr.Instance.effectSpatialBlend;
        src.maxDistance = AudioMgr.Instance.effectMaxDistance;
        src.dopplerLevel = AudioMgr.Instance.effectDopplerLevel;
    }
}

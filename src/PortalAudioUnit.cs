/*
 * PlayClipAtPoint plays through a temporary audio source at this position, not through any
 * AudioSource on this object.
 */
using UnityEngine;
[AddComponentMenu("孤独星球/机关/传送门/音效")]
public class PortalAudioUnit : AudioUnit
{
    [SerializeField]
    [Tooltip("传送音效")]
    private AudioClip clipTransport;
    public void PlayTransport()
    {
        AudioSource.PlayClipAtPoint(clipTransport, transform.position);
    }
}

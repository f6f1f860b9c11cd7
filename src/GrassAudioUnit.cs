/*
 * Plays grass sounds for tagged objects reported through area-detection effects: entering or
 * leaving plays the in/out clip, and movement of any tracked object plays the shake clip.
 * AffectArea keeps otherList and otherPosDic in step, and Update reads both each frame to detect
 * movement.
 */
using System.Collections.Generic;
using UnityEngine;
using Immersion;

[RequireComponent(typeof(AudioSource))]
[AddComponentMenu("孤独星球/装饰/草丛/音效")]
public class GrassAudioUnit : AudioUnit, IEffect
{
    [SerializeField, Tooltip("外物进出草丛的音效")] AudioClip clipInOut;
    [SerializeField, Tooltip("在草丛中移动时的音效")] AudioClip clipShake;
    [SerializeField, Tooltip("可以对自己产生影响的进入范围内的物体标签")] string[] targetTags;
    /// <summary>
    /// Last 2D position seen for each tracked object. Update looks up every otherList entry here,
    /// so each entry in that list must also be a key in this dictionary.
    /// </summary>
    private Dictionary<Transform, Vector2> otherPosDic = new Dictionary<Transform, Vector2>();
    /// <summary>
    /// Holds the same objects as the dictionary, so Update can walk them by index.
    /// </summary>
    private List<Transform> otherList = new List<Transform>();

    private void Update()
    {
        for (int i = 0; i < otherList.Count; i++)
        {
            // The cast drops z, so movement along z alone never counts as a shake.
            if ((Vector2)otherList[i].position != otherPosDic[otherList[i]])
            {
                otherPosDic[otherList[i]] = otherList[i].position;
                PlayShake();
                // Only the first moved object is handled each frame. The others keep their old
                // stored positions, so they are caught on later frames.
                break;
            }
        }
    }

    private void PlayShake()
    {
        // While src plays anything, including the in/out clip, the shake is skipped. This keeps it
        // from restarting on every frame of movement.
        if (!src.isPlaying)
        {
            Play(clipShake, false);
        }
    }

    private void PlayInOut()
    {
        Play(clipInOut, false);
    }

    public void Affect(EffectType type, EffectData data = null)
    {
        switch (type)
        {
            case EffectType.CheckArea:
                this.AffectArea(data as AreaDetectEffectData);
                break;
            default:
                break;
        }
    }

    private void AffectArea(AreaDetectEffectData data)
    {
        // Objects whose tags are not in targetTags are ignored, and no sound plays.
        if (!data.transform.CompareTags(targetTags))
        {
            return;
        }
        if (data.isEnter)
        {
            // The containment checks make repeated enter or exit reports harmless, but the in/out
            // clip still plays on each report.
            if (!this.otherPosDic.ContainsKey(data.transform))
            {
                this.otherPosDic.Add(data.transform, data.transform.position);
            }
            if (!this.otherList.Contains(data.transform))
            {
                this.otherList.Add(data.transform);
            }
            PlayInOut();
        }
        else
        {
            if (this.otherPosDic.ContainsKey(data.transform))
            {
                this.otherPosDic.Remove(data.transform);
            }
            if (this.otherList.Contains(data.transform))
            {
                this.otherList.Remove(data.transform);
            }
            PlayInOut();
        }
    }
}

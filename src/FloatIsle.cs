/*
 * A floating island that carries objects resting on it. Area-detection events add or remove the
 * detected transform from a list. Each frame, every listed transform is shifted in world space by
 * the offset reported by a MoveUnit found in the island's children. The detected object, if it has
 * an IEffect, is also sent a FloatIsle effect with the same enter flag.
 */
using UnityEngine;
using System.Collections.Generic;

using Immersion;

/// <summary>
/// 悬浮岛。
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("孤独星球/区域/浮岛")]
public class FloatIsle : Base, IEffect
{
    private MoveUnit moveUnit;
    private List<Transform> aboveObjects = new List<Transform>();

    void Start()
    {
        // The MoveUnit is looked up once. Without one, objects are still tracked but never moved.
        moveUnit = GetComponentInChildren<MoveUnit>();
    }

    void Update()
    {
        UpdateInsidesPos();
    }

    /// <summary>
    /// 浮岛上方的物体的位置需要与浮岛一起移动。
    /// </summary>
    private void UpdateInsidesPos()
    {
        if (moveUnit)
        {
            for (int i = 0; i < aboveObjects.Count; i++)
            {
                // The offset is applied once per Update. For example, an offset of (0.05, 0)
                // shifts every rider 0.05 units right each frame.
                aboveObjects[i].transform.Translate((Vector3)moveUnit.offset, Space.World);
            }
        }
    }

    public void Affect(EffectType type, EffectData data = null)
    {
        switch (type)
        {
            case EffectType.AreaDetect:
                AreaDetectAffect(data as AreaDetectEffectData);
                break;
            default:
                break;
        }
    }

    private void AreaDetectAffect(AreaDetectEffectData data)
    {
        if (data.isEnter)
        {
            // There is no duplicate check: a second enter lists the transform twice, and each
            // leave removes one entry.
            aboveObjects.Add(data.transform);
        }
        else
        {
            aboveObjects.Remove(data.transform);
        }

        IEffect effect = data.transform.GetComponent<IEffect>();
        if (effect == null)
        {
            return;
        }
        FloatIsleEffectData floatEffectData = new FloatIsleEffectData();
        floatEffectData.isEnter = data.isEnter;
        effect.Affect(EffectType.FloatIsle, floatEffectData);
    }
}

class FloatIsleEffectData : EffectData
{
    public bool isEnter;
}

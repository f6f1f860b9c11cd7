/*
 * A drop-off area that handles area-detection events for an object entering or leaving it. It
 * sends that object a Chasm effect carrying the same enter flag. Other effect types are ignored,
 * and so are objects without an IEffect component.
 */
using UnityEngine;
using Immersion;

[DisallowMultipleComponent]
[RequireComponent(typeof(Collider2D))]
[AddComponentMenu("孤独星球/区域/掉落区域")]
public class Chasm : MonoBehaviour, IEffect
{
    public void Affect(EffectType type, EffectData data)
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
        IEffect effect = data.transform.GetComponent<IEffect>();
        if (effect == null)
        {
            return;
        }
        ChasmEffectData chasmEffectData = new ChasmEffectData();
        chasmEffectData.isEnter = data.isEnter;
        effect.Affect(EffectType.Chasm, chasmEffectData);
    }
}

class ChasmEffectData : EffectData
{
    public bool isEnter;
}

/*
 * A bridge tile that can appear or disappear, either animated or at once, and that relays
 * area-detection events to the object detected on it. Appearing turns its trigger collider on
 * (after a short delay when animated), and disappearing cancels pending delayed work and turns the
 * collider off, so detection follows visibility. Each AreaDetect effect it receives is passed on
 * to the detected object as a Bridge effect with the same enter or leave flag.
 */
using UnityEngine;
using Immersion;

[DisallowMultipleComponent]
public class BridgeBrick : MonoBehaviour, IEffect
{
    public Animator anim;

    // Use this for initialization
    void Start()
    {
        // A trigger collider reports objects overlapping the brick instead of blocking them.
        GetComponent<Collider2D>().isTrigger = true;
    }

    /// <summary>
    /// 上升
    /// </summary>
    public void Emerge()
    {
        anim.SetTrigger(ConstValues.MechanismAnimationName.BRIDGEBRICK_EMERGE);
        // The collider turns on 0.2 s after the emerge animation is triggered, so nothing is
        // detected on the brick during the first part of its rise.
        Components.WaitToDo(this, () => { GetComponent<Collider2D>().enabled = true; }, 0.2f);
    }

    /// <summary>
    /// 立刻呈现
    /// </summary>
    public void EmergeImmediently()
    {
        GetComponent<Collider2D>().enabled = true;
        anim.SetTrigger(ConstValues.MechanismAnimationName.BRIDGEBRICK_VISIBLE);
    }

    /// <summary>
    /// 消退
    /// </summary>
    public void Vanish()
    {
        // This component's coroutines are stopped first so that a delayed collider enable left by
        // Emerge cannot switch the collider back on after it is turned off below.
        StopAllCoroutines();
        GetComponent<Collider2D>().enabled = false;
        anim.Play(ConstValues.MechanismAnimationName.BRIDGEBRICK_VANISH);
    }

    /// <summary>
    /// 立刻消失
    /// </summary>
    public void VanishImmediently()
    {
        StopAllCoroutines();
        GetComponent<Collider2D>().enabled = false;
        anim.SetTrigger(ConstValues.MechanismAnimationName.BRIDGEBRICK_HIDDEN);
    }

    public void Affect(EffectType type, EffectData data = null)
    {
        switch (type)
        {
            case EffectType.AreaDetect:
                AffectAreaDetect(data as AreaDetectEffectData);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// data must be an AreaDetectEffectData. A detected object with no IEffect component is
    /// skipped.
    /// </summary>
    private void AffectAreaDetect(AreaDetectEffectData data)
    {
        IEffect effect = data.transform.GetComponent<IEffect>();
        if (effect == null)
        {
            return;
        }
        BridgeEffectData bridgeEffectData = new BridgeEffectData();
        bridgeEffectData.isEnter = data.isEnter;
        effect.Affect(EffectType.Bridge, bridgeEffectData);
    }
}

class BridgeEffectData : EffectData
{
    public bool isEnter;
}

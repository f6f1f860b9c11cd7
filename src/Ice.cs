/*
 * An ice surface that fades in or out and forwards area-detection events as Ice effects. Each Ice
 * effect carries the configured friction and speed values together with the enter flag. Appearing
 * fades the child sprites to full alpha over one second and enables the collider when that second
 * ends. Vanishing fades them to zero and disables the collider after one second. Each frame, if a
 * Mirror and the player exist, the mirror's clip-plane offset is set from the player's height
 * above the ice.
 */
using UnityEngine;
using Immersion;

[DisallowMultipleComponent]
[AddComponentMenu("孤独星球/区域/冰面")]
public class Ice : MonoBehaviour, IEffect
{
    [SerializeField, Tooltip("对进入物体的摩擦力影像值")]
    private float friction;
    [SerializeField, Tooltip("对进入物体的速度影响值")]
    private float speed;

    [SerializeField, Tooltip("倒影的偏移量")]
    private float invertReflectOffset;

    private PlayerController player;
    private SpriteRenderer[] sprites;
    private Collider2D box;
    private Mirror mirror;

    void Start()
    {
        // The player is cached once at Start. If it is missing then, Update never adjusts the
        // mirror.
        player = GameManager.Instance.Player;
        box = GetComponent<Collider2D>();
        box.isTrigger = true;
        // Sprites are gathered once, so child sprites added later are not faded.
        sprites = GetComponentsInChildren<SpriteRenderer>();
        mirror = GetComponent<Mirror>();
    }

    void Update()
    {
        if (mirror && player)
        {
            // For example, with the player at y 3, the ice at y 1 and invertReflectOffset 0.5, the
            // clip-plane offset is 3 - 1 + 0.5 = 2.5.
            mirror.m_ClipPlaneOffset = player.transform.position.y - transform.position.y + invertReflectOffset;
        }
    }

    /// <summary>
    /// 冰面出现
    /// </summary>
    public void Emerge()
    {
        float time = 1;
        Components.ChangeAlpha(this, sprites, 1, time);
        // The collider turns on only after the fade ends, so objects are not detected while the
        // ice is still appearing.
        Components.WaitToDo(this, () => { box.enabled = true; }, time);
    }

    /// <summary>
    /// 冰面消失
    /// </summary>
    public void Vanish()
    {
        float time = 1;
        Components.ChangeAlpha(this, sprites, 0, time);
        Components.WaitToDo(this, () => { box.enabled = false; }, 1f);
    }

    public void Affect(EffectType type, EffectData data = null)
    {
        switch (type)
        {
            case EffectType.AreaDetect:
                AffectArea(data as AreaDetectEffectData);
                break;
            default:
                break;
        }
    }

    private void AffectArea(AreaDetectEffectData data)
    {
        // Objects with no IEffect component get nothing. Others receive this ice's friction and
        // speed values unchanged.
        IEffect effect = data.transform.GetComponent<IEffect>();
        if (effect == null)
        {
            return;
        }
        IceEffectData iceEffectData = new IceEffectData();
        iceEffectData.isEnter = data.isEnter;
        iceEffectData.friction = friction;
        iceEffectData.speed = speed;
        effect.Affect(EffectType.Ice, iceEffectData);
    }
}

class IceEffectData : EffectData
{
    public bool isEnter;
    public float friction;
    public float speed;
}

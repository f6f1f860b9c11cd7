/*
 * A spinning saw hazard: every frame it rotates the blade and its shadow about Z, and calls
 * UpdateZAxis while a MoveUnit is present. On trigger entry by a target with a listed tag, it
 * hands damage to the target's IEffect as SawEffectData, falling back to hitting the target's
 * InjureModule directly. Another saw touching this one damages this saw's own InjureModule through
 * Affect. SawSound loops the saw's sound from Start, SawView can toggle all children, and Death
 * deactivates the whole object.
 */
using System.Collections.Generic;
using UnityEngine;
using Immersion;

/// <summary>
/// <see cref="SawView"/>
/// <see cref="SawSound"/>
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("孤独星球/机关/锯/锯")]
public class Saw : Mechanism, IEffect {

    #region 变量
    public float speedRotation;
    public GameObject saw;
    public GameObject sawShadow;
    public string[] targetTags;
    [SerializeField]
    private float attackInterval = 0.5f;
    public int attackPoint;
    private Coroutine attackCor;
    private SawView view;
    private SawSound sound;
    public AudioClip soundNormal;
    private MoveUnit moveUnit;
    private bool isRotation = true;
    private List<GameObject> targetList = new List<GameObject>();
    private InjureModule injure;
    #endregion

    #region 派发
    protected override void Awake()
    {
        base.Awake();
        view = new SawView(this);
        sound = new SawSound(this);
        // The search includes this object's own components; if a MoveUnit is found, Update calls
        // UpdateZAxis every frame.
        moveUnit=GetComponentInChildren<MoveUnit>();
    }
    protected void Start()
    {
        // The saw's own damage receiver, used when another saw hits it.
        injure = GetComponentInChildren<InjureModule>();
        sound.Normal();
        UpdateZAxis();
    }

    private void Update()
    {
        if (moveUnit)
        {
            UpdateZAxis();
        }
        if (isRotation)
        {
            // Turns by speedRotation degrees per frame in the negative Z direction, keeping saw
            // and shadow in step.
            saw.transform.Rotate(new Vector3(0, 0, -speedRotation));
            sawShadow.transform.Rotate(new Vector3(0, 0, -speedRotation));
        }
    }

    private void Attack()
    {
        //清理被摧毁了的目标
        for (int i = 0; i < targetList.Count; i++)
        {
            if (targetList[i] == null || !targetList[i].activeSelf)
            {
                targetList.RemoveAt(i);
                i--;
            }
            else
            {
                continue;
            }
        }
        for (int i = 0; i < targetList.Count; i++)
        {
            var injure = targetList[i].GetComponent<InjureModule>();
            if (injure != null)
            {
                injure.Hit(attackPoint);
            }

        }
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        // IEffect takes priority: when present, the InjureModule is not hit here, so the receiver
        // decides what the damage does.
        if (Components.CompareTags(other, targetTags))
        {
            var effect = other.GetComponent<IEffect>();
            if (effect != null)
            {
                SawEffectData data = new SawEffectData();
                // isEnter set to true is what makes AffectSaw on a receiving saw apply the damage.
                data.isEnter = true;
                data.damage = attackPoint;
                effect.Affect(EffectType.Saw, data);
            }
            else
            {
                var injure = other.GetComponent<InjureModule>();
                if (injure != null)
                {
                    injure.Hit(attackPoint);
                }
            }
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (targetList.Contains(other.gameObject))
        {
            targetList.Remove(other.gameObject);
        }
    }
    public override void Death()
    {
        base.Death();
        // Deactivation stops Update and with it the rotation.
        this.gameObject.SetActive(false);
    }

    #endregion
    #region 实现IEffect
    public void Affect(EffectType type, EffectData data = null)
    {
        switch (type)
        {
            case EffectType.Saw:
                // The data is cast because only SawEffectData carries isEnter and damage.
                AffectSaw(data as SawEffectData);
                break;
            default:
                break;
        }
    }

    private void AffectSaw(SawEffectData data)
    {
        // Needs isEnter set and an InjureModule found in Start; otherwise nothing happens.
        if (data.isEnter && injure)
        {
            injure.Hit(data.damage);
        }
    }
    #endregion
}


/// <summary>
/// <see cref="Saw"/>
/// </summary>
public class SawSound : BaseSound
{
    private Saw saw;
    /// <summary>
    /// The base receives the saw, and src comes from BaseSound.
    /// </summary>
    public SawSound(Saw saw) : base(saw)
    {
        this.saw = saw;
    }

    /// <summary>
    /// 锯转动时产生的声音
    /// </summary>
    public void Normal()
    {
        // Loops until the source is stopped or disabled.
        src.clip = saw.soundNormal;
        src.loop = true;
        src.Play();
    }
}

public class SawView
{
    private Saw logic;
    public SawView(Saw saw)
    {
        logic = saw;
        BindAnim();
    }

    private void BindAnim()
    {

    }

    private void ShowAnim()
    {
        // Affects direct children only.
        for (int i = 0; i < logic.transform.childCount; i++)
        {
            logic.transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    private void HideAnim()
    {
        for (int i = 0; i < logic.transform.childCount; i++)
        {
            logic.transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}

/// <summary>
/// Payload a saw sends with EffectType.Saw: whether contact is starting and how much damage to
/// deal.
/// </summary>
public class SawEffectData : EffectData
{
    public bool isEnter;
    public int damage;
}

/*
 * A breakable wall. When it dies, its collider turns off and deathEvt fires, which the WallView
 * built in Awake turns into a break animation. Bomb effects reach it through IEffect and deal
 * damage through the child InjureModule. Relive refills Hp and restores the state taken at Start;
 * if that state is not dead, it turns the collider back on and fires retrieveEvt, which plays the
 * retrieve animation.
 */
using UnityEngine;
using UnityEngine.Events;
using Immersion;

/// <summary>
/// 墙，有身位的隔挡，脆弱的
/// </summary>
[DisallowMultipleComponent]
public class Wall : Mechanism, IRelive, IEffect
{
    public Animator anim;
    /// <summary>
    /// 爆炸特效
    /// </summary>
    public GameObject BoomEffect;
    /// <summary>
    /// 墙死亡事件
    /// </summary>
    public UnityEvent deathEvt;
    /// <summary>
    /// 墙复活事件
    /// </summary>
    public VoidFunc retrieveEvt;

    /// <summary>
    /// 视图
    /// </summary>
    private WallView view;
    /// <summary>
    /// 受创模块
    /// </summary>
    private InjureModule injure;

    protected override void Awake()
    {
        base.Awake();
        // The view subscribes to deathEvt and retrieveEvt when constructed, so it is built in
        // Awake, before Start or any death can fire them.
        view = new WallView(this);
    }

    protected void Start()
    {
        injure = GetComponentInChildren<InjureModule>();
        CreateMem("init");
    }

    public void UseEffect()
    {
        Instantiate(BoomEffect, transform.position, Quaternion.identity);
    }

    #region Implement Unit

    public override void Death()
    {
        base.Death();
        m_Collider.enabled = false;
        deathEvt.Invoke();
    }

    #endregion

    #region Implemnet IRelive
    public void Relive()
    {
        // Hp is refilled before the restore; RestoreMem then decides from the restored state
        // whether to turn the collider back on.
        Hp = FullHp;
        RestoreMem("init");
    }

    public override void CreateMem(string name)
    {
        base.CreateMem(name);
    }

    public override void RestoreMem(string name)
    {
        base.RestoreMem(name);
        if(currentActiveState != ActiveState.Death)
        {
            m_Collider.enabled = true;
            if(retrieveEvt != null)
            {
                retrieveEvt();
            }
        }
    }
    #endregion

    #region Implement IEffext
    public void Affect(EffectType type, EffectData data = null)
    {
        // Only bomb effects are handled; every other type, AreaDetect included, is ignored.
        switch (type)
        {
            case EffectType.Bomb:
                AffectBomb(data as BombEffectData);
                break;
            default:
                break;
        }
    }
    private void AffectBomb(BombEffectData data)
    {
        if(injure != null)
        {
            // Damage goes through the InjureModule rather than Hp directly, so a wall without one
            // ignores bombs.
            injure.Hit(data.damagePoint);
        }
    }
    #endregion
}

/// <summary>
/// Keeps the wall's animator in step with its events by firing the break and retrieve triggers.
/// </summary>
public class WallView
{
    private Wall wall;

    public WallView(Wall wall)
    {
        this.wall = wall;
        BindAnim();
    }

    private void BindAnim()
    {
        wall.deathEvt.AddListener(DeathAnim);
        wall.retrieveEvt += RetrieveAnim;
    }
    private void UnbindAnim()
    {
        wall.deathEvt.RemoveListener(DeathAnim);
        wall.retrieveEvt -= RetrieveAnim;
    }

    private void DeathAnim()
    {
        wall.anim.SetTrigger(ConstValues.MechanismAnimationName.BREAK_TRIGGER);
    }
    private void RetrieveAnim()
    {
        wall.anim.SetTrigger(ConstValues.MechanismAnimationName.RETRIEVE_TRIGGER);
    }
}

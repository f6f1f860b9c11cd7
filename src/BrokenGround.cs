using UnityEngine;
using Immersion;

/// <summary>
/// Ground that breaks when something steps on it. Land counts how many grounds hold up each object.
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(Collider2D))]
public class BrokenGround : Field, IRelive
{
    public Animator anim;

    [SerializeField]
    private float dropTime;
    [SerializeField]
    private float landTime;
    [SerializeField]
    private bool isBreaking;

    protected override void InitIn(Base thing)
    {
        base.InitIn(thing);
        // Counted when the object enters even if the ground is already breaking; the drop takes it
        // off again.
        thing.m_StateEffect.Land++;
        if (!isBreaking)
        {
            // Only the first visitor starts a break; isBreaking stops the timer from being set
            // again.
            BreakDown();
        }        
    }

    protected override void InitOut(Base thing)
    {
        base.InitOut(thing);
        thing.m_StateEffect.Land--;
    }

    //重生
    public void Recover()
    {
        anim.Play("recover");
        Components.WaitToDo(this, LoadThing, landTime);
    }

    //破碎
    public void BreakDown()
    {
        isBreaking = true;
        anim.Play("break");
        Components.WaitToDo(this, DropThing, dropTime);
    }
    
    private void DropThing()
    {
        isBreaking = true;
        m_Collider.enabled = false;
        // Land is taken off for everyone inside now, and they are no longer inside, so leaving
        // the disabled trigger does not take it off again.
        for (int i = 0; i < insideList.Count; i++)
        {
            insideList[i].m_StateEffect.Land--;
        }
        insideList.Clear();
    }

    private void LoadThing()
    {
        isBreaking = false;
        m_Collider.enabled = true;
    }

    public void Relive()
    {
        // Cancels a pending drop or reload, and the ground is whole (solid) again at once.
        StopAllCoroutines();
        anim.Play("recover", 1);
        LoadThing();
    }
}

/*
 * Base class for monster states. m_Target, the Monster being driven, is bound either by the
 * constructor or on the first Enter, Execute or Exit call. Once set it is never replaced, so one
 * instance serves one monster.
 */
using UnityEngine;

public class MonsterState
{
    protected Monster m_Target;

    public MonsterState()
    {

    }

    public MonsterState(Base target)
    {
        // The exact type comparison rejects subclasses of Monster, whereas the as cast in Init
        // accepts them.
        if (target != null && target.GetType() == typeof(Monster))
        {
            m_Target = target as Monster;
        }
    }

    protected void Init(Base target)
    {
        if (m_Target == null)
        {
            m_Target = target as Monster;
        }
    }

    public virtual void Enter(Base activeObject)
    {
        Init(activeObject);
    }

    public virtual void Execute(Base activeObject)
    {
        Init(activeObject);
    }

    public virtual void Exit(Base activeObject)
    {
        Init(activeObject);
    }
}

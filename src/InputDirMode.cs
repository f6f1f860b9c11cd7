/*
 * Base for direction sources: subclasses must supply GetDirection, and the enable, disable and
 * skill hooks do nothing unless overridden.
 */
using UnityEngine;

public abstract class InputDirMode
{
    protected InputDirMode() 
    { 
    }

    public abstract Vector2 GetDirection();

    public virtual void EnableInput() 
    {
    }

    public virtual void DisableInput()
    {
    }

    public virtual void SpecialSkillEnable(bool enable)
    {
    }
}

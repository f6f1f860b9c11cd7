using System.Linq;
using UnityEngine;

[DisallowMultipleComponent]
public class Caster : MonoBehaviour
{
    SkillCaster skillCaster;
    void Start()
    {
        skillCaster = new SkillCaster(this);
    }

    /// <summary>
    /// A left click calls Begin. A right click casts SkillD at once with a 1 s window. SkillA to SkillE
    /// only log.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            skillCaster.Begin();
        }
        if (Input.GetMouseButtonDown(1))
        {
            skillCaster.Cast(SkillD, 1, true);
        }
    }
    bool AlwaysTrue()
    {
        return true;
    }

    void SkillA()
    {
        Debug.Log("Skill A -- 1S");
    }

    void SkillB()
    {
        Debug.Log("Skill B -- 2S");
    }

    void SkillC()
    {
        Debug.Log("Skill C -- 3S");
    }

    void SkillD()
    {
        Debug.Log("Skill D -- 4S");
    }

    void SkillE()
    {
        Debug.Log("Skill E -- 5S");
    }
}

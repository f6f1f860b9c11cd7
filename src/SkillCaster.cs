/*
 * Runs skills automatically on a host MonoBehaviour once their conditions hold, one at a time,
 * with a lockout after each. Two host coroutines poll conditions into conditionBoolDict, one per
 * frame and one per physics step. SkillUpdate, which both loops call, queues a skill once all its
 * conditions read true and then resets those conditions. The Cast coroutine runs the
 * highest-priority queued skill and blocks the next one for that skill's castTime. The isFinish,
 * isPause and isWaitForNewCast flags end the Cast loop, and forced casts restart it after their
 * own wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 技能施放器
/// 通过添加技能与条件来处理其逻辑
/// </summary>
public class SkillCaster
{
    public delegate bool Condition();    // 条件委托
    /// <summary>
    /// Inside SkillCaster this delegate hides the Skill component class, so Skill in the members
    /// below means this parameterless callback.
    /// </summary>
    public delegate void Skill();        // 技能委托

    private MonoBehaviour caster; // 宿主

    private bool isCasting; // 是否正在施法
    private bool isWaitForNewCast; // 是否正在等待到达新施法时间轴
    private bool isFinish = true; // 是否停止
    private bool isPause = true; // 是否暂停
    /// <summary>
    /// Only the handles from Begin are kept; Cast loops restarted by WaitForNewCastTime are not
    /// stored and end through the flags instead.
    /// </summary>
    private Coroutine normalUpdate, fixedUpdate, cast; // Begin启动的协程

    private List<Skill> skillList = new List<Skill>(); // 存储技能实例
    private List<Skill> skillCastList = new List<Skill>(); // 存储能施放的技能实例

    private List<Condition> normalConditionList = new List<Condition>(); // 存储帧更新的条件
    private List<Condition> fixedConditionList = new List<Condition>(); // 存储固定帧更新的条件

    private Dictionary<Skill, List<Condition>> skillConditionDict = new Dictionary<Skill, List<Condition>>(); // 存储技能实例对应所有的条件实例
    /// <summary>
    /// Results are latched: a true entry stays true until the next poll of that condition or until
    /// a skill that uses it is queued.
    /// </summary>
    private Dictionary<Condition, bool> conditionBoolDict = new Dictionary<Condition, bool>(); // 存储条件对应的结果
    private Dictionary<Skill, float> castTimeDict = new Dictionary<Skill, float>();   // 存储技能施放间隔
    private Dictionary<Skill, int> priorityDict = new Dictionary<Skill, int>();   // 存储技能施放权重

    public SkillCaster(MonoBehaviour caster)
    {
        this.caster = caster;
    }

    /// <summary>
    /// 添加
    /// </summary>
    /// <param name="skill">技能实例</param>
    /// <param name="castTime">技能施法间隔</param>
    /// <param name="priority">施放权重</param>
    /// <param name="conditions">施法条件</param>
    public void AddSkill(Skill skill, float castTime, int priority = 0, params ConditionStruct[] conditions)
    {
        // Registration happens per condition, so a call with no conditions adds nothing; castTime
        // and priority come from the first call for a skill, and later calls only add conditions.
        for (int i = 0; i < conditions.Length; i++)
        {
            if (!conditionBoolDict.ContainsKey(conditions[i].condition))
            {
                conditionBoolDict.Add(conditions[i].condition, false);
            }
            if (!skillConditionDict.ContainsKey(skill))
            {
                skillConditionDict.Add(skill, new List<Condition>() { conditions[i].condition });
                skillList.Add(skill);
            }
            else
            {
                skillConditionDict[skill].Add(conditions[i].condition);
            }

            if (!castTimeDict.ContainsKey(skill))
                castTimeDict.Add(skill, castTime);
            if (!priorityDict.ContainsKey(skill))
                priorityDict.Add(skill, priority);

            // A condition whose type is neither Normal nor Fixed is never polled, so its entry
            // stays false and any skill that needs it never queues.
            switch (conditions[i].type)
            {
                case ConditionType.Normal:
                    normalConditionList.Add(conditions[i].condition);
                    break;
                case ConditionType.Fixed:
                    fixedConditionList.Add(conditions[i].condition);
                    break;
                default:
                    break;
            }
        }
    }
    
    /// <summary>
    /// 强行施放技能
    /// </summary>
    public void Cast(Skill skill, float castTime, bool immediately)
    {
        // The immediate path runs the skill now and then blocks automatic casts for castTime; the
        // other path first waits for the current lockout to end.
        if (immediately)
        {
            skill();
            caster.StartCoroutine(WaitForNewCastTime(castTime));
        }
        else
        {
            caster.StartCoroutine(WaitForNewCastTime(skill, castTime));
        }
    }

    IEnumerator FixedUpdate()
    {
        while (true)
        {
            // SkillUpdate runs before the poll, so a condition that turns true in one step is
            // acted on at the next pass of either loop.
            SkillUpdate();
            yield return new WaitForFixedUpdate();
            for (int i = 0; i < fixedConditionList.Count; i++)
            {
                if (fixedConditionList[i]())
                {
                    conditionBoolDict[fixedConditionList[i]] = true;
                }
                else
                {
                    conditionBoolDict[fixedConditionList[i]] = false;
                }
            }
        }
    }

    IEnumerator NormalUpdate()
    {
        while (true)
        {
            SkillUpdate();
            yield return new WaitForEndOfFrame();
            for (int i = 0; i < normalConditionList.Count; i++)
            {
                if (normalConditionList[i]())
                {
                    conditionBoolDict[normalConditionList[i]] = true;
                }
                else
                {
                    conditionBoolDict[normalConditionList[i]] = false;
                }
            }
        }
    }
    /// <summary>
    /// For each registered skill, counts the conditions still false; zero means all of them hold.
    /// Queuing resets the skill's conditions to false, which also clears them for any other skill
    /// sharing the same delegate. A skill already in the queue is not added twice.
    /// </summary>
    private void SkillUpdate()
    {
        for (int i = 0; i < skillList.Count; i++)
        {
            int unmetCount = skillConditionDict[skillList[i]].Count;
            for (int j = 0; j < skillConditionDict[skillList[i]].Count; j++)
            {
                if (conditionBoolDict[skillConditionDict[skillList[i]][j]])
                {
                    unmetCount--;
                }
            }
            // A skill with zero conditions also reaches zero and would be queued again after each cast.
            if (unmetCount == 0 && !skillCastList.Contains(skillList[i]))
            {
                skillCastList.Add(skillList[i]);
                for (int j = 0; j < skillConditionDict[skillList[i]].Count; j++)
                {
                    conditionBoolDict[skillConditionDict[skillList[i]][j]] = false;
                }
            }
        }
    }

    /// <summary>
    /// Lockout after an automatic cast: while isCasting is true, the Cast loop leaves queued skills
    /// in place.
    /// </summary>
    IEnumerator WaitForCastTime(float castTime)
    {
        isCasting = true;
        yield return new WaitForSeconds(castTime);
        isCasting = false;
    }
    /// <summary>
    /// Setting isWaitForNewCast makes the running Cast loop exit at its next check; a fresh loop
    /// starts after castTime, and it exits at once if Finish or Pause happened in the meantime.
    /// </summary>
    IEnumerator WaitForNewCastTime(float castTime)
    {
        isCasting = true;
        isWaitForNewCast = true;
        yield return new WaitForSeconds(castTime);
        isWaitForNewCast = false;
        isCasting = false;
        caster.StartCoroutine(Cast());
    }
    /// <summary>
    /// Checks each frame until the automatic lockout ends, then runs the skill and enters the same
    /// wait as an immediate forced cast.
    /// </summary>
    IEnumerator WaitForNewCastTime(Skill skill, float castTime)
    {
        isWaitForNewCast = true;
        while (true)
        {
            if (!isCasting)
            {
                skill();
                caster.StartCoroutine(WaitForNewCastTime(castTime));
                break;
            }
            yield return null;
        }
    }
    IEnumerator Cast()
    {
        while (true)
        {
            if (isFinish)
                break;
            if (isPause)
                break;
            if (isWaitForNewCast)
                break;
            // The queue is sorted before each pick, and the picked skill's castTime is read before
            // RemoveAt, since removal shifts index 0.
            if (!isCasting && skillCastList.Count > 0)
            {
                OrderByPriority();
                skillCastList[0]();
                caster.StartCoroutine(WaitForCastTime(castTimeDict[skillCastList[0]]));
                skillCastList.RemoveAt(0);
            }
            yield return null;
        }
    }
    /// <summary>
    /// Swaps any later entry with a higher priority into slot i, giving descending order; for
    /// example, priorities [1, 3, 2] become [3, 1, 2] and then [3, 2, 1]. Equal priorities are
    /// never swapped directly, but their relative order can still change.
    /// </summary>
    private void OrderByPriority()
    {
        int count = skillCastList.Count;
        for (int i = 0; i < count; i++)
        {
            for (int j = i; j < count; j++)
            {
                if (priorityDict[skillCastList[j]] > priorityDict[skillCastList[i]])
                {
                    Skill skill = skillCastList[i];
                    skillCastList[i] = skillCastList[j];
                    skillCastList[j] = skill;
                }
            }
        }
    }

    /// <summary>
    /// 开始施放
    /// </summary>
    public void Begin()
    {
        // Loops left from an earlier Begin are stopped first, so conditions are polled once per frame.
        Finish();
        // The flags are reset after Finish so the new loops do not exit on their first check.
        isFinish = false;
        isPause = false;
        isWaitForNewCast = false;
        normalUpdate = caster.StartCoroutine(NormalUpdate());
        fixedUpdate = caster.StartCoroutine(FixedUpdate());
        cast = caster.StartCoroutine(Cast());
    }

    /// <summary>
    /// 结束施放
    /// </summary>
    public void Finish()
    {
        // isFinish starts true, so this also skips stopping when Begin has never run and the
        // handles are still null.
        if (isFinish)
            return;
        isFinish = true;
        caster.StopCoroutine(normalUpdate);
        caster.StopCoroutine(fixedUpdate);
        caster.StopCoroutine(cast);
    }

    /// <summary>
    /// 暂停施放
    /// </summary>
    public void Pause()
    {
        // Only the Cast loop reacts to this flag; conditions keep being polled and skills keep
        // queuing, and only Begin clears it.
        isPause = true;
    }

    /// <summary>
    /// 清除施放器
    /// </summary>
    public void Clear()
    {
        // The coroutines keep running after Clear, now over empty collections, until Finish is
        // called.
        normalConditionList.Clear();
        fixedConditionList.Clear();
        skillList.Clear();
        skillCastList.Clear();
        castTimeDict.Clear();
        priorityDict.Clear();
        skillConditionDict.Clear();
        conditionBoolDict.Clear();
    }

    /// <summary>
    /// 删除技能
    /// </summary>
    public void Remove(Skill skill)
    {
        if (skillConditionDict.ContainsKey(skill))
        {
            // A condition is dropped only if no other skill in skillList still uses it.
            for (int i = 0; i < skillConditionDict[skill].Count; i++)
            {
                // count is the number of other skills that use this condition; the break stops one
                // skill from being counted twice.
                int count = 0;
                for (int j = 0; j < skillList.Count; j++)
                {
                    for (int k = 0; k < skillConditionDict[skillList[j]].Count; k++)
                    {
                        if (skillList[j] != skill && skillConditionDict[skill][i] == skillConditionDict[skillList[j]][k])
                        {
                            count++;
                            break;
                        }
                    }
                }
                if (count == 0)
                {
                    if (normalConditionList.Contains(skillConditionDict[skill][i]))
                    {
                        normalConditionList.Remove(skillConditionDict[skill][i]);
                    }
                    if (fixedConditionList.Contains(skillConditionDict[skill][i]))
                    {
                        fixedConditionList.Remove(skillConditionDict[skill][i]);
                    }
                    if (conditionBoolDict.ContainsKey(skillConditionDict[skill][i]))
                    {
                        conditionBoolDict.Remove(skillConditionDict[skill][i]);
                    }
                }
            }
        }
        // The rest of the removal runs whether or not the skill had conditions, and it also drops
        // the skill from the pending queue.
        if (castTimeDict.ContainsKey(skill))
        {
            castTimeDict.Remove(skill);
        }
        if (priorityDict.ContainsKey(skill))
        {
            priorityDict.Remove(skill);
        }
        if (skillList.Contains(skill))
        {
            skillList.Remove(skill);
        }
        if (skillCastList.Contains(skill))
        {
            skillCastList.Remove(skill);
        }
        if (skillConditionDict.ContainsKey(skill))
        {
            skillConditionDict.Remove(skill);
        }
    }
}

/// <summary>
/// 条件结构
/// 将条件和该条件类型绑定
/// </summary>
public struct ConditionStruct
{
    /// <summary>
    /// The delegate is also a dictionary key, so delegates that compare equal (same method and
    /// target) share one latched result and one reset.
    /// </summary>
    public SkillCaster.Condition condition;
    public ConditionType type;

    public ConditionStruct(SkillCaster.Condition condition, ConditionType type)
    {
        this.condition = condition;
        this.type = type;
    }
}

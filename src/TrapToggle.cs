/*
 * Extends the toggle's start-up and retrieve steps, each after the base behavior runs: start-up
 * also starts every trap in openTraps, and retrieve also retracts every trap in closeTraps.
 */
using UnityEngine;

/// <summary>
/// 伸出间隙陷阱
/// </summary>
[DisallowMultipleComponent]
public class TrapToggle : TriggerToggle {
    /// <summary>
    /// 启动的陷阱
    /// </summary>
    [SerializeField]
    private NeedleLurker[] openTraps;
    /// <summary>
    /// 关闭的陷阱
    /// </summary>
    [SerializeField]
    private NeedleLurker[] closeTraps;

    protected override void TargetsStartUp()
    {
        base.TargetsStartUp();
        for (int i = 0; i < openTraps.Length; i++)
        {
            openTraps[i].StartUp();
        }
    }

    protected override void TargetsRetrieve()
    {
        base.TargetsRetrieve();
        for (int i = 0; i < closeTraps.Length; i++)
        {
            closeTraps[i].Retrieve();
        }
    }
}

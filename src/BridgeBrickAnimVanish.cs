using UnityEngine;

/// <summary>
/// 砖块消失动画效果
/// </summary>
public class BridgeBrickAnimVanish : StateMachineBehaviour
{
}

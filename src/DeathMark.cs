using UnityEngine;

/// <summary>
/// 死亡标记，标出玩家曾经死亡的位置（由PlayerController.GenerateDeathMarks生成和复用）
/// </summary>
[AddComponentMenu("孤独星球/生物/玩家角色/死亡标记")]
public class DeathMark : MonoBehaviour
{
    /// <summary>
    /// 标记放下或移动后，用它检测标记所在的区域；可以不设置
    /// </summary>
    [Tooltip("标记放下或移动后，用它检测标记所在的区域")]
    public AreaDetectUnit areaUnit;
}

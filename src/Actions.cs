using UnityEngine;

/// <summary>
/// 角色共用的动作
/// </summary>
public static class Actions
{
    /// <summary>
    /// 视野检测：目标在距离内、在朝向两侧各 angle/2 之内且没有被遮挡时返回目标的位置，
    /// 否则返回 ConstVectorValue_Vector2.
    /// </summary>
    /// <param name="self">检测者</param>
    /// <param name="target">目标，按它的标签识别</param>
    /// <param name="distance">检测距离</param>
    /// <param name="angle">视野角度</param>
    /// <param name="facing">朝向</param>
    /// <param name="n">最多查看的碰撞体数量</param>
    /// <param name="layerMask">目标所在的层</param>
    public static Vector2 DetectView(Component self, GameObject target, float distance, float angle, Vector2 facing, int n, int layerMask)
    {
        Vector2 selfPos = self.transform.position;
        Collider2D[] colliders = Physics2D.OverlapCircleAll(selfPos, distance, layerMask);
        for (int i = 0; i < colliders.Length && i < n; i++)
        {
            if (colliders[i].transform.tag != target.tag)
            {
                continue;
            }
            Vector2 targetPos = colliders[i].transform.position;
            Vector2 vectorPos = targetPos - selfPos;
            // The first hit along the line to the target decides visibility. The line is tested
            // against the target's layers and layer 11 (2048), so 1024 gives the mask 3072.
            RaycastHit2D[] raycastHit2Ds = Physics2D.RaycastAll(selfPos, vectorPos, 20f, layerMask | 2048);
            if (raycastHit2Ds.Length != 0 && raycastHit2Ds[0].collider != null && raycastHit2Ds[0].transform.tag != target.tag)
            {
                return ConstValues.ConstVectorValue.ConstVectorValue_Vector2;
            }
            // One degree is taken off the half-angle, so with angle 180 the target must be within
            // 89 degrees of the facing.
            if (Vector2.Angle(facing, vectorPos) <= angle / 2 - 1)
            {
                return targetPos;
            }
            // Only the first collider of the target is looked at.
            return ConstValues.ConstVectorValue.ConstVectorValue_Vector2;
        }
        return ConstValues.ConstVectorValue.ConstVectorValue_Vector2;
    }
}

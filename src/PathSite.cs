using UnityEngine;

/// <summary>
/// 路径站点
/// </summary>
[DisallowMultipleComponent]
public class PathSite : MonoBehaviour
{
    /// <summary>
    /// 停留时间
    /// </summary>
    public float stayTime;
    /// <summary>
    /// 速度
    /// </summary>
    public float speed;
}

using UnityEngine;

/// <summary>
/// 资源加载：从Resources加载预制体并实例化，返回场景中的实例
/// </summary>
public static class ResLoad
{
    /// <summary>
    /// Returns the new instance of the prefab called name, or null when Resources has none.
    /// </summary>
    public static GameObject Load(string name)
    {
        GameObject prefab = Resources.Load<GameObject>(name);
        if (prefab == null)
        {
            return null;
        }
        return Object.Instantiate(prefab);
    }

    public static GameObject Load(GameObject prefab, Vector3 pos, Quaternion rot)
    {
        return Object.Instantiate(prefab, pos, rot);
    }
}

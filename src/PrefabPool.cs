using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 子弹、炸弹的对象池：按预制体名字存放实例，移除时只是隐藏，创建时优先复用隐藏的实例
/// </summary>
public static class PrefabPool
{
    /// <summary>
    /// Instances by prefab name, active or not; destroyed ones (e.g. after a scene load) are
    /// dropped when the name is next looked up.
    /// </summary>
    private static Dictionary<string, List<GameObject>> pool = new Dictionary<string, List<GameObject>>();
    /// <summary>
    /// The prefab each name was first created from, to clone when no hidden instance is left.
    /// </summary>
    private static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    public static GameObject Create(GameObject prefab, Vector2 pos, Quaternion rot)
    {
        string name = PrefabName(prefab.name);
        prefabs[name] = prefab;
        GameObject go = TakeHidden(name);
        if (go == null)
        {
            go = Object.Instantiate(prefab, pos, rot);
            Instances(name).Add(go);
        }
        else
        {
            go.transform.position = pos;
            go.transform.rotation = rot;
            go.SetActive(true);
        }
        return go;
    }

    /// <summary>
    /// The name may be that of a live instance, "Bullet(Clone)", which means the prefab "Bullet".
    /// Without a hidden instance a new one is cloned from the prefab last seen under that name,
    /// else from Resources; null when neither has it.
    /// </summary>
    public static GameObject Create(string name)
    {
        name = PrefabName(name);
        GameObject go = TakeHidden(name);
        if (go != null)
        {
            go.SetActive(true);
            return go;
        }
        GameObject prefab;
        if (!prefabs.TryGetValue(name, out prefab) || prefab == null)
        {
            prefab = Resources.Load<GameObject>(name);
        }
        if (prefab == null)
        {
            return null;
        }
        go = Object.Instantiate(prefab);
        Instances(name).Add(go);
        return go;
    }

    /// <summary>
    /// Hides the object instead of destroying it; an object the pool did not create (e.g. placed
    /// in the scene) is taken in under its prefab name.
    /// </summary>
    public static void Remove(GameObject go)
    {
        List<GameObject> list = Instances(PrefabName(go.name));
        if (!list.Contains(go))
        {
            list.Add(go);
        }
        go.SetActive(false);
    }

    private static GameObject TakeHidden(string name)
    {
        List<GameObject> list = Instances(name);
        list.RemoveAll(item => item == null);
        return list.Find(item => !item.activeSelf);
    }

    private static List<GameObject> Instances(string name)
    {
        List<GameObject> list;
        if (!pool.TryGetValue(name, out list))
        {
            list = new List<GameObject>();
            pool.Add(name, list);
        }
        return list;
    }

    /// <summary>
    /// Unity names a clone "&lt;name&gt;(Clone)", and a clone of a clone "&lt;name&gt;(Clone)(Clone)".
    /// </summary>
    private static string PrefabName(string name)
    {
        return name.Replace("(Clone)", string.Empty);
    }
}

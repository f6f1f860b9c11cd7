/*
 * Backs GameLoadSave with PlayerPrefsSecurity, passing each value straight through under its id. A
 * Transform is stored as its instance id. Loading one scans the active Transforms for that id, so
 * it resolves only while the same object instance exists, and otherwise logs an error.
 */
using UnityEngine;


public class PlayerPrefLoadSave : GameLoadSave {

    public override void Load(string id, ref int value)
    {
        value = PlayerPrefsSecurity.GetInt(id);
    }

    public override void Load(string id, ref bool value)
    {
        value = PlayerPrefsSecurity.GetBool(id);
    }

    public override void Load(string id, ref Vector3 value)
    {
        value = PlayerPrefsSecurity.GetVector3(id);
    }

    public override void Load(string id, ref string value)
    {
        value = PlayerPrefsSecurity.GetString(id);
    }

    public override void Load(string id, ref Transform value)
    {
        var instanceId = PlayerPrefsSecurity.GetInt(id);

        // FindObjectsOfType returns only active objects, so an inactive target is not found.
        foreach (var t in GameObject.FindObjectsOfType<Transform>())
        {
            if (t.GetInstanceID().Equals(instanceId))
            {
                value = t;
                return;
            }
        }
        // When nothing matches, value keeps whatever it held before the call.
        Debug.LogError("未找到对应的Transform目标");
    }

    public override void Load(string id, ref Vector2 value)
    {
        value = PlayerPrefsSecurity.GetVector2(id);
    }

    public override void Load(string id, ref float value)
    {
        value = PlayerPrefsSecurity.GetFloat(id);
    }

    public override void Save(string id, Vector2 value)
    {
        PlayerPrefsSecurity.SetVector2(id, value);
    }

    public override void Save(string id, bool value)
    {
        PlayerPrefsSecurity.SetBool(id, value);
    }

    public override void Save(string id, Vector3 value)
    {
        PlayerPrefsSecurity.SetVector3(id, value);
    }

    public override void Save(string id, string value)
    {
        PlayerPrefsSecurity.SetString(id, value);
    }

    public override void Save(string id, float value)
    {
        PlayerPrefsSecurity.SetFloat(id, value);
    }

    public override void Save(string id, int value)
    {
        PlayerPrefsSecurity.SetInt(id, value);
    }

    public override void Save(string id, Transform value)
    {
        // Only the instance id is kept. The object itself is found again by the matching Load
        // overload.
        PlayerPrefsSecurity.SetInt(id, value.GetInstanceID());
    }
}

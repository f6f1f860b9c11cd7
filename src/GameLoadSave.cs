/*
 * Abstract persistence contract: values are written and read back under a string id, with one Save
 * and one Load overload per type. Load fills a ref argument, so an implementation can leave the
 * caller's value as it was, as PlayerPrefLoadSave does for a Transform it cannot find.
 */
using UnityEngine;

public abstract class GameLoadSave {

    public abstract void Save(string id, int value);
    public abstract void Save(string id, float value);
    public abstract void Save(string id, Vector2 value);
    public abstract void Save(string id, Vector3 value);
    public abstract void Save(string id, string value);
    public abstract void Save(string id, bool value);
    public abstract void Save(string id, Transform value);

    public abstract void Load(string id, ref bool value);
    public abstract void Load(string id, ref int value);
    public abstract void Load(string id, ref float value);
    public abstract void Load(string id, ref string value);
    public abstract void Load(string id, ref Vector2 value);
    public abstract void Load(string id, ref Vector3 value);
    public abstract void Load(string id, ref Transform value);

}

/// <summary>
/// Contract for creating and restoring entries that are keyed by a string name.
/// </summary>
public interface IMementoAction
{
    void CreateMem(string name);

    void RestoreMem(string name);
}

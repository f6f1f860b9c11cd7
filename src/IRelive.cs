/// <summary>
/// Contract with one parameterless method, Relive, for implementers to define.
/// </summary>
public interface IRelive
{
    void Relive();
}

/*
 * Contract with a parameterless Absord step and a Release that takes a Unity Transform.
 */
using UnityEngine;

public interface IRedirection
{
    void Absord();
    void Release(Transform pos);
}

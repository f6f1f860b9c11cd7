/*
 * Carries an explosion's source transform and target Base, passed to receivers through the nested
 * Bomb interface.
 */
using UnityEngine;
public class BombOrigin
{
    public Transform origin;
    public Base targetBase;

    public BombOrigin(Transform Origin, Base TargetBase)
    {
        this.origin = Origin;
        this.targetBase = TargetBase;
    }
}

public class InterfaceBomb
{
    public interface Bomb
    {
        void Bomb(float damage, BombOrigin origin);
    }
}

/*
 * Attack state that only caches its subject as a PlayerController.
 */
using UnityEngine;

public class PlayerAttackState : FiniteState
{
    private PlayerController self;
    private Vector2 moveDir;

    public override void Init() 
    {
        self = subject as PlayerController;
    }
}

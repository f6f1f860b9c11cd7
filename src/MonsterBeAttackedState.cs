/*
 * Declares an empty MonsterState subclass that a fight state machine uses as its global state.
 */
using UnityEngine;

public class MonsterBeAttackedState :MonsterState {   
}

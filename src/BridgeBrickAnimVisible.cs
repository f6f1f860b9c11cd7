/*
 * Empty animator state behaviour: it can sit on a state but adds no logic.
 */
using UnityEngine;

public class BridgeBrickAnimVisible : StateMachineBehaviour
{
}

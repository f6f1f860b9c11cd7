/*
 * Plays a BridgeBrick's appear or disappear animation from a message and leaves its collider
 * alone. "normal" plays the animated version, "immedient" jumps straight to the visible or hidden
 * state, and any other text does nothing.
 */
using UnityEngine;

public class BridgeBrickView
{
    private BridgeBrick brick;
    public BridgeBrickView(BridgeBrick brick)
    {
        this.brick = brick;
    }

    public void EmergeAnim(object msg)
    {
        switch (msg.ToString())
        {
            case "normal":
                brick.anim.SetTrigger(ConstValues.MechanismAnimationName.BRIDGEBRICK_EMERGE);
                break;
            case "immedient":
                brick.anim.SetTrigger(ConstValues.MechanismAnimationName.BRIDGEBRICK_VISIBLE);
                break;
            default:
                break;
        }
    }

    public void VanishAnim(object msg)
    {
        // msg is cast here, so it must be a string or null (null falls to default). EmergeAnim
        // instead matches on msg.ToString().
        switch ((string)msg)
        {
            case "immedient": 
                brick.anim.SetTrigger(ConstValues.MechanismAnimationName.BRIDGEBRICK_HIDDEN);
                break;
            case "normal":
                brick.anim.Play(ConstValues.MechanismAnimationName.BRIDGEBRICK_VANISH);
                break;
            default:
                break;
        }
    }
}

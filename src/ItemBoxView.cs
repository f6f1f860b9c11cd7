/*
 * Turns box events into Animator parameter changes. ItemBox creates it in Awake, which activates
 * the animator object. BindAnim, LandAnim and LiftAnim do nothing when there is no animator.
 * DeathAnim, FallAnim and ReliveAnim use the animator without checking.
 */
using UnityEngine;

public class ItemBoxView
{
    private ItemBox itembox;
    public ItemBoxView(ItemBox itembox)
    {
        this.itembox = itembox;
        BindAnim();
    }
    public void BindAnim()
    {
        if (!itembox.anim)
        {
            return;
        }
        itembox.anim.gameObject.SetActive(true);
    }
    public void DeathAnim()
    {
        itembox.anim.StopPlayback();
        itembox.anim.SetBool(ConstValues.MechanismAnimationName.IS_DEATH, true);
    }
    public void LandAnim()
    {

        if (itembox.anim)
        {
            itembox.anim.SetBool(ConstValues.MechanismAnimationName.IS_LINKING, false);
        }
    }
    public void LiftAnim()
    {

        if (itembox.anim)
        {
            itembox.anim.SetBool(ConstValues.MechanismAnimationName.IS_LINKING, true);
        }
    }
    public void FallAnim()
    {
        itembox.anim.SetBool(ConstValues.MechanismAnimationName.IS_DROPING, true);
        SpriteRenderer render = itembox.anim.GetComponent<SpriteRenderer>();
        // The same sorting change as the Death state's fall ending, so the box draws under the
        // floor.
        render.sortingLayerName = "Ground";
        render.sortingOrder = -1;
    }
    public void ReliveAnim()
    {
        // Clears every flag and fires the relive trigger, so the animator can leave a death or
        // fall pose.
        itembox.anim.SetBool(ConstValues.MechanismAnimationName.IS_DEATH, false);
        itembox.anim.SetTrigger(ConstValues.MechanismAnimationName.IS_RELIVE);
        itembox.anim.SetBool(ConstValues.MechanismAnimationName.IS_LINKING, false);
        itembox.anim.SetBool(ConstValues.MechanismAnimationName.IS_DROPING, false);
    }
}

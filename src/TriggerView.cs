/*
 * Plays a trigger's on and off animations through the Animator triggers toOn and toOff, doing
 * nothing without an Animator.
 */
using UnityEngine;
//视图
public class TriggerView
{
	Trigger trigger;
	public TriggerView(Trigger trigger)
	{
		this.trigger = trigger;
	}

	#region TriggerAnim

	public void TriggerOnAnim()
	{
		if(trigger.anim!=null) {
			trigger.anim.SetTrigger("toOn");
		}
	
	}

	public void TriggerOffAnim()
	{
		if(trigger.anim!=null) {
			trigger.anim.SetTrigger("toOff");
		}
	}

	#endregion
}

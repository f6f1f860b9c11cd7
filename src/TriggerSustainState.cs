/*
 * Keeps a trigger on only while tagged objects are inside it. Entry turns it on through the inEvt
 * subscription, and each Update turns it off once the inside count drops to zero.
 */
using UnityEngine;

//持续激活类型状态

public class TriggerSustainState:FiniteState
{
	private Trigger self;


	public TriggerSustainState()
	{
	}
	
	public override void Init()
	{
		self = subject as Trigger;
		self.type = Trigger.TriggerType.Sustained;
		self.inEvt += Entry;
	}
	
	public override void Exit()
	{
		self.inEvt -= Entry;
	}

	public override void Update()
	{
		if(self.InsideCount == 0 && self.IsTriggerOn) {
			self.ChangeState(Trigger.SwitchState.TriggerOff);
		}
	}

	private void Entry()
	{
		if(self.InsideCount > 0 && !self.IsTriggerOn) {
			self.ChangeState(Trigger.SwitchState.TriggerOn);
		}
	}
}

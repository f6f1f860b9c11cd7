/*
 * Switches a trigger on or off in response to effects. Area-detect effects add or remove tagged
 * transforms from aboveObjects, bomb effects force it on, and every effect is also passed on to
 * affectEvt listeners. typeSm holds the behaviour chosen by type and is ticked each Update, while
 * switchSm holds the on/off state entered through StartUp, Retrieve or the type states. Its
 * memento stores flags, type and position under keys built from the inherited id, and Relive rolls
 * back to the init snapshot taken in Start.
 */
using UnityEngine;
using System.Collections.Generic;
//触发器 
[DisallowMultipleComponent]
[AddComponentMenu("孤独星球/机关/触发器/触发器")]
public class Trigger : Mechanism, Immersion.IEffect, IRelive
{
#region Attributes

	public enum TriggerType
	{
		/// <summary>
		/// Numbering starts at 1, so Instant is 2 and Duration is 3. These ints are what CreateMem
		/// stores and RestoreMem casts back.
		/// </summary>
		Sustained=1,
		Instant,
		Duration
	}

	public enum SwitchState
	{
		TriggerOn,
		TriggerOff,
		LogicOff,
		ViewOff
	}

	public Animator anim;
	private bool isTriggerOn; //触发器是否被触发
	private bool isRetrievable;

	[HideInInspector]
	public SwitchState switchState;
	
	[Tooltip("触发器类型")]
	public TriggerType type = TriggerType.Instant;
	
	[Tooltip("时间触发器的开始时长")]
	public float duration;
	
	[HideInInspector]
	public float realDuration;
	private bool isDurationCountdown;
	
	
	[Tooltip("可以激活触发器的物体标签")]
	public string[] targetTag;
	
	private StateMachine typeSm;
	private StateMachine switchSm;
	
	//update use
	private List<Transform> aboveObjects = new List<Transform> (); //位于触发器之上的物体


	public TriggerView view;
	
	[HideInInspector]
	public TriggerAudioUnit audio;

	public event Immersion.AffectFunc affectEvt;
	public VoidFunc onEvt;
	public VoidFunc offEvt;
	public VoidFunc inEvt;
	public VoidFunc outEvt;

	#endregion

	#region Properties
	public bool IsTriggerOn 
	{
	get{ return isTriggerOn; } 
	set{ isTriggerOn = value;}     
	}

	public bool IsRetrievable
	{
		get{ return isRetrievable;}
	}  

	public int InsideCount
	{
		get{ return aboveObjects.Count;}
	}

	#endregion

	protected override void Awake()
	{
		base.Awake();
		// The view and both machines are built in Awake so Start can switch the type state right
		// away.
		view= new TriggerView(this);
		typeSm = new StateMachine(this);
		switchSm = new StateMachine(this);
	}

	protected void Start()
	{
		audio = GetComponentInChildren<TriggerAudioUnit>();
		UpdateZAxis();
		// Entering the type state runs its Init, so handlers such as the sustain state's inEvt
		// subscription exist before the init snapshot is taken.
		ChangeState(type); //触发器类型
		CreateMem("init");
	}
	
	void Update()
	{
		// Retrievability is recomputed before the type state runs, so both the state and
		// TriggerToggle see this frame's value.
		if(InsideCount>0)
		{
			isRetrievable=false;
		}
		else
		{
			isRetrievable=true;
		}    
		typeSm.Update ();
	}
	
	public void StartUp()
	{
		ChangeState(SwitchState.TriggerOn);
	}
	
	public void Retrieve()
	{
		ChangeState(SwitchState.TriggerOff);
	}

	public void Relive()
	{
		// Restores flags, position and type state, replays the animation matching the restored
		// flag, then stops coroutines and sound.
		RestoreMem("init");
		if(isTriggerOn) {
			view.TriggerOnAnim();
		}else {
			view.TriggerOffAnim();
		}
		StopAllCoroutines();
		if(audio){
			audio.Stop();
		}
	}

	#region Memento

	public override void CreateMem(string name)
	{
		base.CreateMem(name);
		GameManager.Instance.archive.Save(id+ "_Trigger_isTriggerOn", isTriggerOn);
		GameManager.Instance.archive.Save(id+ "_Trigger_type", (int)type);
		GameManager.Instance.archive.Save(id+ "_Trigger_realDuration", realDuration);
		GameManager.Instance.archive.Save (id+ "_Trigger_isDruationCountdown", isDurationCountdown);
		
		GameManager.Instance.archive.Save(id+ "_Trigger_pos", transform.position);
	}
	
	public override void RestoreMem(string name)
	{
		base.RestoreMem(name);
		GameManager.Instance.archive.Load(id+ "_Trigger_isTriggerOn", ref isTriggerOn);
		GameManager.Instance.archive.Load(id+ "_Trigger_realDuration", ref realDuration);
		GameManager.Instance.archive.Load(id+ "_Trigger_isDruationCountdown",ref isDurationCountdown);
		int t=0;
		GameManager.Instance.archive.Load(id+ "_Trigger_type", ref t);
		type=(TriggerType)t;
		
		Vector3 pos=Vector3.zero;
		GameManager.Instance.archive.Load(id+ "_Trigger_pos", ref pos);
		transform.position = pos;
		// Re-entering the type state exits the current one first, so its event subscriptions are
		// removed before Init adds them again.
		ChangeState(type);
	}

	#endregion
	#region State
	public void ChangeState(TriggerType type)
	{
		switch (type)
		{
		case TriggerType.Sustained:
			typeSm.SwitchTo<TriggerSustainState>();
			break;
		case TriggerType.Instant:
			typeSm.SwitchTo<TriggerInstantState>();
			break;
		case TriggerType.Duration:
			typeSm.SwitchTo<TriggerDurationState>(); 
			break;
		default:
			break;
		}
	}
	
	public void ChangeState(SwitchState state)
	{
		switch (state)
		{
		case SwitchState.TriggerOn:
			switchSm.SwitchTo<TriggerOnState>();
			break;
		case SwitchState.TriggerOff:
			switchSm.SwitchTo<TriggerOffState>();
			break;
		case SwitchState.LogicOff:
			switchSm.SwitchTo<TriggerLogicOffState>();
			break;
		case SwitchState.ViewOff:
			switchSm.SwitchTo<TriggerViewOffState>();
			break;
		default:
			break;
		}
	}
	
	#endregion

	public void Affect (Immersion.EffectType type, Immersion.EffectData data)
	{
		// Only AreaDetect and Bomb change this trigger; other effect types reach only the
		// affectEvt listeners.
		switch(type){
		case Immersion.EffectType.AreaDetect:
			AffectAreaDetect(data as AreaDetectEffectData);
			break;
		case Immersion.EffectType.Bomb:
			AffectBomb(data as BombEffectData);
			break;
		}

		if(affectEvt!=null){
			affectEvt(type,data);
		}
	}

	//炸弹特殊效果
	private void AffectBomb (BombEffectData data)
	{
		if(!IsTriggerOn)
		{
			ChangeState(Trigger.SwitchState.TriggerOn);
		}
	}

	//区域探测特殊效果
	private void AffectAreaDetect (AreaDetectEffectData data)
	{
		if (data.isEnter)
		{
			if(Immersion.Components.CompareTags(data.transform, targetTag))
			{  
				// Entries are not deduplicated. A transform that enters twice counts twice in
				// InsideCount, and each exit removes one entry.
				aboveObjects.Add(data.transform);
				if(inEvt!=null)
				{
					inEvt.Invoke();
				}
			}
		} 
		else
		{
			if(Immersion.Components.CompareTags(data.transform, targetTag))
			{
				aboveObjects.Remove(data.transform);
				if(outEvt!=null)
				{
					outEvt.Invoke();
				}
			}
		}
	}
}

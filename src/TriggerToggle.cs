/*
 * Watches a group of Trigger components every frame and fires start-up or retrieve target events
 * depending on whether all of them are on. DetectTriggers starts in OnEnable and picks a detector
 * by type. Plain types need every trigger on; sequence types also need the triggers to have turned
 * on in array order, recorded in orderList. Instant and Sequence fire once, while the sustained
 * types follow the group on and off.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

//反转 初始一直开启 打开关卡物件
[DisallowMultipleComponent]
public class TriggerToggle : MonoBehaviour, IMementoAction
{
	//如果打开触发器 执行触发器关闭时的事件 
	[SerializeField]
	private bool inverse;

	//触发器类型
	[SerializeField]
	private ToggleType type;

	//目标触发器数组
	[SerializeField]
	private Trigger[] triggers;
	
	private bool isAllTriggersOn;
	
	private bool isTargetsOn;

	[SerializeField]
	private UnityEvent targetStartUp;
	[SerializeField]
	private Target[] targetGroupStartUp;

	[SerializeField]
	private UnityEvent targetRetrieve;
	[SerializeField]
	private Target[] targetGroupRetrieve;

	//顺序开关按达到顺序的顺序列表 按顺序打开触发器后 记录顺序列表
	private readonly List<Trigger> orderList = new List<Trigger> ();

	private Coroutine detectTriggersCor;

	[System.Serializable]
	private struct Target
	{
		public UnityEvent targetMethod;
		public GameObject[] duplicaters;
		/// <summary>
		/// After the UnityEvent runs, each persistent listener's method name is sent without
		/// arguments to every duplicater. Two listeners and three duplicaters give six messages.
		/// </summary>
		public void Invoke()
		{
			targetMethod.Invoke();
			for(int i=0;i<targetMethod.GetPersistentEventCount();i++)
			{
				for(int j=0;j<duplicaters.Length;j++)
				{
					duplicaters[j].SendMessage(targetMethod.GetPersistentMethodName(i));
				}
			}
		}
	}

	void OnEnable()
	{
		detectTriggersCor = StartCoroutine (DetectTriggers ());	
	}

	void Start()
	{
		if (!gameObject.activeInHierarchy) {
			return;
		}

		CreateMem ("init");
	}

	//	用于物体消亡
	public void RetrieveAllTriggers()
	{
		StartCoroutine (PollTriggersRetrievable ());
	}

	IEnumerator PollTriggersRetrievable ()
	{
		while (true) 
		{
			// Checks once per frame, starting next frame, until no trigger has anything inside,
			// then retrieves them all. An empty array ends after one frame with no calls.
			yield return null;

			byte count = 0;

			int triggerCount = triggers.Length;

			for(int i = 0;i<triggerCount;i++)
			{
				if(triggers[i].IsRetrievable)
				{
					count ++;
				}
			}

			if(count == triggerCount)
			{
				for(int i=0;i<triggerCount;i++)
				{
					triggers[i].Retrieve();
				}
			
				yield break;
			}
		}
	}

	IEnumerator DetectTriggers ()
	{
		while (true) {
			if (type == ToggleType.Sequence || type == ToggleType.SustainedSequence) { //顺序开关
				DetectSequence ();
			} else {
				DetectNormal ();
			}

			// Instant and Sequence stop watching after firing. Sustained types fire only when
			// isTargetsOn changes, so events are not repeated every frame.
			if (isAllTriggersOn) { 
				if (type == ToggleType.Instant || type == ToggleType.Sequence) {
					TargetsStartUp ();
					yield break;
				}
				
				if (!isTargetsOn) {
					TargetsStartUp ();
				}
			} else if (type == ToggleType.Sustained || type == ToggleType.SustainedSequence) {
				if (isTargetsOn) {
					TargetsRetrieve ();
				}
			}

			yield return null;
		}
	}

	private void DetectNormal ()
	{
		for (int i=0; i<triggers.Length; i++) {
			if (!triggers [i].IsTriggerOn) {
				isAllTriggersOn = false;
				return;
			}
		}

		// An empty trigger array counts as all on.
		isAllTriggersOn = true;


	}

	private void DetectSequence ()
	{			
		DetectSequenceAfterAllActive ();
		DetectTriggerRetrieve ();
	}
	
	private void DetectTriggerRetrieve ()
	{
		// Acts only after a full but out-of-order sequence. Once every trigger is empty, all are
		// switched off and orderList is cleared so the sequence starts over.
		if (isAllTriggersOn) {
			return;
		}
		
		if (orderList.Count != triggers.Length) {
			return;
		}
		
		var retrievedCount = (byte)0;
		for (int i = 0; i < triggers.Length; i ++) {
			if (triggers [i].IsRetrievable) {
				retrievedCount ++;
			}
		}
		
		if (retrievedCount == triggers.Length) {
			for (int i = 0; i < orderList.Count; i ++) {
				orderList [i].Retrieve ();
			}
			orderList.Clear ();
		}
	}

	private void DetectSequenceAfterAllActive ()
	{
		// Triggers are scanned in array order, so several that turn on in the same frame are
		// appended in array order. One that turns off leaves the list.
		for (short i = 0; i < triggers.Length; i ++) {
			if (orderList.Count == triggers.Length) {
				break;
			}
			
			if (triggers [i].IsTriggerOn) {
				if (!orderList.Contains (triggers [i])) {
					orderList.Add (triggers [i]);
				}
			} else if (orderList.Contains (triggers [i])) { //若没有触发则退出列表 若已在列表中则移除触发器 
				orderList.Remove (triggers [i]);
			}
		}
		
		var orderCount = 0;
		// Success needs orderList to match triggers slot by slot. If A, B, C turn on as B, A, C,
		// only C matches, so the count is 1 of 3.
		if (orderList.Count == triggers.Length) {
			for (int i = 0; i < triggers.Length; i ++) {
				if (triggers [i] == orderList [i] && triggers [i].IsTriggerOn) { //当完完整整按顺序全打开
					orderCount ++;
				}
			}
		}
		
		isAllTriggersOn = orderCount == triggers.Length;
	}

	private void DetectSequenceFailInstant ()
	{
		var onCount = (byte)0;
		var maxTriggerIndex = (short)-1;
		for (short i = 0; i < triggers.Length; i ++) { //{0}为符合条件的数目 {1}浮标机关的key 若机关已打开则变为目前的key
			if (triggers [i].IsTriggerOn) {
				onCount++;
				maxTriggerIndex = i;
			}
		}
		
		for (short i = maxTriggerIndex; i >= 0; i --) {
			if (!triggers [i].IsTriggerOn) { //若有机关处于激活状态 {1}是从浮标机关的key到0  {跳出}
				isAllTriggersOn = false;
				for (int k = 0; k < triggers.Length; k ++) {
					triggers [k].Retrieve ();  //{2}遍历所有的机关 关闭
				}
				return;
			}
		}
		
		if (onCount == triggers.Length) { //若是符合条件个数等于总数 开门
			isAllTriggersOn = true;
		}
	}
	
	
	//所有的机关触发后执行的操作
	protected virtual void TargetsStartUp() //门  开门
	{
		isTargetsOn = true;
		targetStartUp.Invoke ();
		for (int i = 0; i < targetGroupStartUp.Length; i ++) {
			targetGroupStartUp[i].Invoke();
		}
	}
	
	//若有一个机关无效 或者开启时反转 所有的物体恢复
	protected virtual void TargetsRetrieve()
	{
		isTargetsOn = false;
		targetRetrieve.Invoke ();
		for (int i = 0; i < targetGroupRetrieve.Length; i ++) {
			targetGroupRetrieve[i].Invoke();
		}
	}

	#region  Memento，IRelive
	public void Relive ()
	{
		if (!gameObject.activeInHierarchy) {
			return;
		}

		RestoreMem ("init");
		if (detectTriggersCor != null) {
			StopCoroutine (detectTriggersCor);
		}
		// If the object was deactivated before the frame ends, reactivating it lets OnEnable start
		// the watcher instead.
		Immersion.Components.WaitEndOfFrame (this, delegate {
			if (gameObject.activeSelf) {
				detectTriggersCor = StartCoroutine (DetectTriggers ());					
			} else {
				gameObject.SetActive (true);
			}
		});
	}

	public void CreateMem (string name)
	{
		// Keys join the snapshot name with this component's instance id, so toggles and snapshots
		// stay apart. Only the two flags are saved, not orderList.
		string id = name + "_" + GetInstanceID ();
		GameManager.Instance.archive.Save (id + "_TriggerToggle_isAllTriggersOn", isAllTriggersOn);
		GameManager.Instance.archive.Save (id + "_TriggerToggle_isTargetsOn", isTargetsOn);
	}

	public void RestoreMem (string name)
	{
		string id = name + "_" + GetInstanceID ();
		GameManager.Instance.archive.Load (id + "_TriggerToggle_isAllTriggersOn", ref isAllTriggersOn);
		GameManager.Instance.archive.Load (id + "_TriggerToggle_isTargetsOn", ref isTargetsOn);
	}
	#endregion
}

using System.Collections.Generic;
using UnityEngine;

public class StateMachine
{
	private FiniteState state;
	private MonoBehaviour subject;
	private Stack<FiniteState> pushdown = new Stack<FiniteState>();

	public StateMachine(MonoBehaviour subject)
	{
		this.subject = subject;
	}

	public void SwitchTo<T>()where T :FiniteState,new()
	{
		if (state != null) {
			// Exit runs before the new state is built, so the old state ends before the new one
			// starts.
			state.Exit ();
		}
		var tmpState = new T ();
		if (tmpState.isBackEnable) {
			// The first push may hold null when no state existed before.
			pushdown.Push (state);
		} else {
			pushdown.Clear ();
		}
		state = tmpState;
		state.subject = subject;
		state.Init ();
	}


	public void Back()
	{
		// The first state has only the null pushed before it to go back to, so it stays.
		if (state.isBackEnable && pushdown.Peek () != null) {
			state.Exit ();
			// Back does not call Init on the restored state.
			state = pushdown.Pop ();
			Debug.Log(state);
		} else {
			Debug.Log("不要在处于不能返回的状态中调用Back");
		}
	}

	public void Update()
	{
		if (state != null) {
			state.Update ();
		}
	}

	public void FixedUpdate()
	{
		if (state != null) {
			state.FixedUpdate ();
		}
	}
}

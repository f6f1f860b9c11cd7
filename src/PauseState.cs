using UnityEngine;

/// <summary>
/// 暂停状态：游戏时间停止，可以返回到暂停前的状态
/// </summary>
public class PauseState : FiniteState
{
	private float lastTimeScale;
	private GameManager.GameStatus lastStatus;

	public PauseState()
	{
		isBackEnable = true;
	}

	public override void Init()
	{
		lastStatus = GameManager.Instance.state;
		GameManager.Instance.state = GameManager.GameStatus.Pause;
		lastTimeScale = Time.timeScale;
		Time.timeScale = 0;
	}

	/// <summary>
	/// Back does not call Init on the state it returns to, so the time scale and status from
	/// before the pause are put back here.
	/// </summary>
	public override void Exit()
	{
		Time.timeScale = lastTimeScale;
		GameManager.Instance.state = lastStatus;
	}
}

/// <summary>
/// 暂停状态
/// </summary>
public class PauseState : FiniteState
{
	public override void Init()
	{
		// Entering records Pause as GameManager's status; no other base member is overridden.
		GameManager.Instance.state = GameManager.GameStatus.Pause;
	}
}

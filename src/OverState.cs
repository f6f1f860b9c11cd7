/// <summary>
/// 游戏结束状态
/// </summary>
public class OverState : FiniteState
{
	public override void Init()
	{
		// Entering marks GameManager's status as Over; this class overrides nothing else.
		GameManager.Instance.state = GameManager.GameStatus.Over;
	}
}

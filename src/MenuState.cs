/// <summary>
/// 菜单状态：Menu场景已加载，由CanvasMenu开始游戏
/// </summary>
public class MenuState : FiniteState
{
	public override void Init()
	{
		// Entering this state only sets GameManager's status; nothing else is overridden.
		GameManager.Instance.state = GameManager.GameStatus.Menu;
	}
}

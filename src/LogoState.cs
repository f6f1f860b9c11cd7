/// <summary>
/// 启动后的第一个状态：显示Logo，然后进入菜单
/// </summary>
public class LogoState : FiniteState
{
	public override void Init()
	{
		GameManager.Instance.state = GameManager.GameStatus.Logo;
		// The only way into the menu. The logo stays in view while the loading mask fades in
		// over it; the menu state is entered once the Menu scene has loaded.
		GameManager.Instance.NextScene("Menu");
	}
}

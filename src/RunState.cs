/// <summary>
/// 关卡进行中的状态
/// </summary>
public class RunState : FiniteState
{
	public override void Init()
	{
		GameManager.Instance.state = GameManager.GameStatus.Run;
		// The player first, so the camera finds it in its Awake and starts on it. Each getter
		// loads its prefab only when the level has none. Saveable objects are scanned and
		// recorded by the level's LevelManager.
		PlayerController player = GameManager.Instance.Player;
		CameraControl camera = GameManager.Instance.MainCamera;
	}
}

/// <summary>
/// Loading界面的状态，在loadingSm上与当前的进度状态并行
/// </summary>
public class LoadingState : FiniteState
{
	// The loading panel itself is shown and hidden by GameManager.LoadLevelCoroutine, and
	// loadingSm is never updated, so this state has nothing of its own to do.
}

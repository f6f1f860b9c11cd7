using UnityEngine;
using Xunit;

public class GameFlowTests
{
	public GameFlowTests()
	{
		Host.Reset();
		EngineStandIn.RegisterScenes("Launch", "Menu", "Movie", "Level1");
		Build.MaskPrefab<CanvasLoading>("Canvas_Loading", "mask", false);
	}

	[Fact]
	public void LaunchGoesThroughTheLoadingMaskIntoTheMenuWithInputOffMeanwhile()
	{
		var manager = Build.Manager("Release");
		var player = Build.Player(Vector2.zero);
		EngineStandIn.RunFrames(1);
		Assert.Equal(GameManager.GameStatus.Logo, manager.state);

		var mask = Object.FindObjectOfType<CanvasLoading>();
		Assert.NotNull(mask);
		EngineStandIn.PressKey(KeyCode.RightArrow);
		EngineStandIn.RunFrames(60);
		Assert.Equal(Vector2.zero, Immersion.Inputs.GetDirection());
		Assert.Equal("Launch", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

		Assert.True(EngineStandIn.RunUntil(() => manager.state == GameManager.GameStatus.Menu, 200));
		Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.True(EngineStandIn.RunUntil(() => !mask.gameObject.activeSelf, 200));
		Assert.False(mask.isMaskReady);
		Host.NoExceptions();
	}
}

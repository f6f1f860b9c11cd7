using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class CameraTests
{
	public CameraTests()
	{
		Host.Reset();
		Build.Manager();
		Build.MaskPrefab<Canvas_CameraMask>("Canvas_CameraMask", "masks", true);
	}

	/// <summary>The level's camera rig (CameraControl with its animator, the camera below it) and the player.</summary>
	static CameraControl Rig(Vector2 player)
	{
		Build.Player(player);
		var go = Host.Inactive("Main_Camera");
		go.tag = "CameraControl";
		var control = go.AddComponent<CameraControl>();
		control.anim = go.AddComponent<Animator>();
		var camera = Build.Child(go, "Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>().orthographicSize = 7.5f;
		go.SetActive(true);
		return control;
	}

	static CameraControl.PointEvent Point(Vector2 at, float move, float stay, UnityAction reached = null)
	{
		var evt = new UnityEvent();
		if (reached != null) evt.AddListener(reached);
		var target = new GameObject("CruisePoint").transform;
		target.position = at;
		return new CameraControl.PointEvent { targetPos = target, moveDuration = move, stayTime = stay, evt = evt };
	}

	internal static bool InputOn()
	{
		var f = typeof(Immersion.Inputs).GetField("isInputEnable", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
		return (bool)f.GetValue(null);
	}

	[Fact]
	public void NormalStateEasesAfterThePlayerAndSnapsOnceClose()
	{
		var control = Rig(new Vector2(1f, 2f));
		Assert.Equal(new Vector3(1f, 2f, -10f), control.transform.position);
		EngineStandIn.RunFrames(1);

		GameObject.FindWithTag("Player").transform.position = new Vector3(9f, 6f, 0f);
		EngineStandIn.RunFrames(1);
		float x = control.transform.position.x;
		Assert.InRange(x, 1.1f, 8f);
		Assert.True(EngineStandIn.RunUntil(() => control.transform.position == new Vector3(9f, 6f, -10f), 400));
		Assert.Equal(CameraControl.CameraEffectMode.Normal, control.curEffectMode);
		Host.NoExceptions();
	}

	[Fact]
	public void MovieCruiseToursThePointsBehindBlackBordersWithInputOffThenReturns()
	{
		var control = Rig(Vector2.zero);
		var panel = Host.Inactive("Canvas_Movie");
		panel.tag = "MoviePanel";
		var border = panel.AddComponent<Animator>();
		panel.AddComponent<MoviePanel>().Set("blackBorderAnim", border);
		panel.SetActive(true);
		int reached = 0;
		var cruise = Host.Inactive("CameraCruise").AddComponent<CameraCruise>();
		cruise.Set("pointList", new[] { Point(new Vector2(6f, 0f), 1f, 1f, () => reached++), Point(new Vector2(6f, 6f), 0.5f, 0f) });
		cruise.gameObject.SetActive(true);
		EngineStandIn.RunFrames(1);

		cruise.Begin("Movie");
		EngineStandIn.RunFrames(1);
		Assert.Equal("show border", EngineStandIn.AnimatorState(border));
		Assert.Equal(CameraControl.CameraEffectMode.Cruise, control.curEffectMode);
		Assert.False(InputOn());

		EngineStandIn.RunFrames(70);                      // 1.4 s: at the first point, holding
		Assert.Equal(new Vector3(6f, 0f, -10f), control.transform.position);
		Assert.Equal(1, reached);
		EngineStandIn.RunFrames(60);                      // 2.6 s: at the second point
		Assert.Equal(new Vector3(6f, 6f, -10f), control.transform.position);
		Assert.False(InputOn());

		EngineStandIn.RunFrames(50);                      // 3.6 s: back where it began
		Assert.Equal(new Vector3(0f, 0f, -10f), control.transform.position);
		Assert.Equal("hide border", EngineStandIn.AnimatorState(border));
		Assert.Equal(CameraControl.CameraEffectMode.Normal, control.curEffectMode);
		Assert.True(InputOn());
		Host.NoExceptions();
	}

	[Fact]
	public void NoReturnCruiseEndsAtItsLastPointAndThenFollowsThePlayerAgain()
	{
		var control = Rig(Vector2.zero);
		EngineStandIn.RunFrames(1);
		control.ChangeToCruiseState(new[] { Point(new Vector2(-5f, 3f), 0.5f, 0.5f) }, CameraControl.CruiseMode.NoReturn);
		Assert.True(EngineStandIn.RunUntil(() => control.curEffectMode == CameraControl.CameraEffectMode.Normal, 200));
		Assert.Equal(new Vector3(-5f, 3f, -10f), control.transform.position);
		Assert.False(control.isCruiseReturn);
		Assert.True(InputOn());
		Assert.True(EngineStandIn.RunUntil(() => control.transform.position == new Vector3(0f, 0f, -10f), 400));
		Host.NoExceptions();
	}

	[Fact]
	public void EffectsTriggerHurtZoomShakeMaskTheMiniGameAndHoldTheStageOffset()
	{
		var control = Rig(Vector2.zero);
		EngineStandIn.RunFrames(1);
		var camera = control.camera;

		control.PlayerHurtMode();
		Assert.True(control.anim.GetBool(ConstValues.CameraAnimationName.MAINCAM_PLAYER_HURT));
		control.PlayerHurtModeExit();
		Assert.True(control.anim.GetBool(ConstValues.CameraAnimationName.MAINCAM_PLAYER_HURT_END));

		control.EffectBossSize();
		EngineStandIn.RunFrames(25);
		Assert.InRange(camera.orthographicSize, 7.6f, 9.4f);
		EngineStandIn.RunFrames(30);
		Assert.Equal(9.5f, camera.orthographicSize);
		control.EffectTipSize();
		EngineStandIn.RunFrames(55);
		Assert.Equal(5f, camera.orthographicSize);
		control.EffectNormalSize();
		EngineStandIn.RunFrames(55);
		Assert.Equal(7.5f, camera.orthographicSize);

		control.Shake();
		EngineStandIn.RunFrames(5);
		Assert.NotEqual(Vector3.zero, camera.transform.localPosition);
		EngineStandIn.RunFrames(15);
		Assert.Equal(Vector3.zero, camera.transform.localPosition);

		var mask = Object.FindObjectOfType<Canvas_CameraMask>().GetComponentInChildren<Image>().gameObject;
		control.MiniGameMode();
		Assert.Equal(CameraControl.CameraEffectMode.MiniGame, control.curEffectMode);
		Assert.False(mask.activeSelf);
		control.MiniGameModeExit();
		Assert.Equal(CameraControl.CameraEffectMode.Normal, control.curEffectMode);
		Assert.True(mask.activeSelf);

		control.stageOffset = new Vector2(2f, 1f);
		control.ChangeState(CameraControl.CameraEffectMode.Stage);
		Assert.Equal(new Vector3(2f, 1f, -10f), control.transform.position);
		GameObject.FindWithTag("Player").transform.position = new Vector3(4f, 0f, 0f);
		Assert.True(EngineStandIn.RunUntil(() => Mathf.Abs(control.transform.position.x - 6f) < 0.02f, 400));
		Assert.Equal(CameraControl.CameraEffectMode.Stage, control.curEffectMode);
		Host.NoExceptions();
	}
}

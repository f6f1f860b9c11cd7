/*
 * Camera state that only sets the camera's effect mode to MiniGame when it is created.
 */
using UnityEngine;

/// <summary>
/// 小游戏
/// </summary>
public class CameraMiniGameState : CameraState
{
    public CameraMiniGameState(CameraControl camera) : base(camera)
    {
        camera.curEffectMode = CameraControl.CameraEffectMode.MiniGame;

    }
}

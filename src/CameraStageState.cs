/*
 * Camera state that keeps the player in view at a fixed offset (stageOffset). It snaps to that
 * point when created and then eases toward it each frame at the camera's moveSpeed. It sets the
 * move mode to Freeze, and does not clamp the camera to the map boundary.
 */
using UnityEngine;
using DG.Tweening;
public class CameraStageState : CameraState
{
    private Transform player;

    public CameraStageState(CameraControl camera) : base(camera)
    {
        camera.curEffectMode = CameraControl.CameraEffectMode.Stage;
        // Freeze is set here; the normal state that follows sets the mode back.
        camera.currentMode = CameraControl.CameraMoveMode.Freeze;

        // 更新位置；
        Vector3 pos = camera.transform.position;
        // Requires camera.player to be set, or this throws.
        player = camera.player.transform;
        pos.x = player.position.x + camera.stageOffset.x;
        pos.y = player.position.y + camera.stageOffset.y;
        camera.transform.position = pos;
    }

    public override void Update()
    {
        base.Update();

        Vector3 pos = camera.transform.position;

        // 更新镜头位置
        pos.x = player.position.x + camera.stageOffset.x;
        pos.y = player.position.y + camera.stageOffset.y;

        // 采用Lerp运算移动镜头到新视野位置
        if (Vector3.Distance(pos, camera.transform.position) > 0.01f)
        camera.transform.position = Vector3.Lerp(camera.transform.position, pos, Time.deltaTime * camera.moveSpeed);
    }
}

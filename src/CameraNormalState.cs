/*
 * Default camera state, which eases the rig toward a point 10 units behind the player each frame
 * and then clamps it to the map boundary. The constructor resets the effect mode to Normal and the
 * move mode to eased following. Following is skipped when there is no player or while the move
 * mode is Freeze.
 */
using UnityEngine;

public class CameraNormalState : CameraState
{
    private float normalSize; //从相机传回可以公共修改的变量normalSize
    private Transform player; //单类型玩家组件

    public CameraNormalState(CameraControl camera) : base(camera)
    {
        camera.curEffectMode = CameraControl.CameraEffectMode.Normal;
        camera.currentMode = CameraControl.CameraMoveMode.只有缓动;

        // Copied once at construction; later changes to camera.normalSize are not seen by this
        // state.
        normalSize = camera.normalSize;

        //如果获取到玩家，则将玩家坐标赋值给player
        if (camera.player)
        {
            player = camera.player.transform;
        }
    }

    public override void Update()
    {
        base.Update();

        FollowPlayer();

    }

    private void FollowPlayer()
    {
        // Without a player, or while frozen, the camera stays where it is.
        if (!player || camera.currentMode == CameraControl.CameraMoveMode.Freeze)
        {
            return;
        }  

        //相机对玩家位置的计算
        Vector3 position = player.position + Vector3.back * 10;

        float distance = Vector3.Distance(camera.transform.position, position);
        // Below 0.01 units, the camera snaps to the target instead of continuing the lerp.
        if (distance < 0.01f)
        {
            camera.transform.position = position;//终止插值运算，使用等于赋值
        }
        else
        {
            // Covers deltaTime × moveSpeed of the remaining gap. At 0.02 s and speed 3, it moves
            // 6% of the gap per frame.
            camera.transform.position = Vector3.Lerp(camera.transform.position, position, Time.deltaTime * camera.moveSpeed);//使用插值运算，使得镜头平滑过渡至player
        }
        // Clamping comes after the move, so the boundary wins over the follow target.
        camera.CorrectionPos();

    }
}

/*
 * Camera state that plays a scripted flight through the camera's cruisePoints as chained DOTween
 * moves. The constructor sets the effect mode, disables player input, starts the flight and
 * subscribes to the camera's relive event. Each point runs its UnityEvent when its move finishes.
 * After the last point, the camera either tweens back to where it started or stays put, and then
 * Complete runs. Complete hides the movie borders when they were shown, switches the camera back
 * to the normal state (whose Exit unsubscribes the relive handler) and re-enables input. A revive
 * kills the running tweens and finishes in the same way.
 */
using UnityEngine;
using DG.Tweening;
using Immersion;

public class CameraCruiseState : CameraState
{

    private CameraControl.PointEvent[] points;

    private MoviePanel moviePanel;
    private bool isMovie;

    private Tween cameraTween;

    public CameraCruiseState(CameraControl camera) : base(camera)
    {
        camera.curEffectMode = CameraControl.CameraEffectMode.Cruise;

        // 计算漫游节点坐标
        points = camera.cruisePoints;

        // 开始漫游
        StartCruise(camera.cruiseMode);

        // 添加复活事件
        camera.reliveEvt += Relive;

    }

    public override void Exit()
    {
        camera.reliveEvt -= Relive;
    }

    /// <summary>
    /// Stops every tween of the cruise and ends it as Complete does.
    /// </summary>
    private void Relive()
    {
        // Kills the delayed moves that have not run yet, so no point events fire after the early
        // finish.
        camera.transform.DOKill();
        Complete();
    }


    /// <summary>
    /// 开始用动画播放漫游
    /// </summary>
    public void StartCruise(CameraControl.CruiseMode mode)
    {
        // Input stays disabled until Complete runs, either at the end of the flight or on a
        // revive.
        Inputs.DisableInput(); // 关闭玩家输入
        if (mode == CameraControl.CruiseMode.Movie)
        {
            MovieStart();
        }

        Vector3 StartPos = camera.transform.position;
        Vector3 EndPos = StartPos;
        float totalTime = 0;
        // 执行相机循环漫游动画
        for (int i = 0; i < points.Length; i++)
        {
            // A per-iteration copy for the closure. Without it, every callback would share the
            // loop variable and read its final value.
            int index = i;
            Vector3 pos = new Vector3(points[i].targetPos.position.x, points[i].targetPos.position.y, camera.transform.position.z);
            EndPos = pos;
            // With points of (move 2, stay 1) and then (move 1, stay 0), the first move runs from
            // 0 to 2, the second from 3 to 4, and the finishing tween starts at 4.
            cameraTween = camera.transform.DOMove(pos, points[i].moveDuration).SetDelay(totalTime).OnComplete(() =>
            {
                points[index].evt.Invoke();
            });

            // 累加前置节点的时间

            totalTime += points[i].moveDuration + points[i].stayTime;
        }
        // 最后返回相机原始位置，再动态改变相机状态 为正常模式
        if (camera.isCruiseReturn)
        {
            // The trip back always takes one second, whatever the point durations are.
            cameraTween = camera.transform.DOMove(StartPos, 1f).SetDelay(totalTime).OnComplete(Complete);
        }
        else
        {
            // A zero-length tween that only calls Complete at the end time, leaving the camera
            // at the last point.
            cameraTween = camera.transform.DOMove(EndPos, 0).SetDelay(totalTime).OnComplete(Complete);
        }
        cameraTween.Play();
    }


    private void Complete()
    {
        if (isMovie)
        {
            MovieEnd();
        }
        // ChangeToNormalState calls Exit on this state, which removes the relive handler.
        camera.ChangeToNormalState();
        Inputs.EnableInput();
    }

    private void MovieStart()
    {
        isMovie = true;
        // Reuses a MoviePanel already in the scene. A new one is loaded only when none is found.
        GameObject go = GameObject.FindGameObjectWithTag("MoviePanel");
        if (go)
        {
            moviePanel = go.GetComponent<MoviePanel>();
        }
        if (moviePanel == null)
        {
            moviePanel = ResLoad.Load("Canvas_Movie").GetComponent<MoviePanel>();
        }
        moviePanel.ShowBlackBorder();
    }

    private void MovieEnd()
    {
        moviePanel.HideBlackBorder();
        isMovie = false;
    }
}

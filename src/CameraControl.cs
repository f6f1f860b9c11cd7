/*
 * Moves and styles the scene camera by handing each frame to a replaceable CameraState (normal
 * follow, stage offset or cruise), and offers effects such as size tweens, shake, animator
 * triggers and a mask toggle. Awake reads the map boundary from the MapBoundary-tagged object,
 * places the rig 10 units behind the player, loads the mask and finds the child Camera. Start
 * installs the normal state, and LateUpdate forwards each frame to the current state. ChangeState
 * calls Exit on the old state before replacing it. States that need to react to a revive subscribe
 * to reliveEvt, which Relive raises. FocusMove freezes following while a DOTween path plays, then
 * restores the mode after a coroutine delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;
using UnityEngine.Events;
using Immersion;

/// <summary>
/// 定义了多种相机模式
/// </summary>
/// 
[AddComponentMenu("孤独星球/其他/相机/相机控制器")]
public class CameraControl : MonoBehaviour, IRelive
{
    #region 组件
    /// <summary>
    /// 自动获取
    /// </summary>
    [HideInInspector]
    public Camera camera;
    /// <summary>
    /// 自动获取
    /// </summary>
    [HideInInspector]
    public GameObject player;

    public Animator anim;

    /// <summary>
    ///特效状态
    /// </summary>
    public CameraEffectMode curEffectMode = CameraEffectMode.Normal;

    /// <summary>
    /// Saved by MiniGameMode so that MiniGameModeExit can put the previous effect mode back.
    /// </summary>
    CameraEffectMode lastEffectMode; //记录之前特效模式

    Canvas_CameraMask mask;//相机遮罩蒙板，不做其他效果时将其禁用，减少GPU压力
    #endregion

    [Tooltip("相机的移动速度")]
    public float moveSpeed = 3f;
    /// <summary>
    /// 相机的能移动距离最小值
    /// </summary>
    public float CanMoveDistanceMin = 0.01f;
    /// <summary>
    /// 相机视野偏移量
    /// </summary>
    public Vector2 stageOffset;

    [Header("Size")]
    /// <summary>
    /// 相机在提示状态下的尺寸
    /// </summary>
    [Tooltip("相机在提示状态下（比如教学、对话等）的尺寸")]
    public float tipSize = 5f;
    /// <summary>
    /// 相机在正常游戏时的尺寸
    /// </summary>
    [Tooltip("相机在正常游戏时的尺寸")]
    public float normalSize = 7.5f;
    /// <summary>
    /// 相机在BOSS战特写时的尺寸
    /// </summary>
    [Tooltip("相机在BOSS战特写时的尺寸")]
    public float bossFeatureSize = 9.5f;

    /// <summary>
    /// 相机移动模式
    /// </summary>
    public CameraMoveMode currentMode = CameraMoveMode.只有缓动;

    /// <summary>
    /// 相机边界
    /// </summary>
    private Vector3[] boundary = { Vector3.one * float.NegativeInfinity, Vector3.one * float.PositiveInfinity, Vector3.one * float.PositiveInfinity, Vector3.one * float.NegativeInfinity };

    #region FocusMove相关参数
    /// <summary>
    /// After arriving at each path point, the camera waits this long before the next move starts.
    /// </summary>
    private float focusTime = 2f;//相机动画中对焦元素顿下的时间
    private float focusMoveDuration = 1f;
    private List<Vector3> focusPathList = new List<Vector3>();
    #endregion

    #region CruiseMode相关参数

    /// <summary>
    /// 相机漫游路径列表
    /// </summary>
    [HideInInspector]
    public PointEvent[] cruisePoints;
    /// <summary>
    /// 相机漫游模式
    /// </summary>
    [HideInInspector]
    public CruiseMode cruiseMode;
    /// <summary>
    /// 相机能否在漫游后回到原位置
    /// </summary>
    [HideInInspector]
    public bool isCruiseReturn = true;
    #endregion

    #region 相机特效参数


    /// <summary>
    /// Null until Start runs, and LateUpdate calls into it every frame after that.
    /// </summary>
    private CameraState state;

    private bool isShaking = false;//震动标志
    private Vector3 orgin;

    public event VoidFunc reliveEvt;
    #endregion



    void Awake()
    {
        // 自动从场景内查找并赋值边界
        GameObject go = GameObject.FindGameObjectWithTag("MapBoundary");
        if (go != null)//找到则赋值
        {
            // Needs at least four children, in this order: min-x, max-x, max-y and min-y. Each
            // child's world position is passed through this rig's TransformPoint.
            for (int i = 0; i < 4; i++) //因为找到的boundary的tag不同，而在检视面板的界限（即boundary[i]）只有4个；因此直接for循环赋值界限
            {
                boundary[i] = transform.TransformPoint(go.transform.GetChild(i).position);//通过变换实现正确的赋值
            }
        }
        //静态player
        player = GameObject.FindGameObjectWithTag("Player");
        if (player)//判断获取player是否为空，不为空时进行相机位置的初始化
        {
            // Keeps the player's x and y, and puts the rig 10 units back along z.
            transform.position = player.transform.position + Vector3.back * 10;
        }

        mask = ResLoad.Load("Canvas_CameraMask").GetComponent<Canvas_CameraMask>();

        // 获得相机组件
        camera = GetComponentInChildren<Camera>();

    }


    void Start()
    {
        curEffectMode = CameraEffectMode.Normal;
        currentMode = CameraMoveMode.只有缓动;

        state = new CameraNormalState(this);
    }

    void LateUpdate()
    {

        // Runs after every Update, so the state reads positions that have already moved this
        // frame.
        state.Update();
    }

    public void CorrectionPos()
    {
        // Clamps x to [boundary[0].x, boundary[1].x] and y to [boundary[3].y, boundary[2].y].
        float px = Mathf.Clamp(transform.position.x, boundary[0].x, boundary[1].x); 
        float py = Mathf.Clamp(transform.position.y, boundary[3].y, boundary[2].y); 

        transform.position = new Vector3(px, py, transform.position.z);
    }

    /// <summary>
    /// 相机动画移动
    /// </summary>
    /// <param name="path">路径</param>
    public void FocusMove(Transform path)
    {
        // Freeze stops CameraNormalState from following while the tweens run.
        currentMode = CameraMoveMode.Freeze;
        Vector3 returnPos = transform.position;

        for (int i = 0; i < path.childCount; i++)
        {
            focusPathList.Add(new Vector3(path.GetChild(i).position.x, path.GetChild(i).position.y, transform.position.z));
        }

        // Each move is delayed by the sum of earlier moves and pauses. With two points,
        // focusMoveDuration 1 and focusTime 2, the moves start at 0 and 3, the return starts at 6,
        // and the mode is restored at 7.
        float totalTime = 0;
        for (int i = 0; i < focusPathList.Count; i++)
        {
            transform.DOMove(focusPathList[i], focusMoveDuration).SetDelay(totalTime);
            totalTime += focusMoveDuration + focusTime;
        }
        transform.DOMove(returnPos, focusMoveDuration).SetDelay(totalTime);
        StartCoroutine(ChangeModeAfterTime(CameraMoveMode.只有缓动, totalTime + focusMoveDuration));

        // The tweens have already taken their target Vector3s by value, so clearing the list
        // leaves them intact and readies it for the next call.
        focusPathList.Clear();

        transform.DOPlay();
    }
    /// <summary>
    /// 更改节点停顿时间
    /// </summary>
    /// <param name="time">时间</param>
    public void SetFocusTime(float time)
    {
        focusTime = time;
    }
    /// <summary>
    /// 更改节点间移动速度
    /// </summary>
    /// <param name="duration">时间</param>
    public void SetFocusMoveDuration(float duration)
    {
        focusMoveDuration = duration;
    }
    /// <summary>
    /// 延时启用模式
    /// </summary>
    /// <param name="mode"></param>
    /// <param name="time"></param>
    /// <returns></returns>
    private IEnumerator ChangeModeAfterTime(CameraMoveMode mode, float time)
    {
        yield return new WaitForSeconds(time);
        currentMode = mode;
    }


    #region 相机特效

    /// <summary>
    /// 玩家受击模式
    /// </summary>
    public void PlayerHurtMode()
    {
        anim.SetTrigger(ConstValues.CameraAnimationName.MAINCAM_PLAYER_HURT);
    }
    /// <summary>
    /// 退出玩家受击模式
    /// </summary>
    public void PlayerHurtModeExit()
    {
        anim.SetTrigger(ConstValues.CameraAnimationName.MAINCAM_PLAYER_HURT_END);
    }

    /// <summary>
    /// 小游戏模式
    /// </summary>
    public void MiniGameMode()
    {
        // Remembers the current mode and disables the mask immediately. MiniGameModeExit
        // re-enables it and restores the mode.
        lastEffectMode = curEffectMode;
        curEffectMode = CameraEffectMode.MiniGame;
        mask.SetMaskEnable(false, 0f);
    }

    /// <summary>
    /// 退出小游戏模式
    /// </summary>
    public void MiniGameModeExit()
    {
        curEffectMode = lastEffectMode;
        lastEffectMode = CameraEffectMode.MiniGame;
        mask.SetMaskEnable(true, 0f);
    }



    public void ChangeState(CameraEffectMode mode)
    {
        // Exit always runs, but only Normal, Stage and Cruise build a new state. For other modes,
        // the same state object stays in use.
        state.Exit();

        switch (mode)
        {
            case CameraEffectMode.Normal:
                state = new CameraNormalState(this);
                break;
            case CameraEffectMode.PlayerHurt:
                break;
            case CameraEffectMode.MiniGame:
                break;
            case CameraEffectMode.Stage:
                state = new CameraStageState(this);
                break;
            case CameraEffectMode.Cruise:
                state = new CameraCruiseState(this);
                break;
            default:
                break;
        }
    }

    public void ChangeToNormalState()
    {
        ChangeState(CameraEffectMode.Normal);
    }

    /// <summary>
    /// 改变相机尺寸为正常尺寸
    /// </summary>
    public void EffectNormalSize()
    {
        ChangeToSize(normalSize);
    }
    /// <summary>
    /// 改变相机尺寸为提示框显示时的尺寸
    /// </summary>
    public void EffectTipSize()
    {
        ChangeToSize(tipSize);
    }
    /// <summary>
    /// 改变相机尺寸为boss特写时的尺寸
    /// </summary>
    public void EffectBossSize()
    {
        ChangeToSize(bossFeatureSize);
    }

    /// <summary>
    /// 切换到漫游模式
    /// </summary>
    public void ChangeToCruiseState(PointEvent[] points, CruiseMode mode, string msg = null)
    {
        cruisePoints = points;
        cruiseMode = mode;
        // Only NoReturn forces the flag to false. Other modes keep whatever value was set
        // beforehand, for example by CameraCruise.
        if (mode == CruiseMode.NoReturn)
        {
            isCruiseReturn = false;
        }

        ChangeState(CameraEffectMode.Cruise);
    }

    /// <summary>
    /// 更改相机尺寸
    /// </summary>
    /// <param name="size">更改后的尺寸</param>
    public void ChangeToSize(float size)
    {
        // Tweens the orthographic size over one second.
        camera.DOOrthoSize(size, 1f);
    }


    public void Shake()
    {
        // Calls made while a shake is running are ignored. The flag clears when the 0.35-second
        // shake, with strength 0.4, 20 vibrations and randomness 90, completes.
        if (!isShaking)
        {
            isShaking = true;
            camera.DOShakePosition(0.35f, 0.4f, 20, 90f).OnComplete(() =>
            {
                isShaking = false;
            });
        }
    }


    #endregion

    #region 接口实现
    public void Relive()
    {
        if (reliveEvt != null)
        {
            // Raises reliveEvt, which the cruise state subscribes to so it can end early.
            reliveEvt();
        }
    }

    #endregion


    #region 变量定义
    /// <summary>
    /// 使用的特效类型
    /// </summary>
    public enum CameraEffectMode
    {
        /// <summary>
        /// 默认正常模式
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 玩家受到伤害时
        /// </summary>
        PlayerHurt = 1,
        /// <summary>
        /// 小游戏模式
        /// </summary>
        MiniGame = 2,
        /// <summary>
        /// 设置相机大小
        /// </summary>
        SetSize = 3,
        Stage = 4,
        /// <summary>
        /// Values are given explicitly; no member has the value 5.
        /// </summary>
        Cruise = 6
    }
    /// <summary>
    /// 使用的相机移动模式
    /// </summary>
    [HideInInspector]
    public enum CameraMoveMode
    {
        /// <summary>
        /// 只有缓动
        /// </summary>
        只有缓动,
        /// <summary>
        /// 边界限制移动
        /// </summary>
        边界限制移动加缓动,
        /// <summary>
        /// 区域自由移动：相机只有在范围内时跟随玩家，范围外保持定点
        /// </summary>
        区域自由移动加缓动,
        /// <summary>
        /// CameraNormalState does not follow the player while this mode is set.
        /// </summary>
        Freeze
    }

    /// <summary>
    /// 相机漫游模式
    /// </summary>
    public enum CruiseMode
    {
        /// <summary>
        /// 正常模式（玩家处于可操作状态）
        /// </summary>
        Normal,
        /// <summary>
        /// 电影模式（玩家处于不可操作状态，需要切换按键层）
        /// </summary>
        Movie,
        /// <summary>
        /// 单程漫游（不回正常位置）
        /// </summary>
        NoReturn
    }

    /// <summary>
    /// 相机移动时的点位数据
    /// </summary>
    [Serializable]
    public struct PointEvent
    {
        /// <summary>
        /// 需要移动到的位置
        /// </summary>
        public Transform targetPos;
        /// <summary>
        /// 相机移动时间
        /// </summary>
        public float moveDuration;
        /// <summary>
        /// 相机停留时间
        /// </summary>
        public float stayTime;
        /// <summary>
        /// 移动时需要执行的事件
        /// </summary>
        public UnityEvent evt;
    }

    /// <summary>
    /// 改变尺寸的方式
    /// </summary>
    public enum SizeVariationType
    {
        Lerp,
        Delta,
    }
    #endregion
}

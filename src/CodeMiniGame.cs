/*
 * A modal puzzle where the player links points in a set order. While enabled it stops scaled time,
 * locks input and freezes the camera. Update turns mouse or first-touch input into BeginDraw,
 * Drawing and EndDraw, which share isDrawing, curLine and drawnPointList. Each newly touched point
 * gets a LineRenderer that stretches toward the pointer. On release the touched order is compared
 * with pointList, the points are recoloured, the success or fail event and sound fire, and a
 * coroutine clears the drawing after one real second. On success it also closes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[DisallowMultipleComponent]
public class CodeMiniGame : MonoBehaviour {

    /// <summary>
    /// 成功事件
    /// </summary>
    [HideInInspector]
    public UnityEvent successEvt;
    /// <summary>
    /// 失败事件
    /// </summary>
    [HideInInspector]
    public UnityEvent failEvt;
    /// <summary>
    /// 默认状态点材质
    /// </summary>
    [SerializeField]
    private Sprite normalPointSprite;
    /// <summary>
    /// 激活状态点材质
    /// </summary>
    [SerializeField]
    private Sprite activePointSprite;
    [SerializeField]
    private Sprite goalPointSprite;
    [SerializeField]
    private Sprite failPointSprite;
    /// <summary>
    /// 正在绘画的线材质
    /// </summary>
    [SerializeField]
    private Material drawingMaterial;
    /// <summary>
    /// 错误的线材质
    /// </summary>
    [SerializeField]
    private Material failMaterial;
    [SerializeField]
    private Material goalMaterial;
    [SerializeField]
    private Button btnExit;
    /// <summary>
    /// 目标顺序点集合
    /// </summary>
    [SerializeField]
    private List<GameObject> pointList = new List<GameObject>();
    /// <summary>
    /// 当前触点图片是否可绘
    /// </summary>
    private bool isDrawing = false;
    /// <summary>
    /// 是否可绘
    /// </summary>
    private bool isDrawable = true;
    /// <summary>
    /// 触摸点
    /// </summary>
    private Touch curTouch;
    /// <summary>
    /// 当前绘制的线
    /// </summary>
    private LineRenderer curLine;
    /// <summary>
    /// 射线检测结果
    /// </summary>
    private RaycastHit2D hit;
    /// <summary>
    /// 当前线起始位置
    /// </summary>
    private Vector3 curLineStartPos;
    /// <summary>
    /// 是否是右边方向的线
    /// </summary>
    private bool isRightDirLine;
    /// <summary>
    /// 已触碰的渐变图片记录列表
    /// </summary>
    private List<GameObject> drawnPointList = new List<GameObject>();
    private AudioSource audioSrc;
    [SerializeField]
    private AudioClip soundSuccess;
    [SerializeField]
    private AudioClip soundFailure;

    void Start()
    {
        // Points are found by 2D raycasts at world positions taken from Camera.main, so the canvas
        // renders through that same camera to line up with them.
        GetComponent<Canvas>().worldCamera = Camera.main;

        GameManager.Instance.Player.MoveEnd();

        btnExit.onClick.AddListener(Exit);

        // One runtime AudioSource is shared by both result sounds. With playOnAwake off it stays
        // silent until SoundSuccess or SoundFailure assigns a clip.
        audioSrc = gameObject.AddComponent<AudioSource>();
        audioSrc.playOnAwake = false;
    }

    void OnEnable()
    {
        // At timeScale 0 anything driven by scaled time stops, which is why Reset measures its
        // delay with realtimeSinceStartup.
        Time.timeScale = 0;
        // Input, camera and player are locked on every enable, not only the first, because the
        // panel is reopened with SetActive.
        Immersion.Inputs.DisableInput();
        GameManager.Instance.MainCamera.currentMode = CameraControl.CameraMoveMode.Freeze;
        GameManager.Instance.Player.MoveEnd();
        GameManager.Instance.MainCamera.MiniGameMode();
        // Clears lines and sprites left from an earlier opening, for example when the panel was
        // hidden before Reset finished its cleanup.
        InitPanel();
    }

    void OnDisable()
    {
        // Only the camera mode is set here. timeScale, input and the mini-game camera are restored
        // in Exit.
        GameManager.Instance.MainCamera.currentMode = CameraControl.CameraMoveMode.只有缓动;
    }

    /// <summary>
    /// Called by the exit button and, after a correct stroke, by Reset.
    /// </summary>
    void Exit()
    {
        Time.timeScale = 1;
        Immersion.Inputs.EnableInput();
        GameManager.Instance.MainCamera.MiniGameModeExit();
        gameObject.SetActive(false);
    }

    void Update()
    {
        // On non-mobile platforms the left mouse button stands in for the first touch: down
        // begins, held draws, up ends.
        if(!Application.isMobilePlatform)
        {//PC模拟
            if(Input.GetMouseButtonDown(0))
            {
                BeginDraw();
            }
            if (Input.GetMouseButton(0))
            {
                Drawing(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            }
            if(Input.GetMouseButtonUp(0))
            {
                EndDraw();
            }
        }
        else
        {//手机
            // Only touch 0 is read. Stationary frames skip Drawing, so the line stays where the
            // finger last moved.
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    BeginDraw();
                }
                if(Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    Drawing(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position));
                }
                if(Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    EndDraw();
                }
            }
        }
    }

    /// <summary>
    /// 开始绘画
    /// </summary>
    void BeginDraw()
    {
        // isDrawable is false during the one-second result display, so a press in that window
        // starts no stroke.
        if (isDrawable)
            isDrawing = true;
    }

    /// <summary>
    /// 绘画
    /// </summary>
    /// <param name="inputPos">触点用于射线检测的世界坐标位置</param>
    void Drawing(Vector3 inputPos)
    {
        if (!isDrawing)
            return;
        // A ray with zero direction returns the collider containing the point, which turns the
        // call into a point-overlap test.
        hit = Physics2D.Raycast(inputPos, Vector2.zero);
        if (hit.collider != null)
        {
            // Only hit objects with an Image count as points. The Contains check lets each point
            // join a stroke once.
            if (hit.transform.GetComponent<Image>() != null)
            {
                if (!drawnPointList.Contains(hit.transform.gameObject))
                {//检测到目标线，且是没有划到的新点位
                    curLineStartPos = new Vector3(hit.transform.position.x, hit.transform.position.y, hit.transform.position.z + 0.1f);
                    // On reaching a new point, the previous line's loose end is pinned to this
                    // point's centre. isRightDirLine says which index held the pointer end: 0 when
                    // the pointer was right of the anchor, 1 otherwise.
                    if (curLine != null)
                    {//删除之前去除当前线的尾端位置
                        if (isRightDirLine)
                            curLine.SetPosition(0, curLineStartPos);
                        else
                            curLine.SetPosition(1, curLineStartPos);
                    }
                    //保存当前图片及线
                    drawnPointList.Add(hit.transform.gameObject);
                    // The line starting at a point lives on that point's own GameObject, so later
                    // code reaches it with GetComponent<LineRenderer> on the point.
                    curLine = hit.transform.gameObject.AddComponent<LineRenderer>();
                    curLine.material = drawingMaterial;
                    var img = curLine.GetComponent<Image>();
                    if (img != null)
                    {
                        img.sprite = activePointSprite;
                    }
                }
            }
        }

        //画线
        if (curLine != null)
        {
            // Index 1 always ends up as the left end. Example: anchor x=2, pointer x=1 gives
            // [anchor, pointer] with isRightDirLine false. Pointer x=3 gives [pointer, anchor]
            // with isRightDirLine true.
            if (inputPos.x < curLineStartPos.x)
            {
                curLine.SetPosition(0, curLineStartPos);
                curLine.SetPosition(1, new Vector3(inputPos.x, inputPos.y, inputPos.z + 1.1f));
                isRightDirLine = false;
            }
            else
            {
                curLine.SetPosition(0, new Vector3(inputPos.x, inputPos.y, inputPos.z + 1.1f));
                curLine.SetPosition(1, curLineStartPos);
                isRightDirLine = true;
            }
        }
    }

    void EndDraw()
    {
        if (!isDrawing)
            return;
        //判断绘画

        isDrawing = false;
        // Clearing curLine stops the pointer end from following input. The last point's dangling
        // line is removed further down.
        curLine = null;

        // Success needs the same length and order. Example: pointList A,B,C fails against drawn
        // A,B on the count check, and against A,C,B at i=1. A release touching no point fails
        // whenever pointList is not empty.
        bool result = true;
        if (pointList.Count != drawnPointList.Count)
        {
            result = false;
        }
        for (int i = 0; i < pointList.Count; i++)
        {
            // Checking i against drawnPointList.Count stops the index from running past a shorter drawn
            // list.
            if (i == drawnPointList.Count || pointList[i] != drawnPointList[i])
            {
                result = false;
                break;
            }
        }

        //结果表现
        if (drawnPointList.Count > 0)
            Destroy(drawnPointList[drawnPointList.Count - 1].GetComponent<LineRenderer>());
        if (result)
        {
            for (int i = 0; i < drawnPointList.Count; i++)
            {
                drawnPointList[i].GetComponent<LineRenderer>().material = goalMaterial;
                drawnPointList[i].GetComponent<Image>().sprite = goalPointSprite;
            }
            if(successEvt != null)
            {
                successEvt.Invoke();
            }
            SoundSuccess();
        }
        else
        {
            for (int i = 0; i < drawnPointList.Count; i++)
            {
                drawnPointList[i].GetComponent<LineRenderer>().material = failMaterial;
                drawnPointList[i].GetComponent<Image>().sprite = failPointSprite;
            }
            if (failEvt != null)
            {
                failEvt.Invoke();
            }
            SoundFailure();
        }
        // Starts the delayed cleanup. Until it finishes, new strokes are blocked.
        ResetDrawable(result);
    }

    /// <summary>
    /// 初始化面板
    /// </summary>
    void InitPanel()
    {
        // Stops a pending Reset so it cannot clear points or call Exit after the panel is
        // reopened.
        StopAllCoroutines();
        isDrawing = false;
        isDrawable = true;

        //重置状态
        for (int i = 0; i < drawnPointList.Count; i++)
        {
            Destroy(drawnPointList[i].GetComponent<LineRenderer>());
            drawnPointList[i].GetComponent<Image>().sprite = normalPointSprite;
        }
        drawnPointList.Clear();
    }

    /// <summary>
    /// 重置可绘
    /// </summary>
    void ResetDrawable(bool result)
    {
        StartCoroutine(Reset(result));
    }

    /// <summary>
    /// Holds the result colours on screen for at least one real second. On success it closes the
    /// panel, then re-enables drawing, removes every line, restores normal sprites and empties
    /// drawnPointList.
    /// </summary>
    IEnumerator Reset(bool result)
    {
        isDrawable = false;
        var lastTime = Time.realtimeSinceStartup;
        // WaitForSeconds uses scaled time and would not finish at timeScale 0, so elapsed real
        // time is polled each frame instead.
        while (Time.realtimeSinceStartup - lastTime <= 1)
        {
            yield return null;
        }
        if(result)
        {
            Exit();
        }
        isDrawable = true;
        //重置状态
        for (int i = 0; i < drawnPointList.Count; i++)
        {
            Destroy(drawnPointList[i].GetComponent<LineRenderer>());
            var img = drawnPointList[i].GetComponent<Image>();
            if (img != null)
            {
                img.sprite = normalPointSprite;
            }
        }
        drawnPointList.Clear();
    }
    private void SoundSuccess()
    {
        audioSrc.clip = soundSuccess;
        audioSrc.loop = false;
        audioSrc.Play();
    }
    private void SoundFailure()
    {
        audioSrc.clip = soundFailure;
        audioSrc.loop = false;
        audioSrc.Play();
    }
}

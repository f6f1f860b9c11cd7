/*
 * A black Image mask that fades in and out through coroutines and persists across scene loads.
 * isMaskReady turns true once the fade-in reaches full opacity and false once the fade-out reaches
 * zero, so callers can wait on it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 可用于加载的屏幕遮罩
/// </summary>
public class CanvasLoading : MonoBehaviour
{
    /// <summary>
    /// 用于判断这挡图是否已经可以完全挡住场景
    /// </summary>
    [HideInInspector]
    [Tooltip("用于判断这挡图是否已经可以完全挡住场景")]
    public bool isMaskReady;
    /// <summary>
    /// 用作遮挡场景的遮挡图
    /// </summary>
    [SerializeField]
    [Tooltip("用作遮挡场景的遮挡图")]
    private Image mask;

    /// <summary>
    /// 遮罩的变化速度
    /// </summary>
    [SerializeField]
    [Tooltip("遮罩的变化速度")]
    private float speed = 0.5f;

    public void Start()
    {
        Color tmp = Color.black;
        tmp.a = 0;
        mask.color = tmp;
        isMaskReady = false;
        DontDestroyOnLoad(gameObject);
    }

    public void MaskEmerge()
    {
        StartCoroutine(MaskAlphaToOne());
    }
    public void MaskVanish()
    {
        StartCoroutine(MaskAlphaToZero());
    }

    System.Collections.IEnumerator MaskAlphaToOne()
    {
        Color tmp = mask.color;
        // MoveTowards lands exactly on its target, so this exact comparison does end; with speed
        // 0.5 a full fade takes 2 seconds of scaled time.
        while (tmp.a != 1)
        {
            tmp.a = Mathf.MoveTowards(tmp.a, 1, speed * Time.deltaTime);
            mask.color = tmp;
            yield return null;
        }
        isMaskReady = true;
        yield break;
    }

    System.Collections.IEnumerator MaskAlphaToZero()
    {
        Color tmp = mask.color;
        while (tmp.a != 0)
        {
            tmp.a = Mathf.MoveTowards(tmp.a, 0, speed * Time.deltaTime);
            mask.color = tmp;
            yield return null;
        }
        isMaskReady = false;
        yield break;
    }
}

/*
 * When a collider with a target tag enters this trigger, player input is disabled and the code
 * puzzle is shown, with this component's success and fail events handed to it. Success re-enables
 * input and destroys this component, so the puzzle can be started only until it is first solved.
 */
using UnityEngine;
using UnityEngine.Events;
using Immersion;

/// <summary>
/// 迷你游戏
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(Collider2D))]
public class MiniGame : MonoBehaviour
{
    /// <summary>
    /// 触发标签
    /// </summary>
    [SerializeField]
    private string[] targetTags;
    /// <summary>
    /// 目标密码
    /// </summary>
    [SerializeField]
    private CodeMiniGame code;

    /// <summary>
    /// 游戏完成时的事件
    /// </summary>
    [SerializeField]
    private UnityEvent successEvt;
    /// <summary>
    /// 游戏失败时的事件
    /// </summary>
    [SerializeField]
    private UnityEvent failEvt;

    GameObject skillUI;

    private void Start()
    {
        code.gameObject.SetActive(false);
        successEvt.AddListener(() =>
        {
            Inputs.EnableInput();
            Destroy(this);
        });
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The same UnityEvent objects are handed over, so the listener added in Start runs when
        // the puzzle invokes success.
        if (other.CompareTags(targetTags) && code != null)
        {
            Inputs.DisableInput();
            code.gameObject.SetActive(true);
            code.successEvt = successEvt;
            code.failEvt = failEvt;
        }
    }
}

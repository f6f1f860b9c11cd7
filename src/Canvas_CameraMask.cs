/*
 * Mask images that are shown only in high-quality mode: low quality hides them at start, and
 * SetMaskEnable then leaves them alone.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 摄像机遮罩
/// </summary>
public class Canvas_CameraMask : MonoBehaviour {

    [SerializeField]
    private Image[] masks;

    private void Start()
    {
        if(GameManager.Instance.isHighQuality == false)
        {
            for (int i = 0; i < masks.Length; i++)
            {
                masks[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 也许用于慢动作
    /// </summary>
    /// <param name="enable"></param>
    /// <param name="duration"></param>
    public void SetMaskEnable(bool enable, float duration = 0)
    {
        // Low quality returns early, so masks hidden in Start stay hidden whatever enable asks
        // for.
        if(GameManager.Instance.isHighQuality == false)
        {
            return;
        }
        for (int i = 0; i < masks.Length; i++)
        {
            masks[i].gameObject.SetActive(enable);
        }
    }
}

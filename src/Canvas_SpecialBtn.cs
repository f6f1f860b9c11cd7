/*
 * Link skill button. A click casts the SpecialAct found under the Player-tagged object, and the
 * button image swaps sprites on that skill's grab and release events. ShowLinkBtn and HideLinkBtn
 * fade the image in or out over one second, and it starts fully transparent.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 连接按钮
/// </summary>
[DisallowMultipleComponent]
public class Canvas_SpecialBtn : MonoBehaviour 
{
    /// <summary>
    /// 连接技能按钮
    /// </summary>
    [SerializeField]
    private Button btnLink;

    /// <summary>
    /// 连接抓住技能时的按钮sprite
    /// </summary>
    [SerializeField]
    private Sprite spLinkGrab;
    /// <summary>
    /// 连接抓住技能为正常时的按钮sprite
    /// </summary>
    [SerializeField]
    private Sprite spLinkRelease;

    private PlayerController player;
    /// <summary>
    /// 连接
    /// </summary>
    private SpecialAct link;

    private void Start()
    {
        player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
        btnLink.onClick.AddListener(Link);
        // Zero duration makes the fade instant, so the button stays invisible until ShowLinkBtn is
        // called.
        btnLink.image.DOFade(0,0);
        if (player != null)
        {
            link = player.GetComponentInChildren<SpecialAct>();
            // A grab shows spLinkGrab, and a release puts spLinkRelease back.
            link.grabEvt += BtnLinkGrabSprite;
            link.releaseEvt += BtnLinkReliaseSprite;
        }
        else
        {
            Debug.LogError("None Active Player!!!");
        }
    }

    void Link()
    {
        if (link != null)
        {
            link.Cast();
        }
        else
        {
            Debug.LogWarning("Cant Find This Skill");
        }
    }


    void BtnLinkGrabSprite()
    {
        btnLink.image.sprite = spLinkGrab;
    }

    void BtnLinkReliaseSprite()
    {
        btnLink.image.sprite = spLinkRelease;
    }

    /// <summary>
    /// 如果连接技能可以激活，就显示连接按钮
    /// </summary>
    public void ShowLinkBtn()
    {
        // Only the image alpha is tweened; the button's other state is untouched.
        btnLink.image.DOFade(1, 1);
    }
    /// <summary>
    /// 如果连接技能还在冷却之内，就隐去连接按钮
    /// </summary>
    public void HideLinkBtn()
    {
        btnLink.image.DOFade(0, 1);
    }
}

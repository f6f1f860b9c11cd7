/*
 * Wires a button to the SpecialAct found under the Player-tagged object, so a click casts that
 * skill; the canvas is pointed at the main camera at start.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 连接按钮
/// </summary>
[DisallowMultipleComponent]
public class CanvasSkillBtn : MonoBehaviour 
{
    /// <summary>
    /// 连接技能按钮
    /// </summary>
    [SerializeField]
    [Tooltip("连接技能按钮")]
    private Button btnLink;

    private PlayerController player;
    private SpecialAct link;

    private void Start()
    {
        GetComponent<Canvas>().worldCamera = Camera.main;

        player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
        btnLink.onClick.AddListener(Link);
        if (player != null)
        {
            link = player.GetComponentInChildren<SpecialAct>();
        }
        else
        {
            Debug.LogError("None Active Player!!!");
        }
    }

    void Link()
    {
        // link stays null when no SpecialAct exists under the player, and clicks then only log a
        // warning.
        if (link != null)
        {
            link.Cast();
        }
        else
        {
            Debug.LogWarning("Cant Find This Skill");
        }
    }
}

/*
 * Hides or reveals a room by changing the alpha of its mask sprites: Emerge asks
 * Components.ChangeAlpha to take them to 0 over time, and Vanish takes them back to 1. Relive sets
 * every mask's alpha to 1 at once.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using DG.Tweening;
using Immersion;
/// <summary>
/// <see cref="ConstValues.Tag"/>
/// <see cref="Immersion.Components"/>
/// </summary>
[DisallowMultipleComponent]
public class SecretChamber : Mechanism, IRelive
{
    #region 变量
    [SerializeField]
    private SpriteRenderer[] masks;
    [SerializeField]
    private float time;
    #endregion

    #region 派发
    public void Emerge()
    {
        Components.ChangeAlpha(this, masks, 0,time);
    }

    public void Vanish()
    {
        Components.ChangeAlpha(this, masks, 1, time);
    }
    public void Relive()
    {
        Color color;
        for (int maskNum = 0; maskNum < masks.Length; maskNum++)
        {
            color = masks[maskNum].color;
            color.a = 1;
            masks[maskNum].color = color;
        }
    }
    #endregion
}

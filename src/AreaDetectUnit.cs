/*
 * Tracks which tagged area colliders the owning body currently occupies, and tells each area when
 * the body enters or leaves it. While isEnableDetect is set, two separate checks run each frame.
 * One tests the point at the collider's bounds center against areas tagged with centerTags. The
 * other tests the collider's shape against areas tagged with borderTags. Each check keeps its own
 * list: a newly found area is added and sent an enter message, and a listed area that no longer
 * overlaps is removed and sent a leave message. Messages reach an area only through an IEffect
 * component on it.
 */
using System.Collections.Generic;
using UnityEngine;
using Immersion;

/// <summary>
/// 包含两种检测方式：
/// 1、碰撞盒的中心点检测
/// 2、碰撞盒外边框相交法检测
/// </summary>
[AddComponentMenu("孤独星球/其他/区域检测模块")]
public class AreaDetectUnit : MonoBehaviour
{
    /// <summary>
    /// 如果进入区域的标签在其中，那么碰撞盒边界在区域内就算作进入
    /// </summary>
    [SerializeField]
    [Tooltip("如果进入区域的标签在其中，那么碰撞盒边界在区域内就算作进入")]
    private string[] borderTags;
    /// <summary>
    /// 如果进入区域的标签在其中，那么碰撞盒中心点在区域内才算做进入
    /// </summary>
    [SerializeField]
    [Tooltip("如果进入区域的标签在其中，那么碰撞盒中心点在区域内才算做进入")]
    private string[] centerTags;
    /// <summary>
    /// 是否启用检测
    /// </summary>
    [Tooltip("是否启用检测")]
    public bool isEnableDetect = true;

    /// <summary>
    /// 用于判断是否移动
    /// </summary>
    private Vector3 lastPos;
    /// <summary>
    /// 碰撞盒组件，组件本身是唯一的碰撞盒标志
    /// </summary>
    private Collider2D collider;
    /// <summary>
    /// 已经检测到的，当前占据的中心点区域组
    /// </summary>
    private List<Collider2D> centerAreas = new List<Collider2D>();
    /// <summary>
    /// 已经检测到的，当前占据的边界区域组
    /// </summary>
    private List<Collider2D> borderAreas = new List<Collider2D>();
    /// <summary>
    /// 检测次数
    /// </summary>
    private int areaDetectCount = 10;

    void Start()
    {
        // The collider belongs to the nearest Base found from this object upward, so this
        // component can sit on a child of the detected body. If that Base has no Collider2D, the
        // center check falls back to this transform's position and the border check returns at
        // once.
        collider = transform.GetComponentInParent<Base>().GetComponent<Collider2D>();
        // Both checks run once here, so areas the body already stands in are reported before the
        // first Update.
        if (isEnableDetect == true)
        {
            DetectAreaByCenter();
            DetectAreaByBorder();
        }
    }

    void Update()
    {
        // Clearing isEnableDetect freezes both lists as they are, and no leave messages are sent
        // while detection is off.
        if(isEnableDetect == true)
        {
            DetectAreaByCenter();
            DetectAreaByBorder();
        }
    }

    /// <summary>
    /// 使用中心点检查
    /// </summary>
    public void DetectAreaByCenter()
    {
        Vector2 center;
        if(collider)
        {
            center = collider.bounds.center;
        }
        else
        {
            center = transform.position;
        }
        //检测碰撞区域

        RaycastHit2D[] hit = Physics2D.RaycastAll(center, Vector2.zero);

        //检测是否有新进入的碰撞区域
        for (int i = 0; i < hit.Length; i++)
        {
            // RaycastAll with a zero direction acts as a point query and returns the colliders
            // containing center; a hit that tests false ends the scan.
            if (!hit[i])
            {
                break;
            }
            // The body's own collider always contains its own center, so it is skipped, along with
            // areas whose tags fail the centerTags check.
            if (hit[i].collider == collider || !hit[i].transform.CompareTags(centerTags))
            {
                continue;
            }
            else
            {
                Collider2D coll = hit[i].collider;
                // The Contains check stops repeated enter messages while the center stays inside
                // an area.
                if (!centerAreas.Contains(coll))
                {
                    centerAreas.Add(coll);
                    EnterAreaEffectMsgDeliver(coll);
                }
            }
        }

        //检测是否有原碰撞区域，但是角色已经脱离
        for (int i = 0; i < centerAreas.Count; i++)
        {
            // An area leaves the list once OverlapPoint on the area's own shape no longer contains
            // center.
            Collider2D areaColl = centerAreas[i];
            //角色当前已脱离
            if (!areaColl.OverlapPoint(center))
            {
                // RemoveAt shifts later areas down by one, so i is stepped back and the area now
                // at slot i is checked instead of skipped.
                centerAreas.RemoveAt(i);
                i--;
                LeaveAreaEffectMsgDeliver(areaColl);
            }
            else
            {
                continue;
            }
        }
    }

    /// <summary>
    /// 使用碰撞盒边缘检查
    /// </summary>
    void DetectAreaByBorder()
    {
        if(!collider)
        {
            return;
        }
        //检测碰撞区域

        RaycastHit2D[] hit = new RaycastHit2D[areaDetectCount];
        // Cast with a zero direction reports colliders overlapping the collider's current shape
        // and fills hit from the front. Unused slots keep their default value, which tests false,
        // so the loop below stops at the first empty slot.
        collider.Cast(Vector2.zero, hit);

        //检测是否有新进入的碰撞区域
        for (int i = 0; i < hit.Length; i++)
        {
            if (!hit[i])
            {
                break;
            }
            if (!hit[i].transform.CompareTags(borderTags))
            {
                continue;
            }
            else
            {
                Collider2D coll = hit[i].collider;
                if (!borderAreas.Contains(coll))
                {
                    borderAreas.Add(coll);
                    EnterAreaEffectMsgDeliver(coll);
                }
            }
        }

        //检测是否有原碰撞区域，但是角色已经脱离
        for (int i = 0; i < borderAreas.Count; i++)
        {
            Collider2D areaColl = borderAreas[i];
            // Leaving is judged by axis-aligned bounds, not the exact shape, so an area stays
            // listed until the two boxes stop touching. Both centers are flattened to z = 0
            // because Bounds.Intersects compares all three axes: a player box at z = -1 and a flat
            // area box at z = 5 would otherwise never intersect.
            Bounds playerBounds = collider.bounds;
            playerBounds.center = new Vector3(playerBounds.center.x, playerBounds.center.y, 0);
            Bounds areaBounds = areaColl.bounds;
            areaBounds.center = new Vector3(areaBounds.center.x, areaBounds.center.y, 0);
            //角色当前已脱离
            if (!playerBounds.Intersects(areaBounds))
            {
                // Same index step-back as in the center list.
                borderAreas.RemoveAt(i);
                i--;
                LeaveAreaEffectMsgDeliver(areaColl);
            }
            else
            {
                continue;
            }
        }
    }

    /// <summary>
    /// 向区域发送进入消息
    /// </summary>
    /// <param name="area"></param>
    private void EnterAreaEffectMsgDeliver(Collider2D area)
    {
        // Areas without an IEffect are still kept in the lists; they just receive no message.
        IEffect effectArea = area.GetComponent<IEffect>();
        if (effectArea == null)
        {
            return;
        }
        else
        {

            AreaDetectEffectData data = new AreaDetectEffectData();
            // The reported transform is the detected body's when a collider was found, otherwise
            // this component's own.
            if(collider)
            {
                data.transform = collider.transform;
            }
            else
            {
                data.transform = transform;
            }
            data.isEnter = true;
            effectArea.Affect(EffectType.AreaDetect, data);
        }
    }
    /// <summary>
    /// 向区域发送脱离消息
    /// </summary>
    /// <param name="area"></param>
    private void LeaveAreaEffectMsgDeliver(Collider2D area)
    {
        IEffect effectArea = area.GetComponent<IEffect>();
        if (effectArea == null)
        {
            return;
        }
        else
        {
            AreaDetectEffectData data = new AreaDetectEffectData();
            if (collider)
            {
                data.transform = collider.transform;
            }
            else
            {
                data.transform = transform;
            }
            data.isEnter = false;
            effectArea.Affect(EffectType.AreaDetect, data);
        }
    }

    private void OnDrawGizmos()
    {
        if(!collider)
        {
            return;
        }
        Gizmos.color = Color.magenta;
        // Marks the point the center check tests, as a small magenta circle in the editor.
        Vector2 center = collider.bounds.center;
        Gizmos.DrawWireSphere(center, 0.1f);
    }
}

/// <summary>
/// Payload for EffectType.AreaDetect: which transform moved, and whether it entered (true) or left
/// (false).
/// </summary>
class AreaDetectEffectData : EffectData
{
    public Transform transform;
    public bool isEnter;
}

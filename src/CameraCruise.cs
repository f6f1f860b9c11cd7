/*
 * Holds a list of camera points for a scene and starts a cruise along them on the main camera.
 * Begin copies the return flag to the camera before switching state. It then chooses Movie mode
 * when the message is "movie" in any letter case, and Normal mode for anything else.
 */
using UnityEngine;

[AddComponentMenu("孤独星球/其他/相机/相机漫游")]
public class CameraCruise : MonoBehaviour
{
    /// <summary>
    /// 相机移动时的点位数据
    /// </summary>
    [SerializeField]
    private CameraControl.PointEvent[] pointList;
    /// <summary>
    /// 相机能否在漫游后回到原位置
    /// </summary>
    [Tooltip("相机在漫游后是否回到原位置")]
    public bool isCruiseReturn = true;

    /// <summary>
    /// 开始漫游
    /// </summary>
    /// <param name="msg"></param>
    public void Begin(string msg)
    {
        GameManager.Instance.MainCamera.isCruiseReturn = isCruiseReturn;
        // A null msg throws here, because ToLower is called on it.
        switch (msg.ToLower())
        {
            case "movie":
                GameManager.Instance.MainCamera.ChangeToCruiseState(pointList, CameraControl.CruiseMode.Movie);
                break;

            default:
                GameManager.Instance.MainCamera.ChangeToCruiseState(pointList, CameraControl.CruiseMode.Normal);
                break;
        }
    }
}

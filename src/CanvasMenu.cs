/*
 * Entry screen: records a first-launch event once, shows the app version, and starts the game on
 * the first left mouse press.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 入口
/// </summary>
public class CanvasMenu : MonoBehaviour 
{
    /// <summary>
    /// 开始按钮
    /// </summary>
    [SerializeField]
    Button btnStart;
    /// <summary>
    /// 版本文本UI
    /// </summary>
    [SerializeField]
    Text txtVersion;

    bool isBegin;

    private void Start()
    {
        // The flag is saved right after the upload, so the Init event goes out only on a launch
        // where isNotNewInstall reads false.
        if(GameManager.Instance.isNotNewInstall == false)
        {
            LPAnalysis.UploadAccompolishedLevel("Init");
            GameManager.Instance.archive.Save("isNotNewInstall", true);
        }
        if (txtVersion)
        {
            txtVersion.text = Application.version;
        }
    }

    private void Update()
    {
        if(isBegin == false && Input.GetMouseButtonDown(0))
        {
            // isBegin stops later clicks from calling StartGame again.
            isBegin = true;
            GameManager.Instance.StartGame();
        }
    }
}

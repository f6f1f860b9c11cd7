/*
 * A trigger area that ends a level. When the player enters, each IEffect component on the player
 * gets a LevelExit effect, carrying the exit's centre and ToNextLevel as the callback. The area
 * also plays the transfer animation and sound. The scene change happens only when a receiver calls
 * NextLevel. That call records progress in the archive and then asks GameManager to load the next
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 关卡出口，使用时拖拽进关卡
/// </summary>
[AddComponentMenu("孤独星球/机关/关卡出口/关卡出口")]
public class LoadLevelArea : MonoBehaviour
{
    [Tooltip("需要跳转到的关卡名称")]
    [SerializeField]
    private string nextLevelName;
    [Tooltip("玩家传送到下一关的音效")]
    [SerializeField]
    private AudioClip soundTransfer;
    LoadLevelAreaAnimUnitSpine anim;
    void Start()
    {
        anim = GetComponentInChildren<LoadLevelAreaAnimUnitSpine>();
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // A fresh data object is built for each receiver, so no receiver shares data with
            // another.
            foreach (var item in other.GetComponents<Immersion.IEffect>())
            {
                if (item == null)
                {
                    continue;
                }
                LevelExitEffectData data = new LevelExitEffectData();
                data.originPos = GetComponent<Collider2D>().bounds.center;
                data.NextLevel = ToNextLevel;
                item.Affect(Immersion.EffectType.LevelExit, data);
            }
            if (anim)
            {
                anim.PlayTransport();
            }
            // The sound plays whether or not any receiver takes the effect.
            AudioSource.PlayClipAtPoint(soundTransfer, transform.position);
        }
    }
    void ToNextLevel()
    {
        // An empty level name logs a message and stops, so no progress is saved and no scene
        // loads.
        if (nextLevelName == string.Empty)
        {
            Debug.Log("没填下一关卡名");
            return;
        }
        //上报完成的关卡
        LPAnalysis.UploadAccompolishedLevel(SceneManager.GetActiveScene().name);
        //记录挑战模式/故事模式的最远通关
        string archiveModeName = string.Empty;
        // Only Tale and Challange modes pick an archive key for furthest progress.
        switch (GameManager.Instance.processMode)
        {
            case GameManager.GameProcessMode.Tale:
                archiveModeName = ConstValues.ArchiveName.TALE_LEVEL_NAME;
                break;
            case GameManager.GameProcessMode.Challange:
                archiveModeName = "Challange_Level";
                break;
            default:
                break;
        }
        // Reaching "Menu" stores "Level1" as the furthest level. Any other target stores its own
        // name. Progress is saved before the scene changes.
        if (nextLevelName == "Menu")
        {
            GameManager.Instance.archive.Save(archiveModeName, "Level1");
        }
        else
        {
            GameManager.Instance.archive.Save(archiveModeName, nextLevelName);
        }
        GameManager.Instance.NextScene(nextLevelName);
    }
}

/*
 * Keeps a level-switching overlay alive across scenes. The arrow buttons step through build
 * indices and the menu button loads LevelsShowTime. After each switch, DetectUselessUI either
 * removes a level-select canvas or shows the scene name, and then destroys any other
 * Canvas_TestPlayingUI.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Immersion;

public class UIArrowSwitchLevel : MonoBehaviour
{
    [SerializeField]
    private Button btnPreLvl;
    [SerializeField]
    private Button btnNextLvl;

    [SerializeField]
    private Text txtTitle;
    [SerializeField]
    private Button btnMenu;

    private int sceneIndex;
    private void Start()
    {
        DontDestroyOnLoad(this.gameObject);

        // This is read only once; scenes loaded by other means do not update sceneIndex.
        sceneIndex = SceneManager.GetActiveScene().buildIndex;
        btnPreLvl.onClick.AddListener(() =>
        {
            // Below 1 wraps to count-2, and count-1 or above goes to 1, so the first and last build
            // entries are skipped going back.
            int sIndex =  sceneIndex;
            sIndex--;
            if (sIndex < 1)
            {
                // With 10 scenes in build settings, pressing back on index 1 gives 0, which wraps
                // to 8.
                sIndex = SceneManager.sceneCountInBuildSettings-2;
            }
            else if(sIndex >=SceneManager.sceneCountInBuildSettings-1)
            {
                sIndex = 1;
            }

            sceneIndex = sIndex;
            SceneManager.LoadScene(sIndex);
            DetectUselessUI();
        });
        btnNextLvl.onClick.AddListener(() =>
        {
            // Going forward, count-1 or above wraps to 1, the same range as the back button.
            int sIndex = sceneIndex;
            sIndex++;
            if (sIndex <= 0)
            {
                sIndex = SceneManager.sceneCountInBuildSettings - 2;
            }
            else if (sIndex >= SceneManager.sceneCountInBuildSettings - 1)
            {
                // With 10 scenes, index 8 steps to 9, which equals count-1, so it wraps to 1.
                sIndex = 1;
            }

            sceneIndex = sIndex;
            SceneManager.LoadScene(sIndex);
            DetectUselessUI();
        });

        btnMenu.onClick.AddListener(() =>
        {
            SceneManager.LoadScene("LevelsShowTime");

            Destroy(GameObject.Find("Canvas_LevelSelect"));
            txtTitle.gameObject.SetActive(false);
        });

        DetectUselessUI();
    }

    //监测场景是否存在LevelSelect界面，以自动设置此UI是否启用
    private void DetectUselessUI()
    {
        // The 0.3 delay lets SceneManager.LoadScene, which completes after the current frame,
        // bring in the new scene's canvases before these lookups run.
        Components.WaitToDo(this, () =>
         {
             GameObject levelSelect = GameObject.Find("Canvas_LevelSelect");
             if (levelSelect)
             {
                 this.txtTitle.gameObject.SetActive(false);
                 Destroy(levelSelect);
             }
             else
             {
                 this.txtTitle.gameObject.SetActive(true);
                 this.txtTitle.text = SceneManager.GetActiveScene().name;
             }

             GameObject testPlayingUI = GameObject.Find("Canvas_TestPlayingUI");
             // Any other object found under this name is destroyed, while this persistent overlay
             // is kept.
             if (testPlayingUI != this.gameObject)
             {
                 Destroy(testPlayingUI);
             }
         }, 0.3f);
    }
}

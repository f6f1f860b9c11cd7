/*
 * Runs a level-select menu that survives scene loads. Start wires each button already in the
 * scroll content to load the scene named by its label, then hides the list and the mode toggles
 * and shows the return button. The menu removes itself when the chosen scene is "LevelsShowTime",
 * and also in ReturnMenu. Three grouped toggles set ctlMode. GetSceneName and RefreshScroll build
 * folder-by-folder button columns from scene files on disk, through the shared sceneList.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Immersion;
public class Levelselect : MonoBehaviour
{
    [SerializeField] private GameObject self;//本物体
    [SerializeField] private Button btnTemplate;//按钮模板
    [SerializeField] private ScrollRect scroll;//Scroll
    [SerializeField] private Text textTemplate;//标题模板
    [SerializeField] private Button btnReturn;//返回按钮
    [SerializeField] private Button btnInitSceneName;
    [SerializeField] private Text txtTitle;

    [SerializeField] private ToggleGroup tglGroupCtlMode;
    [SerializeField] private Toggle tgl4Dir;
    [SerializeField] private Toggle tgl8Dir;
    [SerializeField] private Toggle tglCircle;

    private ControlMode ctlMode = ControlMode.FourDir;

    private enum ControlMode
    {
        FourDir,
        EightDir,
        Circle,
    }

    List<KeyValuePair<string, List<string>>> sceneList = new List<KeyValuePair<string, List<string>>>();
    void Start()
    {
        btnInitSceneName.gameObject.SetActive(false);
        Button[] btns = scroll.content.GetComponentsInChildren<Button>();
        for (int i = 0; i < btns.Length; i++)
        {
            // sceneName is declared inside the loop, so each listener captures its own button's
            // label, and that text must be a scene name SceneManager can load.
            string sceneName = btns[i].GetComponentInChildren<Text>().text;
            btns[i].onClick.AddListener(() =>
            {
                SceneManager.LoadScene(sceneName);
                btnReturn.gameObject.SetActive(true);
                txtTitle.text = sceneName;
                scroll.gameObject.SetActive(false);

                tgl4Dir.gameObject.SetActive(false);
                tgl8Dir.gameObject.SetActive(false);
                tglCircle.gameObject.SetActive(false);

                // The self-destruct check runs through Components.WaitToDo, with 1 as its last
                // argument, rather than straight after LoadScene.
                Components.WaitToDo(this, () =>
                {
                    if (sceneName == "LevelsShowTime")
                    {
                        Destroy(gameObject);
                    }
                }, 1);
            });
        }
        // Keeps this menu, with its return button and title, alive when the chosen level loads.
        DontDestroyOnLoad(gameObject);
        txtTitle.gameObject.SetActive(true);

        btnReturn.gameObject.SetActive(false);
        btnReturn.onClick.AddListener(ReturnMenu);

        tgl4Dir.group = tglGroupCtlMode;
        tgl4Dir.onValueChanged.AddListener((bool trigger) =>
        {
            if (trigger)
            {
                ctlMode = ControlMode.FourDir;
            }
        });
        tgl8Dir.group = tglGroupCtlMode;
        tgl8Dir.onValueChanged.AddListener((bool trigger) =>
        {
            if (trigger)
            {
                ctlMode = ControlMode.EightDir;
            }
        });
        tglCircle.group = tglGroupCtlMode;
        tglCircle.onValueChanged.AddListener((bool trigger) =>
        {
            if (trigger)
            {
                ctlMode = ControlMode.Circle;
            }
        });
        // NotifyToggleOn makes the group switch off every toggle except tglCircle.
        tglGroupCtlMode.NotifyToggleOn(tglCircle);
    }

    public void ReturnMenu()
    {
        SceneManager.LoadScene("LevelsShowTime");
        Destroy(gameObject);
    }

    private void GetSceneName(string path)
    {
        char separatorChar = '/';
        if (Application.platform == RuntimePlatform.WindowsEditor)
            separatorChar = '\\';
        else if (Application.platform == RuntimePlatform.OSXEditor)
            separatorChar = '/';

        // Example: with separator '/', "Assets/Scenes/World1" gives folder name "World1".
        var folderName = path.Substring(path.LastIndexOf(separatorChar) + 1);
        var sceneNames = new List<string>();
        var paths = Directory.GetFiles(path, "*.unity");
        for (int i = 0; i < paths.Length; i++)
        {
            // Cuts out the text between the last separator and the last dot, so
            // "Assets/Scenes/World1/Level2.unity" becomes "Level2".
            sceneNames.Add(paths[i].Substring(paths[i].LastIndexOf(separatorChar) + 1, paths[i].LastIndexOf('.') - paths[i].LastIndexOf(separatorChar) - 1));
        }

        sceneList.Add(new KeyValuePair<string, List<string>>(folderName, sceneNames));

        // Subfolders are handled depth-first after their parent, and a folder with no scene files
        // still adds an entry with an empty list.
        var folders = Directory.GetDirectories(path);
        if (folders.Length > 0)
        {
            for (int i = 0; i < folders.Length; i++)
            {
                GetSceneName(folders[i]);
            }
        }
    }
    private void RefreshScroll()
    {
        int maxLenth = 0;
        for (int i = 0; i < sceneList.Count; i++)
        {
            // One extra row is counted for the folder's title above its buttons.
            int currentLength = sceneList[i].Value.Count + 1;
            if (currentLength > maxLenth)
                maxLenth = currentLength;
        }

        // Each cell is the template size plus 10 units of spacing.
        float width = btnTemplate.GetComponent<RectTransform>().sizeDelta.x + 10;
        float hight = btnTemplate.GetComponent<RectTransform>().sizeDelta.y + 10;
        float cWidth = width * sceneList.Count - scroll.GetComponent<RectTransform>().sizeDelta.x;
        float cHight = hight * maxLenth;
        scroll.content.GetComponent<RectTransform>().sizeDelta = new Vector2(cWidth, cHight);

        int indexTotal = 0;
        for (int i = 0; i < sceneList.Count; i++)
        {
            Text t = Instantiate(textTemplate);
            t.text = sceneList[i].Key;
            t.transform.SetParent(scroll.content);
            t.transform.localScale = Vector3.one;
            // Example: with a 160x30 template, width is 170 and hight 40, so folder 1's title is
            // centred at x = 255, y = -25.
            Vector3 pos = new Vector3(width * i + width / 2, (-hight - 10) / 2, 0);
            t.GetComponent<RectTransform>().localPosition = pos;
            t.gameObject.SetActive(true);

            for (int j = 0; j < sceneList[i].Value.Count; j++)
            {
                Button b = Instantiate(btnTemplate);
                b.GetComponentInChildren<Text>().text = sceneList[i].Value[j];
                b.transform.SetParent(scroll.content);
                b.transform.localScale = Vector3.one;
                // Continuing the example, button j sits at y = -40j - 60, so the first is at -60
                // and the second at -100, below the title.
                pos = new Vector3(width * i + width / 2, -hight * j - hight * 3 / 2, 0);
                b.GetComponent<RectTransform>().localPosition = pos;
                b.gameObject.SetActive(true);

                // Copied into a loop-local variable so each click handler loads its own scene.
                string sceneName = sceneList[i].Value[j];
                b.onClick.AddListener(() =>
                {
                    SceneManager.LoadScene(sceneName);
                    btnReturn.gameObject.SetActive(true);
                    txtTitle.gameObject.SetActive(false);
                    scroll.gameObject.SetActive(false);
                });
                indexTotal++;
            }
        }
    }
}

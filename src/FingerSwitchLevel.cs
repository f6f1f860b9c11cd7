/*
 * Changes scenes by build index from any scene. A one-finger horizontal swipe of at least 80% of
 * the resolution width, or the = and - keys, loads the next or previous scene, wrapping at both
 * ends. Touching with five fingers loads the level select scene. A single instance is registered
 * on GameManager and survives scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FingerSwitchLevel : MonoBehaviour {
	/// <summary>
	/// Re-armed only when no finger touches. A second finger clears it, so lifting one finger of a
	/// two-finger gesture is not read as a swipe.
	/// </summary>
	private bool isSceneChangable;//场景可否转变
	private float cameraSizeTimer;
	private bool isLevelSelectScene;
	private GameObject lvlSelect;

	private Vector2 startPos;
	private int curFingerId;

	void Start()
	{
        // The first instance registers itself and survives scene loads. Later copies are
        // destroyed at once, so a switch is not handled twice.
        if (GameManager.Instance.fingerSwitch == null)
		{
			DontDestroyOnLoad(gameObject);
            GameManager.Instance.fingerSwitch = gameObject;
        }
		else
		{
			Destroy(gameObject);
		}
	}

	void Update()
	{
		#region 手指多少滑动切换关卡
		if (Input.touchCount == 0)
		{
			isSceneChangable = true;
		}
		if (Input.touchCount == 1) {
			if (!isSceneChangable)
				return;
		
			if (Input.GetTouch (0).phase == TouchPhase.Began) {
				startPos = Input.GetTouch (0).position;
			}
			if (Input.GetTouch (0).phase == TouchPhase.Ended) {
				
				//End - Start < 0 <=> 向左滑 <=> 上一关卡
				if (Input.GetTouch (0).position.x - startPos.x < 0) {
					// Example: with a resolution width of 1920, a swipe must cover at least 1536
					// pixels. Swipes shorter than that load nothing.
					if (Mathf.Abs (Input.GetTouch (0).position.x - startPos.x) >= Screen.currentResolution.width * 0.8f) {
						// Swiping left from build index 0 wraps to the last scene in the build
						// settings.
						if (SceneManager.GetActiveScene ().buildIndex == 0) {
							SceneManager.LoadScene (SceneManager.sceneCountInBuildSettings - 1);
						} else {
							SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex - 1);
						}
						isLevelSelectScene = false;
					}
				}
				//End - Start > 0 <=> 向右 <=> 下一关卡
				if (Input.GetTouch (0).position.x - startPos.x > 0) {
					if (Mathf.Abs (Input.GetTouch (0).position.x - startPos.x) >= Screen.currentResolution.width * 0.8f) {
						// Swiping right from the last scene wraps to index 0.
						if (SceneManager.GetActiveScene ().buildIndex == SceneManager.sceneCountInBuildSettings - 1) {
							SceneManager.LoadScene (0);
						} else {
							SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex + 1);
						}
						isLevelSelectScene = false;
					}
				}
			}
		}

		if (Input.touchCount == 2) {
			isSceneChangable = false;
		}
		#endregion

		if (Input.GetKeyDown(KeyCode.Equals))
		{
			if (SceneManager.GetActiveScene().buildIndex == SceneManager.sceneCountInBuildSettings - 1)
			{
				SceneManager.LoadScene(0);
			}
			else
			{
				SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
			}
			isLevelSelectScene = false;
		}

		if (Input.GetKeyDown(KeyCode.Minus))
		{
			if (SceneManager.GetActiveScene().buildIndex == 0)
			{
				SceneManager.LoadScene(SceneManager.sceneCountInBuildSettings - 1);
			}
			else
			{
				SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1);
			}
			isLevelSelectScene = false;
		}

		// Fires on the frame the fifth finger begins. The canvas is looked up through a delayed
		// call, because LoadScene only finishes loading the new scene on a later frame.
		if (Input.touchCount == 5 && Input.GetTouch (4).phase == TouchPhase.Began)
		{
            SceneManager.LoadScene("LevelsShowTime");
            isLevelSelectScene = true;
			Immersion.Components.WaitToDo(this, () => { lvlSelect = GameObject.Find("Canvas_LevelSelect"); }, 1);
        }
        // Switching away from the level select with a swipe or a key removes its canvas.
        if (!isLevelSelectScene && lvlSelect)
        {
            Destroy(lvlSelect);
        }
    }
}

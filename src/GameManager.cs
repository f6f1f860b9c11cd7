/*
 * Runs the game as a persistent singleton. It ticks the game-progress state machine each frame,
 * switches scenes behind a loading mask, and supplies player and camera objects that it finds or
 * spawns on demand. Scene loads go from StartGame or NextScene into LoadLevelCoroutine, which
 * blocks input, waits for the mask, loads the scene and switches the progress state before
 * uncovering the screen. Save data goes through archive, both as plain keys and as jit snapshots
 * taken on every IMementoAction that UpdateArchiveObjects collected, so that scan must run before
 * SaveGameJit or LoadGameJit.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

using Immersion;
//遍历所有物体 查找存储接口 调用恢复状态接口
/// <summary>
/// FSM,用于管理游戏的跳转
/// 个体挂载 PlayerController
/// 总体挂载 GameManager
/// </summary>
public class GameManager : MonoBehaviour
{
	static GameManager instance = null;
	private PlayerController player;
	private CameraControl mainCamera;
	
	[HideInInspector]
	public GameObject fingerSwitch;

	public GameLoadSave archive = new PlayerPrefLoadSave ();

	private IMementoAction[] archiveObjects;

	[SerializeField]
	private GameManageMode manageMode;
	[HideInInspector]
	public GameProcessMode processMode;
	
	[HideInInspector]
	public int optimizeDistance = 35;
	
	[SerializeField]
	private float androidOsNum;
	
	[Tooltip("评论地址")]
	public string urlRate;

	//管理游戏
	StateMachine progressSm;
	//Loading界面
	StateMachine loadingSm;
	
	[HideInInspector]
	public GameStatus state;
	
	[HideInInspector]
	public bool isNotNewInstall = true;
	
	[HideInInspector]
	public bool isHighQuality = true;

	[HideInInspector]
	[Tooltip("Loading面板")]
	private CanvasLoading loadingPanel;
	
	Coroutine loadLevelCor;

	[SerializeField]
	[Tooltip("自动休眠时间")]
	private int sleepTimeout = 120;
	
	public static GameManager Instance
	{
		get
		{			
			// AddComponent runs Awake at once, which already assigns instance; the assignment here
			// then stores the same component.
			if(instance==null)
			{
			
				instance=new GameObject("GameManager").AddComponent<GameManager>();
			}
			return instance;
		}
	}
	
	public PlayerController Player
	{
		get
		{
			if (player == null) 
			{
				var p = GameObject.FindGameObjectWithTag("Player");
				if(p)
				{
					player = p.GetComponent<PlayerController>();
				}
			}
			// Only when no Player-tagged object exists is the prefab loaded. It is then moved to
			// the relive site with the lowest order: sites with orders 3, 1 and 2 place it at the
			// order-1 site.
			if(player==null)
			{
				player = ResLoad.Load("Player_V02").GetComponent<PlayerController>();

				var allRelives = GameObject.FindGameObjectsWithTag("Relive");
				if(allRelives.Length>0)
				{
					allRelives = allRelives.OrderBy(relive => relive.GetComponent<ReliveSite>().order).ToArray();
				    player.transform.position = allRelives[0].transform.position;
				}
			}
			return player;	
		}
	}
	
	public CameraControl MainCamera
	{
		get
		{
			if(mainCamera==null)
			{
				GameObject camera=GameObject.FindGameObjectWithTag("CameraControl");
				if(camera!=null)
				{
					return camera.GetComponent<CameraControl>();
				}
			}
			// Without a CameraControl-tagged object, the current main camera is destroyed before
			// the camera prefab is loaded, so the loaded one replaces it.
			if(mainCamera==null)
			{
				Destroy(Camera.main.gameObject);
				GameObject camera=ResLoad.Load("Main_Camera");
				if(camera)
				{
					return camera.GetComponent<CameraControl>();
				}
			}
			return null;
		}
	}
	
	void Awake()
	{
		// Both machines are built here because Start calls ChangeState on them.
		instance=this;
		progressSm = new StateMachine(this);
		loadingSm = new StateMachine(this);	
		isHighQuality = true;
		archive.Load ("isNotNewInstall", ref isNotNewInstall);
	}
	
	void Start()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			urlRate = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=YOUR_APP_ID&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software";
		}else if(Application.platform == RuntimePlatform.Android)
		{
			urlRate = "market://details?id=com.Daltelor.LP";
		}
		// Keeping this object across scene loads lets LoadLevelCoroutine keep running after the
		// scene it started in is unloaded.
		DontDestroyOnLoad (gameObject);
		// In Develop mode no progress state is entered and Update never ticks the machine, so a
		// scene runs without the game flow.
		if(manageMode==GameManageMode.Debug ||manageMode==GameManageMode.Release )
		{
			ChangeState(GameStatus.Logo);
		}
		
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.targetFrameRate = 60;
		}
		// Screen.sleepTimeout is in seconds, so the default of 120 lets the screen dim after two
		// minutes.
		Screen.sleepTimeout = sleepTimeout;
		LPAnalysis.FOXInitial ();
	}
	
	void Update()
	{
		if(manageMode == GameManageMode.Debug ||manageMode == GameManageMode.Release)
		{	
			progressSm.Update();
		}
	}
	
	private void ScanQuality()
	{
		string osInfo = SystemInfo.operatingSystem;
		switch(Application.platform)
		{
		case RuntimePlatform.Android:
		{
			string[] splitArray = osInfo.Split(new char[] { '/' }); 
			string oSVersionNum = splitArray[0].Substring(11,3);
			float  osVersion = float.Parse(oSVersionNum);
			if(osVersion>androidOsNum)
			{
				isHighQuality = true;
			}else
			{
				isHighQuality = false;
				
			}
		}
			break;
		case RuntimePlatform.IPhonePlayer:
		{
			isHighQuality = true;
		}
			break;
		}
		
	}
	
	public void StartGame()
	{ 
		string nextLevelName = string.Empty;
		switch(processMode)
		{
		case GameProcessMode.Tale:
			archive.Load(ConstValues.ArchiveName.TALE_LEVEL_NAME,ref nextLevelName);
			// Tale resumes the level stored under the tale key and starts with Movie while the
			// loaded name is empty.
			if(nextLevelName==string.Empty)
			{
				nextLevelName="Movie";
			}
			break;
		case GameProcessMode.Challange:
			archive.Load("Challange_Level",ref nextLevelName);
			break;
		}
		NextScene (nextLevelName);
	}
	
	public void ChangeState(GameStatus state)
	{	
		// Logo, Menu and Run also give the loading machine a fresh LoadingState, while Pause and
		// Over change only the progress state. Every SwitchTo exits the old state and constructs a
		// new one.
		switch(state)
		{
		case GameStatus.Logo:
			progressSm.SwitchTo<LogoState>();
			loadingSm.SwitchTo<LoadingState>();
			break;
		case GameStatus.Menu:
			progressSm.SwitchTo<MenuState>();
			loadingSm.SwitchTo<LoadingState>();
			break;
		case GameStatus.Run:
			progressSm.SwitchTo<RunState>();
			loadingSm.SwitchTo<LoadingState>();
			break;
		case GameStatus.Pause:
			progressSm.SwitchTo<PauseState>();
			break;
		case GameStatus.Over:
			progressSm.SwitchTo<OverState>();
			break;
		case GameStatus.Loading:
			Debug.Log("Loading State Invalid");
			break;
		}
	}

	public void NextScene(string sceneName)
	{
		loadLevelCor = StartCoroutine (LoadLevelCoroutine (sceneName));
	}

	//场景关卡切换
	private IEnumerator LoadLevelCoroutine(string sceneName)
	{
		string lvlName = string.Empty; 
		archive.Load(ConstValues.ArchiveName.TALE_LEVEL_NAME, ref lvlName);

		// Input stays off until the mask has vanished at the end, so nothing reaches either scene
		// mid-transition.
		Immersion.Inputs.DisableInput ();

		if (!loadingPanel) {
			loadingPanel = ResLoad.Load ("Canvas_Loading").GetComponent<CanvasLoading> ();
		}

		while (!loadingPanel) {
			yield return null;
		}
		loadingPanel.gameObject.SetActive (true);
		loadingPanel.MaskEmerge ();

		while (!loadingPanel.isMaskReady) {
			yield return null;
		}

		AsyncOperation loadAsy = SceneManager.LoadSceneAsync (sceneName);
		while ( !loadAsy.isDone) {
			yield return null;
		}

		// The state switch waits for the load to finish, so the new state's Init sees the new
		// scene's objects. Any name other than Menu counts as a playable level.
		if (sceneName == "Menu")
		{
			ChangeState(GameStatus.Menu);
		} else {
			ChangeState(GameStatus.Run);
		}

		loadingPanel.MaskVanish ();
		while (loadingPanel.isMaskReady) {
			yield return null;
		}

		Inputs.EnableInput ();
		loadingPanel.gameObject.SetActive (false);
	}
	
	//进入Debug模式时自动保存
	public void SaveGameJit()
	{
		Debug.Log("save");
		for(int i = 0;i<archiveObjects.Length;i++)
		{
			// Each collected object stores its state under the shared snapshot name jit, which
			// LoadGameJit restores.
			archiveObjects[i].CreateMem("jit");
		}
	}
	
	public void LoadGameJit()
	{
		Debug.Log("load");
		for(int i = 0;i < archiveObjects.Length; i++)
		{
			archiveObjects[i].RestoreMem("jit");
		}
	}
	//场景开始时候重新扫描一下 有存储功能的脚本
	public void UpdateArchiveObjects()
	{
		
		List<IMementoAction> tempList = new List<IMementoAction>();
		// FindObjectsOfType skips inactive objects, and GetComponent returns only the first
		// IMementoAction on an object, so at most one per GameObject is recorded.
		foreach(Transform tran in FindObjectsOfType<Transform>())
		{
			if(tran.GetComponent<IMementoAction>() != null)
			{
				tempList.Add(tran.GetComponent<IMementoAction>());
			}	
		}	
		archiveObjects = tempList.ToArray();
	}
	private enum GameManageMode
	{
		Develop,
		Debug,
		Release
	}
	public enum GameProcessMode
	{
		Tale,
		Challange
	}
	public enum GameStatus
	{
		Logo,
		Menu,
		Run,
		Pause,
		Over,
		Loading
	}
}

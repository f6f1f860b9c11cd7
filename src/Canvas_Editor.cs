/*
 * In-game debug panel that survives scene loads. Sliders edit the main camera's orthographic size
 * and the player's friction and max speed, with text labels echoing the values. Text fields show
 * device info and a frame rate. InitialComponent binds the sliders to the Player-tagged object and
 * runs again after every level load, so the sliders follow the player of the newly loaded scene.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 编辑器UI，用于游戏内部调试
/// </summary>
[DisallowMultipleComponent]
public class Canvas_Editor : MonoBehaviour 
{
    [Header("相机尺寸")]
    [SerializeField]
    private Slider sliderCameraSize;
    [SerializeField]
    private Text textCameraSize;

    [Header("角色摩擦力")]
    [SerializeField]
    private Slider sliderPlayerFriction;
    [SerializeField]
    private Text textPlayerFriction;

    [Header("角色最大速度")]
    [SerializeField]
    private Slider sliderPlayerMaxSpeed;
    [SerializeField]
    private Text textPlayerMaxSpeed;

    [SerializeField]
    private Button btnSdkTest;

    [SerializeField]
    private Text textSysInfo;
    [SerializeField]
    private Text textFps;

    /// <summary>
    /// Real-time start of the current FPS sample window.
    /// </summary>
    private float lastInterval;
    private int frame;
    private PlayerController player;

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        InitialComponent();
        btnSdkTest.onClick.AddListener(MyShowToast);
        lastInterval = Time.realtimeSinceStartup;
        textSysInfo.text = "OS: " + SystemInfo.operatingSystem + " | model: " + SystemInfo.deviceModel + " | type: " + SystemInfo.deviceType + " | G_type: " + SystemInfo.graphicsDeviceType + " | G_name: " + SystemInfo.graphicsDeviceName + " | G_vendor: " + SystemInfo.graphicsDeviceVendor + "---" + GameManager.Instance.isHighQuality + "---";
    }

    private void Update()
    {
        ShowFPS();
    }

    private void ShowFPS()
    {
        // Frames are counted only while the FPS label is active.
        if (!textFps.isActiveAndEnabled)
        {
            return;
        }
        frame++;
        // Real time is used, so the reading ignores Time.timeScale; for example, 62 frames over
        // 1.03 s gives 60 after truncation.
        if (Time.realtimeSinceStartup > lastInterval + 1)
        {
            float timeNow = Time.realtimeSinceStartup;
            textFps.text = "fps: " + (int)(frame / (timeNow - lastInterval));
            lastInterval = timeNow;
            frame = 0;
        }
    }

    public void MyShowToast()
    {
        // Calls a method named ShowToast on the current Unity activity through Android's Java
        // bridge.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("ShowToast", "Showing on Toast");
    }

    void ChangeCameraSize(float value)
    {
        // Slider 0..1 maps to size -10..20. For example, 0.5 gives 5. InitialComponent holds the inverse.
        Camera.main.orthographicSize = value * 30 - 10;
        textCameraSize.text = string.Format("{0:N2}", Camera.main.orthographicSize);
    }

    void ChangePlayerFriction(float value)
    {
        player.friction = value;
        textPlayerFriction.text = value.ToString();
    }

    void ChangePlayerMaxSpeed(float value)
    {
        player.maxSpeed = value;
        textPlayerMaxSpeed.text = string.Format("{0:N2}", value);
    }

    private void OnLevelWasLoaded(int level)
    {
        InitialComponent();
    }

    void InitialComponent()
    {
        // Without a Player-tagged object the sliders are left unbound and player keeps its
        // previous value.
        GameObject p = GameObject.FindWithTag("Player");
        if(!p)
        {
            return;
        }
        player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();

        // Inverse of the mapping in ChangeCameraSize: size 5 gives (5 + 10) / 30 = 0.5.
        sliderCameraSize.value = (Camera.main.orthographicSize + 10f) / 30f;
        textCameraSize.text = string.Format("{0:N2}", Camera.main.orthographicSize);
        sliderCameraSize.onValueChanged.AddListener(ChangeCameraSize);

        sliderPlayerFriction.value = player.friction;
        textPlayerFriction.text = player.friction.ToString();
        sliderPlayerFriction.onValueChanged.AddListener(ChangePlayerFriction);

        sliderPlayerMaxSpeed.value = player.maxSpeed;
        textPlayerMaxSpeed.text = string.Format("{0:N2}", player.maxSpeed);
        sliderPlayerMaxSpeed.onValueChanged.AddListener(ChangePlayerMaxSpeed);
    }
}

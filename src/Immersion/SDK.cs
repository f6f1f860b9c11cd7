/*
 * Unity component with two entry points: one calls the Java method Check on Unity's current
 * Android activity, and the other tells GameManager to start the game.
 */
using UnityEngine;

namespace Immersion
{
    public class SDK : MonoBehaviour
    {
        public SDK()
        {

        }

        public void CheckLicenseToStartGame()
        {
            AndroidJavaClass jClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jObject = jClass.GetStatic<AndroidJavaObject>("currentActivity");
            jObject.Call("Check");
        }

        public void StartGame()
        {
            GameManager.Instance.StartGame();
        }
    }
}

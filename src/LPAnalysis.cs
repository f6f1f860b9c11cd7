/*
 * Sends a custom analytics event naming each completed level. FOXInitial starts a third-party
 * tracking service from a config, then records an install and a session with it.
 */
using System.Collections.Generic;
using UnityEngine;

public class LPAnalysis
{
    private static int i;
    public static void UploadAccompolishedLevel(string levelName)
    {
        UnityEngine.Analytics.Analytics.CustomEvent("Accompolished", new Dictionary<string, object>() { { "levelName", levelName } });
    }

    #region NeoDeepEngine
    public static void FOXInitial()
    {
        Galtavex.Fox.activate(new Galtavex.FoxConfig()
        {
            androidAppId = 0,
            androidAppKey = "YOUR_APP_KEY",
            androidAppSalt = "YOUR_APP_SALT"
        });
        Galtavex.Fox.trackInstall();
        Galtavex.Fox.trackSession();
    }
    #endregion
}

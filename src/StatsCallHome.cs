/*
 * Sends a launch-preference stat to a stats server when the launcher is quitting. The first quit
 * request is cancelled, and a form with the device ID, the platform and an enabled or disabled
 * value is posted. The launcher quits again only after the reply contains OBTAINED.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StatsCallHome : MonoBehaviour {

    private string serverURL = "https://launcher-stats.example/gamescripts/launcherch.php";

    public static string LAUNCHER_ID = "0";
    public static string LAUNCHER_PLATFORM = "Editor";

    private string _value;
    private bool quit;
	// Use this for initialization
	void Start () {
        GetLauncherInfo();
	}

    void GetLauncherInfo() {
        // The static ID starts as 0 and is replaced by the device's unique identifier, so the id
        // field gets sent.
        if (LAUNCHER_ID == "0")
            CreateGameID();

        // Other platforms, such as the editor, keep the initial Editor label.
        switch (Application.platform) {
            case RuntimePlatform.WindowsPlayer:
                LAUNCHER_PLATFORM = "Windows";
                break;
            case RuntimePlatform.OSXPlayer:
                LAUNCHER_PLATFORM = "OSX";
                break;
            case RuntimePlatform.LinuxPlayer:
                LAUNCHER_PLATFORM = "Linux";
                break;
        }
    }

    public void SendInfo(string value) {
        _value = value;
        StartCoroutine(SendStatsInfo());
    }

    IEnumerator SendStatsInfo() {
        WWWForm form = new WWWForm();
        if (LAUNCHER_ID != "0")
            form.AddField("id", LAUNCHER_ID);

        form.AddField("platform", LAUNCHER_PLATFORM);
        form.AddField("value", _value);

        var connection = new WWW(serverURL, form);

        yield return connection;

        if (connection.error != null) {

            print(connection.error);
            yield break;
        } else {
            if (connection.text.Contains("OBTAINED")) {
                print("Stats sent. Value: " + _value);
                if (quit)
                    Application.Quit();
                yield break;
            } else {
                print(connection.text);
                yield break;
            }
        }
    }

    /// <summary>
    /// quit is false only on the first call, so only that call is cancelled, and the later
    /// Application.Quit from SendStatsInfo then proceeds. If the post fails or its reply lacks
    /// OBTAINED, no second quit is issued.
    /// </summary>
    void OnApplicationQuit() {
        if (!quit)
            Application.CancelQuit();

        if (GameObject.Find("AdvSettings").GetComponent<AdvancedSettings>().dontShowLauncher)
            SendInfo("DISABLED");
        else
            SendInfo("ENABLED");
        quit = true;
    }

    void CreateGameID()
    {
        LAUNCHER_ID = SystemInfo.deviceUniqueIdentifier;
    }

}

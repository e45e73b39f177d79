/*
 * Finds the game executable for the current platform at start, then each frame lights or dims the
 * play button depending on whether the patcher reports it is done downloading and the executable
 * exists. A click while allowed, or a call to skipLauncher, builds command-line flags from the
 * AdvancedSettings toggles, starts the executable and quits the launcher. QuitAndStartGame reuses
 * the exePath chosen in Start, so Start must have run first.
 */
using UnityEngine;
using System.IO;

public class Play : MonoBehaviour {

    private bool allowStartGame;

    public Texture2D playOn;
    public Texture2D playOff;

    private string exePath;

    /// <summary>
    /// Set only in Start, from a File.Exists check on exePath. It stays false on platforms with no
    /// matching branch, since exePath is then null.
    /// </summary>
    public bool kspExists;

    public AdvancedSettings advSet;
    public UpdateKSP update;

    public Texture2D cursorTexture;

	// Use this for initialization
	void Start () {
        string bitness = "";
	    kspExists = false;
        update = GameObject.Find("Update").GetComponent<UpdateKSP>();
        advSet = GameObject.Find("AdvSettings").GetComponent<AdvancedSettings>();
        if(Application.platform == RuntimePlatform.WindowsEditor)
            exePath = Path.Combine(Application.dataPath, "../KSP_win/KSP.exe");
        else if(Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // The 64-bit executable is used only when the setting asks for it, the OS string
            // reports 64bit and the file is present; otherwise the default executable is chosen.
            if((advSet.x64Player) && (SystemInfo.operatingSystem.Contains("64bit")) && (File.Exists(Path.Combine(Application.dataPath, "../KSP_x64.exe"))))
                exePath =  Path.Combine(Application.dataPath, "../KSP_x64.exe");
            else
                exePath = Path.Combine(Application.dataPath, "../KSP.exe");
        }
        else if(Application.platform == RuntimePlatform.OSXPlayer)
            exePath = Path.Combine(Application.dataPath, "../../KSP.app/Contents/MacOS/KSP");
        else if(Application.platform == RuntimePlatform.LinuxPlayer) {
            // Runs uname -a and reads its output to tell a 64-bit Linux system from a 32-bit one.
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.EnableRaisingEvents = false;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.FileName="uname";
            process.StartInfo.Arguments = "-a";
            process.Start();
            process.WaitForExit();
            // If the output cannot be read, the code falls back to the 64-bit name.
            try {
                bitness = process.StandardOutput.ReadToEnd();
                Debug.Log("Determining bitness: " + bitness);
            } catch (System.InvalidOperationException) {
                Debug.Log("Going for default bitness");
                bitness = "x86_64";
            }

            // Any output containing x86_64 picks the 64-bit binary; anything else, including an
            // empty read, picks the 32-bit one.
            if(bitness.Contains("x86_64"))
                exePath = Path.Combine(Application.dataPath, "../KSP.x86_64");
            else
                exePath = Path.Combine(Application.dataPath, "../KSP.x86");
            process.Close();
       }

        Debug.Log(SystemInfo.operatingSystem);
        Debug.Log("ExecPath = " + exePath);
        if (File.Exists(exePath))
            kspExists = true;
	}

    private bool shouldAllowPlay()
    {
        if (update.patcherIsDoneDownloading && kspExists)
            return true;
        return false;
    }
	
    /// <summary>
    /// Called every frame from Update, and the stored flag also gates the hover cursor and click
    /// handlers.
    /// </summary>
    public void AllowStartGame(bool allow)
    {
        allowStartGame = allow;

        if (allowStartGame)
            ChangeTexture(1);
        else
            ChangeTexture(0);
    }

    public void skipLauncher()
    {
        QuitAndStartGame();
    }
	// Update is called once per frame
	void Update () {

        AllowStartGame(shouldAllowPlay());
	}

    void QuitAndStartGame() {
        System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
        info.Arguments = launchFlags();
        // Matches any platform name containing this text, such as WindowsPlayer or WindowsEditor.
        // The game is asked to run elevated unless the manifest file exists relative to the root
        // path.
        if((Application.platform.ToString().Contains("indows")) && (!File.Exists(ApplicationRootPath() + "/../../appmanifest_220200.acf")))
            info.Verb = "runas";
        info.FileName = exePath;
        info.UseShellExecute = true;
        info.CreateNoWindow = true;
        System.Diagnostics.Process.Start(info);

        Application.Quit();
    }

    string launchFlags() {
        // Each set toggle appends one flag followed by a space, so with fakeFullS and noLog set
        // the result is "-popupwindow -nolog ".
        string flags = "";

        // LC_ALL=C goes into the launcher's environment, which the game inherits.
        if (advSet.extChar)
            System.Environment.SetEnvironmentVariable("LC_ALL", "C");

        if (advSet.fakeFullS)
            flags += "-popupwindow ";

        if (advSet.noLog)
            flags += "-nolog ";

        if (advSet.AMD)
            flags += "-force-gfx-st ";
        Debug.Log("Arguments: " + flags);
        return flags;
    }

    void ChangeTexture(int state) {
        switch (state){
            case 0:{
                GetComponent<Renderer> ().material.mainTexture = playOff;
            }
            break;
            case 1:{
                 GetComponent<Renderer> ().material.mainTexture = playOn;
            }
            break;
            default:
            break;
        }
    }

    void OnMouseEnter() {
        if(allowStartGame)
        if (Application.platform != RuntimePlatform.LinuxPlayer)
            Cursor.SetCursor(cursorTexture, new Vector2(5, 0), CursorMode.Auto);
    }

    void OnMouseExit() {
        if (allowStartGame)
            if (Application.platform != RuntimePlatform.LinuxPlayer)
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    void OnMouseDown() {
        if (allowStartGame)
            QuitAndStartGame();
    }

    /// <summary>
    /// On OSX the data folder sits one level deeper inside the app bundle, so one more parent step
    /// is added.
    /// </summary>
    public string ApplicationRootPath()
    {
        if (Application.platform != RuntimePlatform.OSXPlayer)
            return Application.dataPath + "/../";
        else
            return Application.dataPath + "/../../";
    }
}

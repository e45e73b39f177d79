/*
 * A launcher component that persists across scenes, compares the local build number with one
 * published by a server, keeps a patcher archive present and matching a server-reported MD5, and
 * opens update instructions when an update is allowed. Awake reads the local build number. Start
 * launches CheckUpdate and, when isSteam and advSet.already are both false, CheckPatcher, which
 * either verifies the existing archive or hands off to DownloadPatcher, whose WebClient callbacks
 * finish the check. The flags isChecking, allowUpdate and patcherIsDoneDownloading are shared by
 * these paths and read by Update and the mouse handlers. The Play and Settings gates stay closed
 * while downloading or patching. StartPatcher runs the patcher and sets checkAgainUpdates, which
 * FixedUpdate consumes to rerun CheckPatcher.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Diagnostics;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using Debug = UnityEngine.Debug;
using Process = System.Diagnostics.Process;
using System.Security.Cryptography.X509Certificates;
using ICSharpCode.SharpZipLib.Zip;

public class UpdateKSP : MonoBehaviour {

	/// <summary>
	/// Holds the local build number read in Awake, or -1 when neither build file exists, so that
	/// any published non-negative build compares as newer.
	/// </summary>
	private int buildID;
	public bool isSteam;
	public bool isExp;
	public bool patcherIsDoneDownloading;
	private string testURL;
	public bool test;
	public Texture2D updateOn, updateOff;
	public Play startGame;
	public Settings setting;
	public GameObject check;
	public TextMesh checktext;
	public UnityEngine.UI.Text versionText;
	public Vector3 startPosition = new Vector3(33.44f, -85.6f, 49.84611f);
	string checkstring;
	/// <summary>
	/// allowUpdate enables the highlighted texture, the custom cursor and opening
	/// updateInstructions on click.
	/// </summary>
	bool needsUpdate, allowUpdate;
	bool isChecking;
	Process Proc;
	public AdvancedSettings advSet;
	/// <summary>
	/// Raised by StartPatcher whenever the patcher has run or failed to start, so that FixedUpdate
	/// rechecks the archive afterwards.
	/// </summary>
	bool checkAgainUpdates;
	/// <summary>
	/// Parsed from the BUILD key of the version file, and stays 0 if no such line appears.
	/// </summary>
	int latestBuildID;

	string gameVersionURL = "https://launcher.example/files/KSP_LATEST_VERSION.vrs";
	string patcherHashURL = "https://launcher.example/kspstore/dp/patcher/index.php";
	/// <summary>
	/// {0} is the channel ("experimentals" or "production") and {1} is the code from GetOSCode;
	/// DownloadPatcher appends the extension, so production on Windows ends in
	/// production/win/Patcher.zip.
	/// </summary>
	string patcherDLRoot = "https://launcher.example/kspstore/dp/patcher/releases/{0}/{1}/Patcher";

	public string updateInstructions = "https://www.launcher.example/instructions.php";
	public Texture2D cursorTexture;

	private void Awake()
	{
		// Both this object and the status object survive scene loads, and whenever more than one
		// object tagged Update exists, this one is destroyed.
		DontDestroyOnLoad (this.gameObject);
		DontDestroyOnLoad (check.gameObject);
		if (GameObject.FindGameObjectsWithTag("Update").Length > 1) {
			Destroy (this.gameObject);
		}
			
		this.gameObject.transform.position = startPosition;

		// Needs to know whether or not this is a steam build
		if (!isSteam) {
			// The manifest two folders above the root path is looked for only when the flag was
			// not already set in the inspector.
			isSteam = File.Exists (ApplicationRootPath () + "/../../appmanifest_220200.acf");
		}
		this.advSet = GameObject.Find ("AdvSettings").GetComponent<AdvancedSettings>();
		patcherIsDoneDownloading = false;

		// buildID.txt takes precedence over buildID64.txt, and in either file the first line that
		// splits on '=' into exactly two parts supplies the number: "id = 1234" gives 1234, while
		// "a=b=c" is skipped.
		if (File.Exists(ApplicationRootPath() + "/buildID.txt")) 
		{
			foreach (string line in File.ReadAllLines(ApplicationRootPath() + "/buildID.txt")) {
				if (line.Contains ("=")) {
					string[] parts = line.Split ('=');

					if (parts.Length == 2) {
						this.buildID = int.Parse (parts [1].Trim ());
						print ("Local BuildID: " + this.buildID);
						return;
					} 
				}
			}
		} 
		else if (File.Exists(ApplicationRootPath() + "/buildID64.txt")) 
		{
			foreach (string line in File.ReadAllLines(ApplicationRootPath() + "/buildID64.txt")) {
				if (line.Contains ("=")) {
					string[] parts = line.Split ('=');

					if (parts.Length == 2) {
						this.buildID = int.Parse (parts [1].Trim ());
						print ("Local BuildID: " + this.buildID);
						return;
					} 
				}
			}
		} else {
			this.buildID = -1;
		}


			
	}

	void OnLevelWasLoaded(int level) {
		Vector3 pos = startPosition;
		// Level 1 keeps the x and y of startPosition but moves the object to z = -60, and every
		// other level restores startPosition.
		if (level == 1) {
			pos.z = -60f;
		}
		this.gameObject.transform.position = pos;

	}

	// Use this for initialization
	void Start () {

		needsUpdate = false;

		StartCoroutine(CheckUpdate());

		// With isSteam, the patcher is bypassed, so starting the game and opening settings are
		// enabled at once; otherwise the status object is shown while CheckPatcher runs.
		if (isSteam) {

			this.patcherIsDoneDownloading = true;
			this.startGame.AllowStartGame (true);
			setting.allowGoToSettings = true;
			Debug.Log("Allowed Start game");
		} else {
			this.allowUpdate = false;

			if (!this.advSet.already) {

				isChecking = true;
				this.check.SetActive (true);
				StartCoroutine (CheckPatcher ());

			}
		}
	}
	
	// Update is called once per frame
	void Update () {

		// While a check runs, the TextMesh is refreshed from checkstring each frame, since the
		// download progress callback only writes that string.
		if (!isChecking) {
			this.check.SetActive (false);
		} else {
			UpdateCheckText ();
		}

		if (this.allowUpdate) {
			ChangeTexture(1);
		}

	}

	void FixedUpdate () {
		// The flag is cleared before the coroutine starts, so each request launches exactly one
		// CheckPatcher.
		if (this.checkAgainUpdates) {
			this.checkAgainUpdates = false;
			StartCoroutine (CheckPatcher ());
		}
	}

	IEnumerator CheckUpdate() {
		
		this.checkstring = "Checking for Updates...";

	
		testURL = ApplicationRootPath() + "KSP_LATEST_VERSION.vrs";
		if (File.Exists (testURL)) {
			this.test = true;
		}

		WWW post = new WWW(this.test ? ("file://" + testURL) : this.gameVersionURL);
		yield return post;

		// On a fetch error the component removes itself, so its Update, FixedUpdate and mouse
		// handlers stop and the version text is never set.
		if(post.error != null){
			print ("Error connecting to KSP home. Unable to fetch version info. \nmsg: " + post.error);
			Destroy(this.gameObject.GetComponent<UpdateKSP>());
			yield break;
		}else{

			// Lines take the form "key = value", and the first BUILD line wins: "BUILD = 1500"
			// sets latestBuildID to 1500 and ends the scan.
			foreach(string line in post.text.Split('\n')){

				if (line.Contains ("=")) {
					string k = line.Split ('=') [0].Trim ();
					string v = line.Split ('=') [1].Trim ();

					if (k == "BUILD") {
						this.latestBuildID = int.Parse (v);
						print ("Last BuildID: " + this.latestBuildID);
						break;
					}
				}
			}
			versionText.text = "Installed version: " + buildID.ToString () + "\nMost recent version: " + latestBuildID.ToString ();
			// Only a strictly greater remote build enables the update link, so local 1400 against
			// remote 1500 qualifies while equal numbers do not.
			if(this.buildID < this.latestBuildID){
				
				this.allowUpdate = true;
			}

		}

	}

	IEnumerator CheckPatcher () {

		bool dlPatcher = false;

		// The archive name depends on the platform: Linux players expect Patcher.tar.gz and all
		// other platforms expect Patcher.zip.
		bool onAMac = Application.platform.ToString().Contains("OSX");
		bool onLinux = Application.platform == RuntimePlatform.LinuxPlayer;
		string patcherPath;
		if (onLinux) {
            patcherPath = ApplicationRootPath() + "Patcher.tar.gz";
		} else {

            patcherPath = ApplicationRootPath() + "Patcher.zip";
        }
		
		dlPatcher = !File.Exists(patcherPath);

		// When the archive already exists, the game may start right away, and the server is then
		// asked for the patcher MD5 for this OS, with experimental sent as 0.
		if (!dlPatcher) {
			this.patcherIsDoneDownloading = true;
			this.startGame.AllowStartGame (true);
			setting.allowGoToSettings = true;
			WWWForm form = new WWWForm ();
			form.AddField ("act", "patchermd5");
			form.AddField ("experimental", "0");
			form.AddField ("platID", GetOSCode());
			print ("Checking patcher at " + patcherHashURL);
			WWW patcherChecker = new WWW (patcherHashURL, form);
			yield return patcherChecker;
			// If the server cannot be reached, the local archive is kept, checking stops and the
			// update link is enabled.
			if(patcherChecker.error != null){
				print("Connecting to patcher updater: " + patcherChecker.error);
				dlPatcher = false;
				isChecking = false;
				allowUpdate = true;
				yield break;
			}
			// The archive is unpacked into the root path before hashing, and extraction errors are
			// only logged, so hashing uses whatever binary is present.
			FastZip fz = new FastZip ();
			try {
				fz.ExtractZip (patcherPath, ApplicationRootPath(), null);
			}catch(Exception e) {
				Debug.Log ("Something went wrong unpacking the file, reason: " + e);
			}
			string patcherBinary = (onAMac || onLinux) ? "Patcher" : "Patcher.exe";
			string serverMD5 = patcherChecker.text;
			// The binary path is relative, so it resolves against the working directory, and a
			// missing binary yields an empty hash that differs from any non-empty server hash.
			string patcherMD5 = File.Exists (patcherBinary) ? FileMD5String (patcherBinary) : "";
			// A response containing '<' is taken to be a server error page, so it is logged and no
			// redownload starts.
			if (serverMD5.Contains ("<")) {
				print ("Server returned an error: " + serverMD5);
			} else {
				print ("[Updater] Server reports that Patcher has MD5 of " + serverMD5);
				print ("[Updater] Our own copy of " + patcherBinary + " has MD5 of " + patcherMD5);
				// BytesToHex produces lowercase hex, so the server text must match exactly, with
				// the same case and no extra whitespace.
				if (!serverMD5.Equals (patcherMD5)) {
					print ("[Updater]  Well, they don't match.  Redownloading...");
					dlPatcher = true;
				} else {
					
					// At this point we know our local copy is valid and up to date with server.
					print ("ALLOW UPDATE? " + needsUpdate);
					if (needsUpdate || !startGame.kspExists) {
						allowUpdate = true;
					}
					isChecking = false;
				}
			}
		} else {
			print ("[Updater] Patcher does NOT exist! Redownloading.");
			dlPatcher = true;
		}


		// A download ends this coroutine, and PatcherDownloaded later clears isChecking and
		// decides allowUpdate.
		if (dlPatcher) {
			DownloadPatcher ();
			yield break;
		}


		// This is reached only when no download was needed, and a missing game install then
		// enables the update link.
		if (!startGame.kspExists) {
			allowUpdate = true;
		}

	}

	/// <summary>
	/// Closes the game and settings gates and downloads the archive in the background, with
	/// progress and completion arriving through DisplayDownloadProgress and PatcherDownloaded.
	/// </summary>
	void DownloadPatcher () {
		this.checkstring = "Downloading Patcher...";
		startGame.AllowStartGame (false);
		setting.allowGoToSettings = false;
		try {
			// The validation callback applies to the whole process and accepts a certificate only
			// when it reports no policy errors.
			ServicePointManager.ServerCertificateValidationCallback = delegate(object s, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
			{
				return sslPolicyErrors == SslPolicyErrors.None; };
		} catch(Exception e){
			print(e);
		}
		WebClient dlSite = new WebClient();
		dlSite.DownloadFileCompleted+=new System.ComponentModel.AsyncCompletedEventHandler(PatcherDownloaded);
		dlSite.DownloadProgressChanged+= new DownloadProgressChangedEventHandler(DisplayDownloadProgress);
		string dlTarget = ApplicationRootPath() + "Patcher";
		string extension;

		if (GetOSCode () == "linux") { 
			extension = ".tar.gz";
		} else {
			extension = ".zip";
		}

		string dlURL;

		// isExp selects the experimentals channel, otherwise production, and the file is saved as
		// Patcher plus the same extension in the root path.
		if (isExp) {
			dlURL = String.Format (patcherDLRoot, "experimentals", GetOSCode ()) + extension;
		} 
		else {
			dlURL = String.Format (patcherDLRoot, "production", GetOSCode ()) + extension;
		}
			
		dlTarget += extension;
		
		print (dlURL + " -> " + dlTarget);
		dlSite.DownloadFileAsync(new Uri(dlURL), dlTarget);

	}
	
	/// <summary>
	/// Extracts Patcher.zip when no Patcher file exists, marks the binary executable on macOS and
	/// Linux, runs it, and polls every two seconds until it exits before reopening the gates and
	/// requesting a recheck.
	/// </summary>
	IEnumerator StartPatcher () {

		bool dontWaitAfterAll = false;
		startGame.AllowStartGame (false);
		setting.allowGoToSettings = false;
		patcherIsDoneDownloading = false;
		bool onAMac = Application.platform.ToString().Contains("OSX");
		bool onLinux = Application.platform == RuntimePlatform.LinuxPlayer;
		if(!File.Exists(ApplicationRootPath() + "Patcher")){
			FastZip fz = new FastZip ();
			try {
				fz.ExtractZip (ApplicationRootPath() + "Patcher.zip", ApplicationRootPath() , null);
			}catch(Exception e) {
				Debug.Log ("Something went wrong unpacking the file, reason: " + e);
			}
		}
		if (onAMac || onLinux) {
			Process chmod = new Process();
			chmod.StartInfo.FileName = "chmod";
			chmod.StartInfo.Arguments = "775 \"" + ApplicationRootPath () + "Patcher\"";
			chmod.StartInfo.Verb = "runas";
			chmod.Start ();

		}
		if (onAMac) {
			InstallDependencies ();
		}
		try {
			Proc = new Process ();
			if (onAMac || onLinux) {
				Proc.StartInfo.FileName = "Patcher";
			} else {
				Proc.StartInfo.FileName = "Patcher.exe";
			}
			Proc.Start ();
		} catch (Exception e) {
			// If the process cannot start, the gates reopen at once and dontWaitAfterAll skips
			// polling a process that never ran.
			print ("Could not StartPatcher. The patch client could not be found or has no execution permission.\n\n" + e);
			startGame.AllowStartGame (true);
			setting.allowGoToSettings = true;
			patcherIsDoneDownloading = true;
			checkAgainUpdates = true;
			dontWaitAfterAll = true;
		}

		if (!dontWaitAfterAll) {
			while (!Proc.HasExited) {
				yield return new WaitForSeconds (2);
			}
		}
		print ("Patcher exited!");
		startGame.AllowStartGame (true);
		setting.allowGoToSettings = true;
		patcherIsDoneDownloading = true;
		checkAgainUpdates = true;
	}

	/// <summary>
	/// Runs synchronously on macOS, blocking while the brew package list is read and while any
	/// installs run.
	/// </summary>
	public void InstallDependencies ()
	{

		Debug.Log ("Installing dependencies");

		//Check for pyqt
		bool hasBrew = false;
		bool hasPyqt = false;
		Process pqScanner = new Process();
		pqScanner.StartInfo.FileName = @"sh";
		pqScanner.StartInfo.Arguments = @"/usr/local/bin/brew list";
		pqScanner.StartInfo.UseShellExecute = false;
		pqScanner.StartInfo.Verb = "";
		pqScanner.StartInfo.RedirectStandardOutput = true;
		pqScanner.StartInfo.RedirectStandardError = true;
		pqScanner.Start();
		string p = pqScanner.StandardOutput.ReadToEnd();
		string pe = pqScanner.StandardError.ReadToEnd();
		pqScanner.WaitForExit();
		Debug.Log (p);
		Debug.Log (pe);
		// Output mentioning pyqt means both tools are present; "not found" or "such file" on
		// either stream means brew itself is missing; anything else means brew is present without
		// pyqt.
		if (p.Contains ("pyqt")) {
			hasBrew = true;
			hasPyqt = true;

		} else if (p.Contains ("not found") || pe.Contains ("not found") || p.Contains ("such file") || pe.Contains ("such file")) {
			hasBrew = false;
			hasPyqt = false;
		} else {
			hasBrew = true;
			hasPyqt = false;
		}

		// The brew installer runs through osascript's do shell script and is awaited before any
		// pyqt install starts.
		if (!hasBrew) {
			
			string installerArg = "\"" + 
									"ruby -e \\\"$(curl -fsSL https://raw.githubusercontent.com/Homebrew/install/master/install)\\\"";
			Debug.Log ("Attempting to instal HOMEBREW " + installerArg);
			Process brewInstaller = new Process ();
			brewInstaller.StartInfo.FileName = "osascript";
			brewInstaller.StartInfo.Arguments = "-e 'do shell script " + installerArg + "\"'";
			brewInstaller.StartInfo.Verb = "runas";
			brewInstaller.StartInfo.CreateNoWindow = false;
			brewInstaller.Start ();
			brewInstaller.WaitForExit ();
		}
		if (!hasPyqt) {
			Debug.Log ("Attempting to instal PYQT");
			// pqScanner is reused with new arguments, and both streams are read to the end before
			// WaitForExit.
			pqScanner.StartInfo.FileName = @"sh";
			pqScanner.StartInfo.Arguments = @"/usr/local/bin/brew install pyqt";
			pqScanner.StartInfo.Verb = "runas";
			pqScanner.StartInfo.UseShellExecute = false;
			pqScanner.StartInfo.RedirectStandardOutput = true;
			pqScanner.StartInfo.RedirectStandardError = true;
			pqScanner.Start();
			string p2 = pqScanner.StandardOutput.ReadToEnd();
			string pe2 = pqScanner.StandardError.ReadToEnd();
			pqScanner.WaitForExit();
			Debug.Log (p2);
			Debug.Log (pe2);

		}
	}

	/// <summary>
	/// Platform names containing Windows map to win, those containing OSX map to osx, and all
	/// others map to linux; this code selects both the hash request and the download path.
	/// </summary>
	string GetOSCode () {
		if (Application.platform.ToString ().Contains ("Windows")) {
			return "win";
		}
		else if (Application.platform.ToString ().Contains ("OSX")) {
			return "osx";
		}
		return "linux";
	}

	public static byte[] FileMD5Bytes (string file) {
		return new MD5CryptoServiceProvider().ComputeHash(File.ReadAllBytes(file));
	}

	public static string FileMD5String (string file) {
		return BytesToHex(FileMD5Bytes(file));
	}
	
	/// <summary>
	/// Each byte becomes two lowercase hex digits, with a zero added for values below 16, so {0x0A,
	/// 0xFF} gives "0aff".
	/// </summary>
	public static string BytesToHex(byte[] b)
	{
		string result = string.Empty;
		foreach(byte b1 in b)
		{
			if (b1 < 16) {
				result = result + "0" + b1.ToString("x");
			} else {
				result += b1.ToString("x");
			}
		}
		return result;
	}
	
	/// <summary>
	/// Runs as the WebClient completion callback, and even a failed download, which is only logged,
	/// still ends checking and reopens settings.
	/// </summary>
	void PatcherDownloaded(System.Object sender,System.ComponentModel.AsyncCompletedEventArgs e) {
		if (e.Error != null) {
			print (e.Error);
		}
		else {
			print ("Downloaded fresh patcher!");
			this.patcherIsDoneDownloading = true;
		}
		this.isChecking = false;

		setting.allowGoToSettings = true;
		
		if (needsUpdate || !startGame.kspExists) {
			allowUpdate = true;
		}
	}

	/// <summary>
	/// Only writes checkstring, which Update copies into the TextMesh each frame while checking.
	/// </summary>
	void DisplayDownloadProgress(System.Object sender,DownloadProgressChangedEventArgs e) {
		this.checkstring = "Downloading Patcher...  " + e.ProgressPercentage + "%";
	}



	/// <summary>
	/// The cursor is not changed on Linux players, and the hotspot is set to (5, 0).
	/// </summary>
	void OnMouseEnter(){
		if(this.allowUpdate && Application.platform != RuntimePlatform.LinuxPlayer){
			UnityEngine.Cursor.SetCursor (this.cursorTexture, new Vector2(5f, 0f), UnityEngine.CursorMode.Auto);

		}
	}

	void OnMouseExit(){
		if(this.allowUpdate && Application.platform != RuntimePlatform.LinuxPlayer){
			UnityEngine.Cursor.SetCursor (null, Vector2.zero, UnityEngine.CursorMode.Auto);

		}
	}

	void OnMouseDown(){
		if(this.allowUpdate){
			Application.OpenURL (this.updateInstructions);
		}
	}

	void ChangeTexture(int state){

		switch(state){

			case(0):
				GetComponent<Renderer>().material.mainTexture = updateOff;
				break;

			case(1):
				GetComponent<Renderer>().material.mainTexture = updateOn;
				break;

		}

	}

	void UpdateCheckText(){
		this.checktext.text = this.checkstring;

	}

	/// <summary>
	/// Returns the folder above the data folder, or two folders above on macOS players, ending in
	/// '/', so that callers can append names such as "Patcher.zip" directly.
	/// </summary>
	public string ApplicationRootPath()
	{
		if (Application.platform == RuntimePlatform.OSXPlayer)
		{
			return Application.dataPath + "/../../";
		}
		else
		{
			return Application.dataPath + "/../";
		}
	}

}

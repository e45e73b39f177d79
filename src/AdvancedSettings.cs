/*
 * Holds six launcher flags in one object that survives scene loads, and stores them in a text file
 * of key=value lines. Awake resets the flags and sets the x64 flag from the OS name. Start picks
 * the file path, then either seeds and writes a new file or reads the existing one. Screens change
 * the flags through the string setters, and saveAdvancedSettings writes them back. Reading a file
 * whose launcher flag is set calls skipLauncher on the Play object, unless this copy is a
 * duplicate or has already saved.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class AdvancedSettings : MonoBehaviour
{
    public bool AMD = false;
    public bool dontShowLauncher = false;
    public bool extChar = false;
    public bool noLog = false;
    public bool fakeFullS = false;
    public bool already = false;
    public bool x64Player = false;
    public Play plyObj;

    private string path;
    private Dictionary<string, string> advancedDict = null;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        already = false;
        // Guards against a second copy after a scene reload. "already" marks the duplicate so it
        // cannot trigger skipLauncher; Destroy takes effect only at the end of the frame, so the
        // duplicate is also made inactive, which keeps lookups by name from finding it and skips
        // its Start.
        if (GameObject.FindGameObjectsWithTag("SettingsObj").Length > 1)
        {
            already = true;
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
        plyObj = GameObject.Find("Play").GetComponent<Play>();
        AMD = false;
        dontShowLauncher = false;
        extChar = false;
        noLog = false;
        fakeFullS = false;
        if (SystemInfo.operatingSystem.Contains("64bit"))
        {
            x64Player = true;
        }
        else
        {
            x64Player = false;
        }
        advancedDict = new Dictionary<string, string>();
    }
	
	// Use this for initialization
	void Start ()
	{
	    // In the Windows editor the file sits in a Settings_Data folder beside the data folder; in
	    // a player it sits inside the data folder.
	    if (Application.platform == RuntimePlatform.WindowsEditor)
	    {
	        path = Path.Combine(Application.dataPath, "../Settings_Data/E5150.cfg.bak");
	    }
	    else
	    {
	        path = Path.Combine(Application.dataPath, "E5150.cfg.bak");
	    }
	    Debug.Log("E5150 path: " + path);
		if (!File.Exists(path))
	    {
	        // Keys keep a trailing space so a saved line reads "KEY = value". saveAdvancedSettings
	        // overwrites these seed values with the current fields, which already hold the same
	        // defaults from Awake.
	        advancedDict.Add("DONT_SHOW_LAUNCHER ", "false");
	        advancedDict.Add("AMD_MODE ", "false");
            advancedDict.Add("NO_LOG_MODE ", "false");
            advancedDict.Add("FRAMELESS_WINDOW ", "false");
            advancedDict.Add("EXT_CHAR_MODE ", "false");
            if (SystemInfo.operatingSystem.Contains("64bit"))
            {
                advancedDict.Add("RUN_X64_PLAYER ", "true");
            }
            else
            {
                advancedDict.Add("RUN_X64_PLAYER ", "false");
            }
	        saveAdvancedSettings();
	    }
        else
	    {
	        loadAdvancedSettings();
	    }
        
	}

    private void loadAdvancedSettings()
    {
        Debug.Log("Loading Settings...");
        if (File.Exists(path))
        {
            string[] lines = File.ReadAllLines(path);
            foreach (string line in lines)
            {
                // Splits at the first '='. A line without one makes IndexOf return -1 and
                // Substring throw, and a repeated key makes Add throw. Example: "AMD_MODE = True"
                // has '=' at index 9, giving key "AMD_MODE " and value " True".
                string key = line.Substring(0,line.IndexOf("="));
                string value = line.Substring(line.IndexOf("=") + 1, line.Length - line.IndexOf("=") - 1);
                advancedDict.Add(key, value);
            }
        }
        // Keys missing from the file leave the defaults set in Awake. Convert.ToBoolean trims
        // surrounding spaces, so the leading space written on save parses fine; text other than
        // true or false, in any case, throws FormatException.
        if (advancedDict.ContainsKey("DONT_SHOW_LAUNCHER "))
        {
            dontShowLauncher = System.Convert.ToBoolean(advancedDict["DONT_SHOW_LAUNCHER "]);
        }
        if (advancedDict.ContainsKey("AMD_MODE "))
        {
            AMD = System.Convert.ToBoolean(advancedDict["AMD_MODE "]);
        }
        if (advancedDict.ContainsKey("NO_LOG_MODE "))
        {
            noLog = System.Convert.ToBoolean(advancedDict["NO_LOG_MODE "]);
        }
        if (advancedDict.ContainsKey("FRAMELESS_WINDOW "))
        {
            fakeFullS = System.Convert.ToBoolean(advancedDict["FRAMELESS_WINDOW "]);
        }
        if (advancedDict.ContainsKey("EXT_CHAR_MODE "))
        {
            extChar = System.Convert.ToBoolean(advancedDict["EXT_CHAR_MODE "]);
        }
        if (advancedDict.ContainsKey("RUN_X64_PLAYER "))
        {
            x64Player = System.Convert.ToBoolean(advancedDict["RUN_X64_PLAYER "]);
        }
        if (dontShowLauncher && !already)
        {
            plyObj.skipLauncher();
        }
    }

    public void saveAdvancedSettings()
    {
        // The leading space pairs with the key's trailing space to give lines like "AMD_MODE =
        // False". Keys read from the file that are not among these six stay in the dictionary and
        // are written back.
        advancedDict["DONT_SHOW_LAUNCHER "] = " " + dontShowLauncher.ToString();
        advancedDict["AMD_MODE "] = " " + AMD.ToString();
        advancedDict["NO_LOG_MODE "] = " " + noLog.ToString();
        advancedDict["FRAMELESS_WINDOW "] = " " + fakeFullS.ToString();
        advancedDict["EXT_CHAR_MODE "] = " " + extChar.ToString();
        advancedDict["RUN_X64_PLAYER "] = " " + x64Player.ToString();
        int count = 0;
        string[] advArr = new string[advancedDict.Count];
        foreach (KeyValuePair<string, string> keyValPair in advancedDict)
        {
            advArr[count] = keyValPair.Key + "=" + keyValPair.Value; 
            Debug.Log("AdvSettings: " + advArr[count]);
            count++;
        }
        File.WriteAllLines(path, advArr);
        // Blocks the skipLauncher call in any later load on this object.
        already = true;
    }

    /// <summary>
    /// Each setter parses "True" or "False" with Convert.ToBoolean and only changes the field;
    /// nothing reaches the file until saveAdvancedSettings runs.
    /// </summary>
    public void setAMDState(string state)
    {
        AMD = System.Convert.ToBoolean(state);
    }

    public void setLauncherState(string state)
    {
        dontShowLauncher = System.Convert.ToBoolean(state);
    }

    public void setCharState(string state)
    {
        extChar = System.Convert.ToBoolean(state);
    }

    public void setFullSState(string state)
    {
        fakeFullS = System.Convert.ToBoolean(state);
    }

    public void setunLogState(string state)
    {
        noLog = System.Convert.ToBoolean(state);
    }

    public void setx64State(string state)
    {
        x64Player = System.Convert.ToBoolean(state);
    }
}

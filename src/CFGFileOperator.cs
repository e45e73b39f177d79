/*
 * Loads the game's settings.cfg into a key/value dictionary plus a list of the remaining lines,
 * copies the values into public static fields, and writes them back on request. Start resolves the
 * settings and backup paths and refreshes the backup from a file that passes checkSettingsFile. It
 * then parses the lines above the PITCH_DOWN line, or rebuilds the file from the backup when the
 * current one is missing or rejected. initializeUIVariables fills the static fields from the
 * parsed data. saveSettings pushes them back into the dictionary and the TERRAIN preset line, then
 * writeSettingsFile regenerates the whole file, so Start must have filled cfgFileLines and
 * settingsDict before saveSettings runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class CFGFileOperator : MonoBehaviour
{
    /// <summary>
    /// Static values sit between initializeUIVariables, which sets them from the file, and
    /// saveSettings, which reads them back. Numeric quality options are floats written with format
    /// "0", so 2.6 is saved as "3".
    /// </summary>
    public static string terrainDetail;
    public static bool sm3Terrain;
    public static bool terrainScatters;
    public static float scatterDensity;
    public static float renderQ;
    public static float textureQ;
    public static bool fallbackPartShader;
    public static float aeroFXQ;
    /// <summary>
    /// Held as "WIDTHxHEIGHT", e.g. "1920x1080"; saveSettings splits it at the first 'x', so it
    /// must contain one or Substring throws.
    /// </summary>
    public static string resolution;
    public static bool fullScreen;
    public static float antialias;
    public static float vsync;
    public static float fpsLimit;
    public static float shipVol;
    public static float ambienceVol;
    public static float uiVol;
    public static float musicVol;
    public static float voicesVol;
    public static float normalizerThreshold;
    public static float normalizerResponsiveness;
    public static bool normalizerOnOff;

    /// <summary>
    /// After parsing, holds only the lines from PITCH_DOWN to the end of the file; the lines above
    /// it are represented by settingsDict.
    /// </summary>
    private List<String> cfgFileLines;
    /// <summary>
    /// Keys keep everything before '=' including trailing spaces, so "FULLSCREEN = True" is stored
    /// under "FULLSCREEN " with value " True"; every lookup below uses that spaced form.
    /// </summary>
    private Dictionary<String, String> settingsDict;
    private String settingsPath;
    private String bakPath;

    void Start()
    {
        settingsDict = new Dictionary<String, String>();

        // Both files are placed relative to Application.dataPath; on an OSX player the settings
        // file is two folders up instead of one.
        if (Application.platform == RuntimePlatform.OSXPlayer) { settingsPath = System.IO.Path.Combine(Application.dataPath, @"../../settings.cfg"); }
        else { settingsPath = System.IO.Path.Combine(Application.dataPath, @"../settings.cfg"); }

        // Only the Windows editor keeps the backup under Settings_Data one level up; other
        // platforms put it directly in the data folder.
        if (Application.platform == RuntimePlatform.WindowsEditor) { bakPath = System.IO.Path.Combine(Application.dataPath, @"../Settings_Data/settings.cfg.bak"); }
        else { bakPath = System.IO.Path.Combine(Application.dataPath, @"settings.cfg.bak"); }

        // The backup is refreshed only from a current file that passes the check, so a rejected
        // file leaves the backup that createSettingsFile then reads.
        if (File.Exists(settingsPath))
        {
            // Extract all lines from config file into a List, splitting settings at '='s
            cfgFileLines = File.ReadAllLines(settingsPath).ToList();
            // Copy current settings file to backup
            try
            {
                // checkSettingsFile inspects cfgFileLines, so the lines must be read before this
                // call; File.Copy with true replaces an existing backup.
                if (checkSettingsFile())
                {
                    File.Copy(settingsPath, bakPath, true);
                    Debug.Log("Backup file overwritten");
                }
            }
            catch (IOException e)
            {
                Debug.Log("Could not overwrite backup file, reason " + e.Message);
            }

            // A file without the version marker is treated as not a settings file and rebuilt from
            // the backup; initializeUIVariables below then sets the UI values from it.
            if (!checkSettingsFile())
            {
                createSettingsFile();
            }
            else
            {
                int skipCount = 0;

                foreach (String s in cfgFileLines)
                {
                    skipCount++;

                    // Parsing stops at the first line starting with PITCH_DOWN; that line and
                    // everything after it are kept verbatim, not parsed.
                    if (s.StartsWith("PITCH_DOWN"))
                    { break; }

                    // Comment and blank lines are skipped, as are lines with no '=' or with '=' at
                    // index 0. A key that appears twice makes Add throw.
                    if (!(s.StartsWith("//") || s == ""))
                    {
                        int splitIndx = s.IndexOf("=");
                        if (splitIndx > 0)
                        {
                            String key = s.Substring(0, splitIndx);
                            String value = s.Substring(splitIndx + 1, s.Length - splitIndx - 1);
                            settingsDict.Add(key, value);
                        }
                    }
                }
                // Removes the parsed lines but keeps PITCH_DOWN: with PITCH_DOWN at index 40,
                // skipCount is 41 and 40 lines are removed, leaving PITCH_DOWN at index 0. Without
                // a PITCH_DOWN line, all but the last line are removed.
                cfgFileLines.RemoveRange(0, skipCount - 1);
            }
        }
        else
        { createSettingsFile(); }
        // Runs in every branch, including after createSettingsFile has returned early on a
        // rejected backup.
        initializeUIVariables();
    }

    /// <summary>
    /// Rebuilds settings.cfg from the backup using the same parse as Start, then writes it.
    /// ReadAllLines throws if the backup does not exist. A rejected backup returns before parsing,
    /// so the dictionary stays empty and no file is written.
    /// </summary>
    private void createSettingsFile()
    {
        // We will only search in the backup file to get the correct options
        cfgFileLines = File.ReadAllLines(bakPath).ToList();
        if (!checkSettingsFile())
        {
            Debug.Log("Incompatible backup file");
            return;
        }

        int skipCount = 0;

        foreach (String s in cfgFileLines)
        {
            skipCount++;

            if (s.StartsWith("PITCH_DOWN"))
            { break; }

            if (!(s.StartsWith("//") || s == ""))
            {
                int splitIndx = s.IndexOf("=");
                if (splitIndx > 0)
                {
                    String key = s.Substring(0, splitIndx);
                    String value = s.Substring(splitIndx + 1, s.Length - splitIndx - 1);
                    settingsDict.Add(key, value);
                }
            }
        }
        cfgFileLines.RemoveRange(0, skipCount - 1);
        writeSettingsFile();
    }

    /// <summary>
    /// Regenerates the whole file as a two-line header, then one "key=value" line per dictionary
    /// entry, then the kept lines from PITCH_DOWN on. Comments and blank lines that stood above
    /// PITCH_DOWN are not written back. The array size, Count plus dictionary count plus 2, equals
    /// the number of lines filled, so no slot is left null.
    /// </summary>
    private void writeSettingsFile()
    {
        // We do a dict to allow for faster values to be searched using the keys
        // Yes, we create a whole new file since that is easier, than finding specific lines to modify individually
        String[] newConfigLines = new String[(cfgFileLines.Count + settingsDict.Count + 2)];

        newConfigLines[0] = "// KSP Game Settings";
        newConfigLines[1] = "";

        int cur = 2;
        foreach (KeyValuePair<String, String> kvp in settingsDict)
        {
            // The key keeps its trailing space and the value is joined without an added one. A
            // value set by saveSettings to 2 gives "QUALITY_PRESET =2", while an untouched value
            // keeps its leading space, as in "QUALITY_PRESET = 2".
            newConfigLines[cur] = kvp.Key + "=" + kvp.Value;
            cur++;
        }
        foreach (String s in cfgFileLines)
        {
            newConfigLines[cur] = s;
            cur++;
        }

        File.WriteAllLines(settingsPath, newConfigLines);
    }

    /// <summary>
    /// Copies the static fields into the dictionary and the terrain line, then rewrites the file.
    /// Keys absent from the file are not added, so a field whose key is missing is simply not
    /// saved.
    /// </summary>
    public void saveSettings()
    {
        // Get the index of the TERRAIN part
        Int32 terrainIndex = cfgFileLines.IndexOf("TERRAIN");
        // Relies on an exact "TERRAIN" line in the kept tail with the preset two lines below it.
        // terrainDetail keeps the text after '=' including its leading space, so "\tpreset = High"
        // is rewritten unchanged.
        terrainIndex += 2; //Increase by 2 so we point to preset

        // Write terrain detail to the config file
        cfgFileLines[terrainIndex] = "\tpreset =" + terrainDetail;
        Debug.Log("Terrain detail now: " + cfgFileLines[terrainIndex]);

        // The file stores "force shader model 2.0", the inverse of the sm3Terrain flag.
        if (settingsDict.ContainsKey("PLANET_FORCE_SHADER_MODEL_2_0 "))
        {
            settingsDict["PLANET_FORCE_SHADER_MODEL_2_0 "] = (!sm3Terrain).ToString();
        }
        if (settingsDict.ContainsKey("PLANET_SCATTER "))
        {
            settingsDict["PLANET_SCATTER "] = terrainScatters.ToString();
        }
        if (settingsDict.ContainsKey("PLANET_SCATTER_FACTOR "))
        {
            // Format "0.0" keeps one decimal, so 0.66 is saved as "0.7".
            settingsDict["PLANET_SCATTER_FACTOR "] = scatterDensity.ToString("0.0", CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("QUALITY_PRESET "))
        {
            settingsDict["QUALITY_PRESET "] = renderQ.ToString("0", CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("TEXTURE_QUALITY "))
        {
            settingsDict["TEXTURE_QUALITY "] = textureQ.ToString("0", CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("FALLBACK_PART_SHADERS "))
        {
            settingsDict["FALLBACK_PART_SHADERS "] = fallbackPartShader.ToString();
        }
        if (settingsDict.ContainsKey("AERO_FX_QUALITY "))
        {
            settingsDict["AERO_FX_QUALITY "] = aeroFXQ.ToString("0", CultureInfo.InvariantCulture);
        }
        // Both keys must exist. resolution is split at its first 'x', so "1920x1080" gives width
        // "1920" and height "1080".
        if (settingsDict.ContainsKey("SCREEN_RESOLUTION_WIDTH ") && settingsDict.ContainsKey("SCREEN_RESOLUTION_HEIGHT "))
        {
            settingsDict["SCREEN_RESOLUTION_WIDTH "] = resolution.Substring(0, resolution.IndexOf("x"));
            settingsDict["SCREEN_RESOLUTION_HEIGHT "] = resolution.Substring(resolution.IndexOf("x") + 1, resolution.Length - resolution.IndexOf("x") - 1);
        }
        if (settingsDict.ContainsKey("FULLSCREEN "))
        {
            settingsDict["FULLSCREEN "] = fullScreen.ToString();
        }
        if (settingsDict.ContainsKey("ANTI_ALIASING "))
        {
            settingsDict["ANTI_ALIASING "] = antialias.ToString("0", CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("SYNC_VBL "))
        {
            settingsDict["SYNC_VBL "] = vsync.ToString("0", CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("FRAMERATE_LIMIT "))
        {
            settingsDict["FRAMERATE_LIMIT "] = fpsLimit.ToString("0", CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("SHIP_VOLUME "))
        {
            // Volumes use the default float format with the invariant culture, so a decimal point
            // rather than a comma is written and float.Parse reads it back.
            settingsDict["SHIP_VOLUME "] = shipVol.ToString(CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("AMBIENCE_VOLUME "))
        {
            settingsDict["AMBIENCE_VOLUME "] = ambienceVol.ToString(CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("MUSIC_VOLUME "))
        {
            settingsDict["MUSIC_VOLUME "] = musicVol.ToString(CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("UI_VOLUME "))
        {
            settingsDict["UI_VOLUME "] = uiVol.ToString(CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("VOICE_VOLUME "))
        {
            settingsDict["VOICE_VOLUME "] = voicesVol.ToString(CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("SOUND_NORMALIZER_ENABLED "))
        {
            settingsDict["SOUND_NORMALIZER_ENABLED "] = normalizerOnOff.ToString();
        }
        if (settingsDict.ContainsKey("SOUND_NORMALIZER_THRESHOLD "))
        {
            settingsDict["SOUND_NORMALIZER_THRESHOLD "] = normalizerThreshold.ToString(CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("SOUND_NORMALIZER_RESPONSIVENESS "))
        {
            settingsDict["SOUND_NORMALIZER_RESPONSIVENESS "] = normalizerResponsiveness.ToString(CultureInfo.InvariantCulture);
        }

        // Writes every entry, including those this method did not change.
        writeSettingsFile();
    }

    /// <summary>
    /// Copies parsed values into the static fields. Conversions throw on malformed values, and
    /// numbers are read, as saveSettings writes them, in the invariant culture.
    /// </summary>
    private void initializeUIVariables()
    {
        // Get the index of the TERRAIN part
        Int32 terrainIndex = cfgFileLines.IndexOf("TERRAIN");
        // Runs on the tail left by RemoveRange, so TERRAIN is searched only among the lines from
        // PITCH_DOWN on.
        terrainIndex += 2; //Increase by 2 so we point to preset

        // Get the terrain detail to the config file
        terrainDetail = cfgFileLines[terrainIndex].Substring(
            cfgFileLines[terrainIndex].IndexOf('=') + 1,
            cfgFileLines[terrainIndex].Length - cfgFileLines[terrainIndex].IndexOf('=') - 1);

        if (settingsDict.ContainsKey("PLANET_FORCE_SHADER_MODEL_2_0 "))
        {
            // Convert.ToBoolean accepts "True" or "False" in any case with surrounding spaces, so
            // " True" parses; any other text throws FormatException.
            sm3Terrain = Convert.ToBoolean(settingsDict["PLANET_FORCE_SHADER_MODEL_2_0 "]);
            sm3Terrain = !sm3Terrain;
        }
        if (settingsDict.ContainsKey("PLANET_SCATTER "))
        {
            terrainScatters = Convert.ToBoolean(settingsDict["PLANET_SCATTER "]);
        }
        if (settingsDict.ContainsKey("PLANET_SCATTER_FACTOR "))
        {
            // The default number styles of float.Parse allow surrounding whitespace, so a value
            // like " 0.5" read from the file parses.
            scatterDensity = float.Parse(settingsDict["PLANET_SCATTER_FACTOR "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("QUALITY_PRESET "))
        {
            renderQ = float.Parse(settingsDict["QUALITY_PRESET "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("TEXTURE_QUALITY "))
        {
            textureQ = float.Parse(settingsDict["TEXTURE_QUALITY "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("FALLBACK_PART_SHADERS "))
        {
            fallbackPartShader = Convert.ToBoolean(settingsDict["FALLBACK_PART_SHADERS "]);
        }
        if (settingsDict.ContainsKey("AERO_FX_QUALITY "))
        {
            aeroFXQ = float.Parse(settingsDict["AERO_FX_QUALITY "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("SCREEN_RESOLUTION_WIDTH ") && settingsDict.ContainsKey("SCREEN_RESOLUTION_HEIGHT "))
        {
            // Values are trimmed because they keep the space after '='; " 1920" and " 1080" give
            // "1920x1080".
            resolution = settingsDict["SCREEN_RESOLUTION_WIDTH "].Trim() + "x" + settingsDict["SCREEN_RESOLUTION_HEIGHT "].Trim();
        }
        if (settingsDict.ContainsKey("FULLSCREEN "))
        {
            fullScreen = Convert.ToBoolean(settingsDict["FULLSCREEN "]);
        }
        if (settingsDict.ContainsKey("ANTI_ALIASING "))
        {
            antialias = float.Parse(settingsDict["ANTI_ALIASING "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("SYNC_VBL "))
        {
            vsync = float.Parse(settingsDict["SYNC_VBL "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("FRAMERATE_LIMIT "))
        {
            fpsLimit = float.Parse(settingsDict["FRAMERATE_LIMIT "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("SHIP_VOLUME "))
        {
            shipVol = float.Parse(settingsDict["SHIP_VOLUME "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("AMBIENCE_VOLUME "))
        {
            ambienceVol = float.Parse(settingsDict["AMBIENCE_VOLUME "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("MUSIC_VOLUME "))
        {
            musicVol = float.Parse(settingsDict["MUSIC_VOLUME "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("UI_VOLUME "))
        {
            uiVol = float.Parse(settingsDict["UI_VOLUME "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("VOICE_VOLUME "))
        {
            voicesVol = float.Parse(settingsDict["VOICE_VOLUME "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("SOUND_NORMALIZER_ENABLED "))
        {
            normalizerOnOff = Convert.ToBoolean(settingsDict["SOUND_NORMALIZER_ENABLED "]);
        }
        if (settingsDict.ContainsKey("SOUND_NORMALIZER_THRESHOLD "))
        {
            normalizerThreshold = float.Parse(settingsDict["SOUND_NORMALIZER_THRESHOLD "], CultureInfo.InvariantCulture);
        }
        if (settingsDict.ContainsKey("SOUND_NORMALIZER_RESPONSIVENESS "))
        {
            normalizerResponsiveness = float.Parse(settingsDict["SOUND_NORMALIZER_RESPONSIVENESS "], CultureInfo.InvariantCulture);
        }
    }

    // Because we do not want to accidentally overwrite what is not a settings file
    public bool checkSettingsFile()
    {
        // Looks at no more than the first 20 lines, or fewer in a shorter file; an empty list
        // returns false.
        for (int i = 0; i < 20 && i < cfgFileLines.Count; i++)
        {
            if (cfgFileLines[i].Contains("SETTINGS_FILE_VERSION = 1"))
            {
                return true;
            }
        }
        return false;
    }
}

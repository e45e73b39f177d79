/*
 * Binds six toggle buttons on the advanced options screen to the flags of the shared
 * AdvancedSettings object. Start finds that object, hooks one change handler to every toggle,
 * copies the stored flags into the toggles, then disables options that do not apply to the running
 * platform. Each toggle change is written to its flag at once, and commitCurrentSetting writes all
 * six again. Neither writes to disk; that is left to AdvancedSettings.saveAdvancedSettings.
 */
using UnityEngine;

public class AdvancedScreen : MonoBehaviour
{
    public UIStateToggleBtn AMDMode;
    public UIStateToggleBtn noLog;
    public SpriteText noLogText;
    public UIStateToggleBtn popUp;
    public SpriteText popUpText;
    public UIStateToggleBtn extCharMode;
    public SpriteText exCharText;
    public UIStateToggleBtn showHideLauncher;
    public AdvancedSettings advSettings;
    public UIStateToggleBtn x64But;
    public SpriteText x64Text;

    // Use this for initialization
    void Start()
    {
        // Looked up by name rather than taken from the inspector, because AdvancedSettings
        // destroys duplicate copies of itself and only the surviving instance stays active to be
        // found.
        advSettings = GameObject.Find("AdvSettings").GetComponent<AdvancedSettings>();
        // All six toggles share one handler, which tells them apart by comparing the sender with
        // each field.
        AMDMode.AddValueChangedDelegate(advChangedDel);
        noLog.AddValueChangedDelegate(advChangedDel);
        popUp.AddValueChangedDelegate(advChangedDel);
        extCharMode.AddValueChangedDelegate(advChangedDel);
        showHideLauncher.AddValueChangedDelegate(advChangedDel);
        x64But.AddValueChangedDelegate(advChangedDel);
        // Runs before the platform checks below, so a toggle can show Checked from stored settings
        // and still end up disabled.
        setInitialValues();

        // Disabling only blocks input; the flag keeps whatever value was loaded. No-log is
        // unavailable on macOS, popUp and x64 everywhere except Windows, and extended characters
        // everywhere except Linux.
        if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            noLog.controlIsEnabled = false;
            noLogText.Text = "This option is unavailable for this platform";
        }
        if (Application.platform != RuntimePlatform.WindowsPlayer)
        {
            popUp.controlIsEnabled = false;
            popUpText.Text = "This option is unavailable for this platform";
            x64But.controlIsEnabled = false;
            x64Text.Text = "This option is unavailable for this platform";

        }
        if (Application.platform != RuntimePlatform.LinuxPlayer)
        {
            extCharMode.controlIsEnabled = false;
            exCharText.Text = "This option is unavailable for this platform";
        }
    }

    /// <summary>
    /// Only sets toggles whose flag is true; a false flag leaves the toggle in whatever state it
    /// started in.
    /// </summary>
    void setInitialValues()
    {
        if (advSettings.AMD)
        {
            AMDMode.SetToggleState("Checked");
        }
        if (advSettings.fakeFullS)
        {
            popUp.SetToggleState("Checked");
        }
        if (advSettings.noLog)
        {
            noLog.SetToggleState("Checked");
        }
        if (advSettings.extChar)
        {
            extCharMode.SetToggleState("Checked");
        }
        if (advSettings.dontShowLauncher)
        {
            showHideLauncher.SetToggleState("Checked");
        }
        if (advSettings.x64Player)
        {
            x64But.SetToggleState("Checked");
        }
    }

    /// <summary>
    /// Pushes every toggle's state into AdvancedSettings, disabled toggles included, as the strings
    /// "True" and "False" that the setters parse with Convert.ToBoolean. Any state name other than
    /// "Checked" counts as false.
    /// </summary>
    public void commitCurrentSetting()
    {
        if (AMDMode.StateName == "Checked")
        {
            advSettings.setAMDState("True");
        }
        else
        {
            advSettings.setAMDState("False");
        }
        if (noLog.StateName == "Checked")
        {
            advSettings.setunLogState("True");
        }
        else
        {
            advSettings.setunLogState("False");
        }
        if (popUp.StateName == "Checked")
        {
            advSettings.setFullSState("True");
        }
        else
        {
            advSettings.setFullSState("False");
        }
        if (extCharMode.StateName == "Checked")
        {
            advSettings.setCharState("True");
        }
        else
        {
            advSettings.setCharState("False");
        }
        if (showHideLauncher.StateName == "Checked")
        {
            advSettings.setLauncherState("True");
        }
        else
        {
            advSettings.setLauncherState("False");
        }
        if (x64But.StateName == "Checked")
        {
            advSettings.setx64State("True");
        }
        else
        {
            advSettings.setx64State("False");
        }
    }

    /// <summary>
    /// Writes only the flag of the toggle that changed. Unlike the others, the no-log flag is
    /// written only while its control is enabled, so on macOS the loaded value is kept here.
    /// </summary>
    private void advChangedDel(IUIObject obj)
    {
        if (obj == AMDMode)
        {
            if (AMDMode.StateName == "Checked")
            {
                advSettings.setAMDState("True");
            }
            else
            {
                advSettings.setAMDState("False");
            }           
        }
        if (obj == noLog)
        {
            if (noLog.controlIsEnabled)
            {
                if (noLog.StateName == "Checked")
                {
                    advSettings.setunLogState("True");
                }
                else
                {
                    advSettings.setunLogState("False");
                }
            }
        }
        if (obj == popUp)
        {
            if (popUp.StateName == "Checked")
            {
                advSettings.setFullSState("True");
            }
            else
            {
                advSettings.setFullSState("False");
            }
        }
        if (obj == extCharMode)
        {
            if (extCharMode.StateName == "Checked")
            {
                advSettings.setCharState("True");
            }
            else
            {
                advSettings.setCharState("False");
            }
        }
        if (obj == showHideLauncher)
        {
            if (showHideLauncher.StateName == "Checked")
            {
                advSettings.setLauncherState("True");
            }
            else
            {
                advSettings.setLauncherState("False");
            }
        }
        if (obj == x64But)
        {
            if (x64But.StateName == "Checked")
            {
                advSettings.setx64State("True");
            }
            else
            {
                advSettings.setx64State("False");
            }
        }
    }
}

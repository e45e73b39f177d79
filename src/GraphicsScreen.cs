/*
 * Drives a graphics settings screen, keeping its controls in step with the static settings on
 * CFGFileOperator. Awake caches the display's resolutions, then Start builds one DynamicUIElement
 * per stepped option (a step count, a current index and one label per index), routes every control
 * to the single handler graphicsChangedDel, and loads the saved values into the controls. While
 * the screen is open, the handler only relabels controls and moves steps within their bounds.
 * commitCurrentSetting turns the control state back into config values, and setGraphicsProfile
 * applies a named preset. The option lists must exist before loading, committing or applying a
 * preset, so Start has to run before any of them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is the logic that runs the Graphics Screen (the UIs that allow the user to change game visual settings) through the UI Manager
/// </summary>
public class GraphicsScreen : MonoBehaviour
{
    //Terrain
    public SpriteText terrainDetailLabel;
    /// <summary>
    /// The slider runs from 0 to 1: below 0.5 reads as Low, 0.5 up to 0.66 as Default, and above
    /// that as High, both for the label and for the saved setting.
    /// </summary>
    public UISlider terrainDetailSlider;
    /// <summary>
    /// Toggle boxes are read and set through the state names "Checked" and "Unchecked"; any other
    /// state name counts as off when saving.
    /// </summary>
    public UIStateToggleBtn sm3ShaderBox;
    public SpriteText sm3ShaderLabel;
    public UIStateToggleBtn terrainScatterBox;
    public SpriteText terrainScatterLabel;
    public UISlider scatterDensitySlider;
    public SpriteText scatterDensityLabel;
    //Graphics Quality
    public UISlider renderQSlider;
    public SpriteText renderQLabel;
    /// <summary>
    /// Each minus/plus pair moves the current step of the matching DynamicUIElement by one and
    /// relabels from its list; a press at either end does nothing.
    /// </summary>
    public UIButton textureQMinusBut;
    public UIButton textureQPlusBut;
    public SpriteText textureQLabel;
    public UIStateToggleBtn fallBackShaderBox;
    public SpriteText fallBackShaderLabel;
    public UISlider aeroFXSlider;
    public SpriteText aeroFXLabel;
    //Screen Settings
    public UIButton screenResMinusBut;
    public UIButton screenResPlusBut;
    public SpriteText screenResLabel;
    public UIStateToggleBtn fullScreenBox;
    public SpriteText fullScreenLabel;
    public UIButton antiAliasMinusBut;
    public UIButton antiAliasPlusBut;
    public SpriteText antiAliasLabel;
    public UIButton vSyncMinusBut;
    public UIButton vSyncPlusBut;
    public SpriteText vSyncLabel;
    public UIButton frameLimitMinusBut;
    public UIButton frameLimitPlusBut;
    public SpriteText frameLimitLabel;
    //Resolutions
    public Resolution[] resolutions;
    //Drop-down objects
    public DynamicUIElement renderQObj;
    /// <summary>
    /// Built in Start; the controls read and write currentStep and show values[currentStep].
    /// </summary>
    public DynamicUIElement textureQObj;
    public DynamicUIElement aeroFXObj;
    public DynamicUIElement screenResObj;
    public DynamicUIElement antiAliasObj;
    public DynamicUIElement vSyncObj;
    public DynamicUIElement frameLimitObj;
    public DynamicUIElement terrainDetailObj;
    public DynamicUIElement scatterDensityObj;

    /// <summary>
    /// Awake runs before Start, so the resolution list is filled by the time Start sizes
    /// screenResObj from it.
    /// </summary>
    void Awake()
    {
        resolutions = Screen.resolutions;
    }

    /// <summary>
    /// Loads all available settings into object maps to run the UI and gets the current user's settings before displaying them.
    /// </summary>
    void Start()
    {
        //Setting the drop down values for each object that has N number of options
        terrainDetailObj = new DynamicUIElement();
        // totalSteps equals the number of labels added. For texture, anti-alias, vsync and frame
        // limit, setInitialUIValues later overwrites the current step from the saved config.
        terrainDetailObj.totalSteps = 3;
        terrainDetailObj.currentStep = 2;
        terrainDetailObj.values = new List<string>();
        terrainDetailObj.values.Add("Low");
        terrainDetailObj.values.Add("Default");
        terrainDetailObj.values.Add("High");

        scatterDensityObj = new DynamicUIElement();
        scatterDensityObj.totalSteps = 10;
        scatterDensityObj.currentStep = 9;
        scatterDensityObj.values = new List<string>();
        for (int i = 0; i < 10; i++)
        {
            // Ten labels, "0" to "90" in steps of ten.
            scatterDensityObj.values.Add(System.Convert.ToString(i * 10));
        }

        renderQObj = new DynamicUIElement();
        // The index equals the render slider value times five, so 0 is Fastest and 5 is Fantastic;
        // for example 0.6 gives index 3, "Good".
        renderQObj.totalSteps = 6;
        renderQObj.currentStep = 5;
        renderQObj.values = new List<string>();
        renderQObj.values.Add("Fastest");
        renderQObj.values.Add("Fast");
        renderQObj.values.Add("Simple");
        renderQObj.values.Add("Good");
        renderQObj.values.Add("Beautiful");
        renderQObj.values.Add("Fantastic");

        textureQObj = new DynamicUIElement();
        // Index 0 is full resolution and higher indexes are lower resolutions; the starting step
        // comes from the saved textureQ in setInitialUIValues.
        textureQObj.totalSteps = 4;
        textureQObj.values = new List<string>();
        textureQObj.values.Add("Full Res");
        textureQObj.values.Add("Half Res");
        textureQObj.values.Add("Quarter Res");
        textureQObj.values.Add("Eight Res");

        aeroFXObj = new DynamicUIElement();
        // The index equals the aero slider value times three, from 0 (Minimal) to 3 (Normal).
        aeroFXObj.totalSteps = 4;
        aeroFXObj.currentStep = 3;
        aeroFXObj.values = new List<string>();
        aeroFXObj.values.Add("Minimal");
        aeroFXObj.values.Add("Very Low");
        aeroFXObj.values.Add("Low");
        aeroFXObj.values.Add("Normal");

        screenResObj = new DynamicUIElement();
        // The starting step is the last resolution; with an empty list it is -1.
        screenResObj.totalSteps = resolutions.Length;
        screenResObj.currentStep = screenResObj.totalSteps - 1;
        screenResObj.values = new List<string>();
        foreach (Resolution res in resolutions)
        {
            // Labels read as width "x" height, for example "1920x1080"; the same strings are
            // compared with the saved resolution and saved back.
            screenResObj.values.Add(res.width.ToString() + "x" + res.height.ToString());
        }

        antiAliasObj = new DynamicUIElement();
        // On commit, step k is saved as 1, 2, 4 or 8 samples for k = 0 to 3.
        antiAliasObj.totalSteps = 4;
        antiAliasObj.currentStep = 3;
        antiAliasObj.values = new List<string>();
        antiAliasObj.values.Add("Off");
        antiAliasObj.values.Add("2x");
        antiAliasObj.values.Add("4x");
        antiAliasObj.values.Add("8x");

        vSyncObj = new DynamicUIElement();
        // The vsync step is saved as it is, from 0 to 2.
        vSyncObj.totalSteps = 3;
        vSyncObj.currentStep = 2;
        vSyncObj.values = new List<string>();
        vSyncObj.values.Add("Don't Sync");
        vSyncObj.values.Add("Every VBlank");
        vSyncObj.values.Add("Every Second VBlank");

        frameLimitObj = new DynamicUIElement();
        // Index 0 is Default and index k from 1 up stands for (k+2)*20 FPS, so 1 is "60 FPS" and 7
        // is "180 FPS": eight labels in all.
        frameLimitObj.totalSteps = 8;
        frameLimitObj.currentStep = 7;
        frameLimitObj.values = new List<string>();
        frameLimitObj.values.Add("Default");
        for (int i = 3; i < 10; i++)
        {
            frameLimitObj.values.Add(System.Convert.ToString(i * 20) + " FPS");
        }

        //Setting delegates
        terrainDetailSlider.AddValueChangedDelegate(new EZValueChangedDelegate(graphicsChangedDel));
        sm3ShaderBox.SetValueChangedDelegate(new EZValueChangedDelegate(graphicsChangedDel));
        terrainScatterBox.SetValueChangedDelegate(new EZValueChangedDelegate(graphicsChangedDel));
        scatterDensitySlider.SetValueChangedDelegate(new EZValueChangedDelegate(graphicsChangedDel));
        renderQSlider.SetValueChangedDelegate(new EZValueChangedDelegate(graphicsChangedDel));
        textureQMinusBut.SetValueChangedDelegate(new EZValueChangedDelegate(graphicsChangedDel));
        textureQPlusBut.SetValueChangedDelegate(new EZValueChangedDelegate(graphicsChangedDel));
        fallBackShaderBox.SetValueChangedDelegate(new EZValueChangedDelegate(graphicsChangedDel));
        aeroFXSlider.SetValueChangedDelegate(new EZValueChangedDelegate(graphicsChangedDel));
        screenResMinusBut.SetValueChangedDelegate(new EZValueChangedDelegate(graphicsChangedDel));
        screenResPlusBut.SetValueChangedDelegate(new EZValueChangedDelegate(graphicsChangedDel));
        fullScreenBox.SetValueChangedDelegate(new EZValueChangedDelegate(graphicsChangedDel));
        antiAliasMinusBut.SetValueChangedDelegate(new EZValueChangedDelegate(graphicsChangedDel));
        antiAliasPlusBut.SetValueChangedDelegate(new EZValueChangedDelegate(graphicsChangedDel));
        vSyncMinusBut.SetValueChangedDelegate(new EZValueChangedDelegate(graphicsChangedDel));
        vSyncPlusBut.SetValueChangedDelegate(new EZValueChangedDelegate(graphicsChangedDel));
        frameLimitMinusBut.SetValueChangedDelegate(new EZValueChangedDelegate(graphicsChangedDel));
        // Saved values are loaded only after the lists above exist, because the loader indexes
        // into them.
        frameLimitPlusBut.SetValueChangedDelegate(new EZValueChangedDelegate(graphicsChangedDel));

        //Getting the current user's settings
        setInitialUIValues();
    }

    /// <summary>
    /// Setting the current user's settings in the UI
    /// </summary>
    void setInitialUIValues()
    {
        //Interface objects
        switch (CFGFileOperator.terrainDetail)
        {
            // Saved strings carry a leading space and must match exactly; commitCurrentSetting
            // writes them in the same form. The positions 0, 0.5 and 1 fall inside the Low,
            // Default and High ranges.
            case " Default":
                terrainDetailSlider.defaultValue = 0.5f;
                terrainDetailSlider.Value = 0.5f;
                break;
            case " Low":
                terrainDetailSlider.defaultValue = 0.0f;
                terrainDetailSlider.Value = 0.0f;
                break;
            case " High":
                terrainDetailSlider.defaultValue = 1f;
                terrainDetailSlider.Value = 1f;
                break;
            // Any other value puts the slider at 0, the Low position. terrainDetailLabel is not
            // written here; only graphicsChangedDel sets it.
            default:
                terrainDetailSlider.defaultValue = 0.0f;
                terrainDetailSlider.Value = 0.0f;
                break;
        }

        // Each of the four boolean settings sets both the box state and its Enabled/Disabled
        // label.
        if (CFGFileOperator.sm3Terrain == true)
        {
            sm3ShaderBox.SetToggleState("Checked");
            sm3ShaderLabel.Text = "Enabled";
        }
        else
        {
            sm3ShaderBox.SetToggleState("Unchecked");
            sm3ShaderLabel.Text = "Disabled";
        }
        if (CFGFileOperator.terrainScatters == true)
        {
            terrainScatterBox.SetToggleState("Checked");
            terrainScatterLabel.Text = "Enabled";
        }
        else
        {
            terrainScatterBox.SetToggleState("Unchecked");
            terrainScatterLabel.Text = "Disabled";
        }
        if (CFGFileOperator.fallbackPartShader == true)
        {
            fallBackShaderBox.SetToggleState("Checked");
            fallBackShaderLabel.Text = "Enabled";
        }
        else
        {
            fallBackShaderBox.SetToggleState("Unchecked");
            fallBackShaderLabel.Text = "Disabled";
        }
        if (CFGFileOperator.fullScreen == true)
        {
            fullScreenBox.SetToggleState("Checked");
            fullScreenLabel.Text = "Enabled";
        }
        else
        {
            fullScreenBox.SetToggleState("Unchecked");
            fullScreenLabel.Text = "Disabled";
        }

        // The saved density is used directly as the slider position. The label rounds to one
        // decimal and prints it as a percent, so 0.37 shows "40%".
        scatterDensitySlider.defaultValue = CFGFileOperator.scatterDensity;
        scatterDensitySlider.Value = CFGFileOperator.scatterDensity;
        scatterDensityLabel.Text = (System.Math.Round(scatterDensitySlider.Value, 1)).ToString("0%");
        // A saved quality from 0 to 5 is scaled onto the 0–1 slider, so 3 becomes 0.6. Its integer
        // cast also indexes the label list and must lie from 0 to 5.
        renderQSlider.defaultValue = (CFGFileOperator.renderQ / 5f);
        renderQSlider.Value = (CFGFileOperator.renderQ / 5f);
        renderQLabel.Text = renderQObj.values[(int)CFGFileOperator.renderQ];
        // A saved aero level from 0 to 3 is scaled by a third; for example 2 gives about 0.667 and
        // the label "Low".
        aeroFXSlider.defaultValue = (CFGFileOperator.aeroFXQ / 3f);
        aeroFXSlider.Value = (CFGFileOperator.aeroFXQ / 3f);
        aeroFXLabel.Text = aeroFXObj.values[(int)CFGFileOperator.aeroFXQ];
        // The saved texture level is used directly as the list index, from 0 (Full Res) to 3.
        textureQLabel.Text = textureQObj.values[(int)CFGFileOperator.textureQ];
        textureQObj.currentStep = (int)CFGFileOperator.textureQ;

        // Only a resolution present in the list is applied. Otherwise the step stays at the last
        // entry from Start and the label is left as it was.
        if (screenResObj.values.Contains(CFGFileOperator.resolution))
        {
            screenResLabel.Text = CFGFileOperator.resolution;
            screenResObj.currentStep = screenResObj.values.IndexOf(screenResLabel.Text);
        }

        // Saved sample counts map to steps by halving: 1 gives 0 (Off), 2 gives 1, 4 gives 2, and
        // 8 gives 4.
        antiAliasObj.currentStep = (int)(System.Math.Floor(CFGFileOperator.antialias / 2f));
        // Clamping brings 8 samples (step 4) onto the last label, "8x".
        if (antiAliasObj.currentStep > 3)
        {
            antiAliasObj.currentStep = 3;
        }
        antiAliasLabel.Text = antiAliasObj.values[antiAliasObj.currentStep];
        // The saved vsync value is the step index itself, 0 to 2.
        vSyncObj.currentStep = (int)CFGFileOperator.vsync;
        vSyncLabel.Text = vSyncObj.values[vSyncObj.currentStep];
        if (CFGFileOperator.fpsLimit > 0)
        {
            // This inverts the commit formula: 60 FPS gives 3 − 2 = 1 and 180 gives 7. A value off
            // the 20 FPS grid truncates, so 70 gives 1.5 and lands on step 1.
            frameLimitObj.currentStep = (int)((CFGFileOperator.fpsLimit * 0.05) - 2);
        }
        else
        {
            // Zero or below means no limit; commit saves -1 for Default.
            frameLimitObj.currentStep = 0;
        }
        frameLimitLabel.Text = frameLimitObj.values[frameLimitObj.currentStep];
    }

    /// <summary>
    /// Event listeners that detect UI changes
    /// </summary>
    /// <param name="obj">These are the objects the listener's detecting</param>
    void graphicsChangedDel(IUIObject obj)
    {
        //Terrain detail
        if (obj == terrainDetailSlider)
        {
            // The three ranges leave a gap at exactly 0.66, where the label stays as it was.
            if (terrainDetailSlider.Value >= 0 && terrainDetailSlider.Value < 0.50)
            {
                terrainDetailLabel.Text = "Low";
            }
            // Exactly 0.5 reads as Default, which matches the position set for a saved Default.
            if (terrainDetailSlider.Value >= 0.50 && terrainDetailSlider.Value < 0.66)
            {
                terrainDetailLabel.Text = "Default";
            }
            if (terrainDetailSlider.Value > 0.66 && terrainDetailSlider.Value <= 1)
            {
                terrainDetailLabel.Text = "High";
            }
        }

        //SM3 Shaders
        else if (obj == sm3ShaderBox)
        {
            // The toggle branches only relabel; the config is written only in
            // commitCurrentSetting.
            if (sm3ShaderBox.StateName == "Checked")
            {
                sm3ShaderLabel.Text = "Enabled";
            }
            else
            {
                sm3ShaderLabel.Text = "Disabled";
            }
        }

        //Terrain Scatters
        else if (obj == terrainScatterBox)
        {
            if (terrainScatterBox.StateName == "Checked")
            {
                terrainScatterLabel.Text = "Enabled";
            }
            else
            {
                terrainScatterLabel.Text = "Disabled";
            }
        }

        //Full Screen
        else if (obj == fullScreenBox)
        {
            if (fullScreenBox.StateName == "Checked")
            {
                fullScreenLabel.Text = "Enabled";
            }
            else
            {
                fullScreenLabel.Text = "Disabled";
            }
        }

        //Fall Back Part Shader
        else if (obj == fallBackShaderBox)
        {
            if (fallBackShaderBox.StateName == "Checked")
            {
                fallBackShaderLabel.Text = "Enabled";
            }
            else
            {
                fallBackShaderLabel.Text = "Disabled";
            }
        }

        //Texture Quality ++
        else if (obj == textureQPlusBut)
        {
            // "Plus" moves toward index 0, Full Res, so it raises quality and stops at the first
            // entry.
            if (textureQObj.currentStep != 0)
            {
                textureQObj.currentStep--;
                textureQLabel.Text = textureQObj.values[textureQObj.currentStep];
            }
        }

        //Texture Quality --
        else if (obj == textureQMinusBut)
        {
            // "Minus" moves toward the last entry, Eight Res.
            if (textureQObj.currentStep != (textureQObj.totalSteps - 1))
            {
                textureQObj.currentStep++;
                textureQLabel.Text = textureQObj.values[textureQObj.currentStep];
            }
        }

        //Resolution --
        else if (obj == screenResMinusBut)
        {
            // Minus moves toward the first entry of the cached resolution list.
            if (screenResObj.currentStep != 0)
            {
                screenResObj.currentStep--;
                screenResLabel.Text = screenResObj.values[screenResObj.currentStep];
            }
        }

        //Resolution ++
        else if (obj == screenResPlusBut)
        {
            // The bound is one below the count, so the step never passes the last resolution.
            if (screenResObj.currentStep < (screenResObj.totalSteps - 1))
            {
                screenResObj.currentStep++;
                Debug.Log("Step: " + screenResObj.currentStep);
                screenResLabel.Text = screenResObj.values[screenResObj.currentStep];
            }
        }

        //Anti-Alias --
        else if (obj == antiAliasMinusBut)
        {
            if (antiAliasObj.currentStep > 0)
            {
                antiAliasObj.currentStep--;
                Debug.Log("Step: " + screenResObj.currentStep);
                antiAliasLabel.Text = antiAliasObj.values[antiAliasObj.currentStep];
            }
        }

        //Anti-Alias ++
        else if (obj == antiAliasPlusBut)
        {
            // Stops at step 3, "8x".
            if (antiAliasObj.currentStep < (antiAliasObj.totalSteps - 1))
            {
                antiAliasObj.currentStep++;
                antiAliasLabel.Text = antiAliasObj.values[antiAliasObj.currentStep];
            }
        }

        //VSync --
        else if (obj == vSyncMinusBut)
        {
            // VSync steps run from 0, "Don't Sync", to 2, "Every Second VBlank".
            if (vSyncObj.currentStep != 0)
            {
                vSyncObj.currentStep--;
                vSyncLabel.Text = vSyncObj.values[vSyncObj.currentStep];
            }
        }

        //VSync ++
        else if (obj == vSyncPlusBut)
        {
            if (vSyncObj.currentStep != (vSyncObj.totalSteps - 1))
            {
                vSyncObj.currentStep++;
                vSyncLabel.Text = vSyncObj.values[vSyncObj.currentStep];
            }
        }

        //Frame Limit --
        else if (obj == frameLimitMinusBut)
        {
            // Step 0 is "Default", the no-limit choice.
            if (frameLimitObj.currentStep != 0)
            {
                frameLimitObj.currentStep -= 1;
                frameLimitLabel.Text = frameLimitObj.values[frameLimitObj.currentStep];
            }
        }

        //Frame Limit ++
        else if (obj == frameLimitPlusBut)
        {
            // Stops at step 7, "180 FPS".
            if (frameLimitObj.currentStep != (frameLimitObj.totalSteps - 1))
            {
                frameLimitObj.currentStep += 1;
                frameLimitLabel.Text = frameLimitObj.values[frameLimitObj.currentStep];
            }
        }

        //Scatter Density Slider
        else if (obj == scatterDensitySlider)
        {
            // Only the label changes; commit saves the raw slider value.
            scatterDensityLabel.Text = (System.Math.Round(scatterDensitySlider.Value, 1)).ToString("0%");
        }

        //Render Q Slider
        else if (obj == renderQSlider)
        {
            // Math.Round rounds halves to even: 0.55 gives 2.75, then 3 ("Good"), while exactly
            // 0.5 gives 2.5, then 2 ("Simple"). The slider must stay within 0–1 to keep the index
            // within 0–5.
            int step = (int)(System.Math.Round(renderQSlider.Value * 5));
            renderQLabel.Text = renderQObj.values[step];
        }

        //AeroFX Slider
        else if (obj == aeroFXSlider)
        {
            // For example 0.33 gives 0.99, then 1 ("Very Low"), and 0.66 gives 1.98, then 2
            // ("Low").
            int step = (int)(System.Math.Round(aeroFXSlider.Value * 3));
            aeroFXLabel.Text = aeroFXObj.values[step];
        }

    }

    /// <summary>
    /// Called by the UI Manager when user navigates away from the Graphics menu; this sends setting updates to CFGFileOperator to be saved
    /// </summary>
    public void commitCurrentSetting()
    {
        //Terrain Detail
        if (terrainDetailSlider.Value >= 0.0f && terrainDetailSlider.Value < 0.50f)
        {
            // These are the same thresholds the label uses, written with the leading space the
            // loader expects.
            CFGFileOperator.terrainDetail = " Low";
        }
        else if (terrainDetailSlider.Value >= 0.50f && terrainDetailSlider.Value < 0.66f)
        {
            CFGFileOperator.terrainDetail = " Default";
        }
        else
        {
            // The else branch catches every other value, so exactly 0.66, where the label does not
            // change, saves as High.
            CFGFileOperator.terrainDetail = " High";
        }

        //SM3 Shaders
        if (sm3ShaderBox.StateName == "Checked")
        {
            // Any state name other than "Checked" saves as false; the three toggles below follow
            // the same rule.
            CFGFileOperator.sm3Terrain = true;
        }
        else
        {
            CFGFileOperator.sm3Terrain = false;
        }

        //Terrain Scatters
        if (terrainScatterBox.StateName == "Checked")
        {
            CFGFileOperator.terrainScatters = true;
        }
        else
        {
            CFGFileOperator.terrainScatters = false;
        }

        //Full Screen
        if (fullScreenBox.StateName == "Checked")
        {
            CFGFileOperator.fullScreen = true;
        }
        else
        {
            CFGFileOperator.fullScreen = false;
        }

        //Fallback Part Shaders
        if (fallBackShaderBox.StateName == "Checked")
        {
            CFGFileOperator.fallbackPartShader = true;
        }
        else
        {
            CFGFileOperator.fallbackPartShader = false;
        }

        //Scatter Density Slider
        CFGFileOperator.scatterDensity = scatterDensitySlider.Value;
        // Rounded to the step that the label shows; for example 0.55 stores 3 ("Good").
        CFGFileOperator.renderQ = (float)System.Math.Round(renderQSlider.Value * 5);
        // Uses the same rounding as the label, so 0.66 saves as 2.
        CFGFileOperator.aeroFXQ = (float)System.Math.Round(aeroFXSlider.Value * 3);
        // The step index is saved as it is, from 0 (Full Res) to 3.
        CFGFileOperator.textureQ = textureQObj.currentStep;
        // The label string is saved, in the same form setInitialUIValues looks for in the list.
        CFGFileOperator.resolution = screenResObj.values[screenResObj.currentStep];
        // The step index is saved as it is, from 0 to 2.
        CFGFileOperator.vsync = vSyncObj.currentStep;

        /*  The anti-alias dropdown has four options (Off, 2x, 4x, 8x); doubling the step gives 0, 2, 4 or 6.
            The config file stores 1 for no anti-aliasing and 2, 4 or 8 otherwise,
            so 0 is saved as 1 and 6 is saved as 8.
        */

        int aaAdjust = (antiAliasObj.currentStep * 2);

        // Steps 1 and 2 already give 2 and 4, so only 0 and 6 need remapping.
        if (aaAdjust == 6)
        {
            aaAdjust = 8;
        }
        else if (aaAdjust == 0)
        {
            aaAdjust = 1;
        }

        CFGFileOperator.antialias = aaAdjust;

        if (frameLimitObj.currentStep == 0)
        {
            // -1 stands for Default; the loader treats any value of zero or below as Default.
            CFGFileOperator.fpsLimit = -1;
        }
        else
        {
            // For example step 4 saves (4+2)*20 = 120 FPS.
            CFGFileOperator.fpsLimit = ((frameLimitObj.currentStep + 2) * 20);
        }

    }

    /// <summary>
    /// Set the values of all UI objects according to the selected Graphics Preset
    /// </summary>
    /// 
    /// <remarks>
    /// Default user settings are available in the Graphics Menu to provide a quick settings alternative
    /// </remarks>
    /// <param name="profile">This is the graphics setting the user selects</param>
    public void setGraphicsProfile(string profile)
    {
        // The profile string must match exactly, in upper case; any other string changes nothing.
        // Sliders and toggles only get new values here, not labels, while each stepped option gets
        // its step and label together.
        if (profile == "MINIMUM")
        {
            terrainDetailSlider.Value = 0.0f;
            sm3ShaderBox.SetToggleState("Unchecked");
            terrainScatterBox.SetToggleState("Unchecked");
            scatterDensitySlider.Value = 0.0f;
            // A render position of 0 is "Fastest", and the last texture step is "Eight Res".
            renderQSlider.Value = 0.0f;
            textureQObj.currentStep = (textureQObj.values.Count - 1);
            textureQLabel.Text = textureQObj.values[textureQObj.currentStep];
            fallBackShaderBox.SetToggleState("Checked");
            aeroFXSlider.Value = 0.0f;
            antiAliasObj.currentStep = 0;
            antiAliasLabel.Text = antiAliasObj.values[antiAliasObj.currentStep];
            vSyncObj.currentStep = 0;
            vSyncLabel.Text = vSyncObj.values[vSyncObj.currentStep];
            frameLimitObj.currentStep = 0;
            frameLimitLabel.Text = frameLimitObj.values[frameLimitObj.currentStep];
        }
        else if (profile == "LOW")
        {
            terrainDetailSlider.Value = 0.0f;
            sm3ShaderBox.SetToggleState("Unchecked");
            terrainScatterBox.SetToggleState("Unchecked");
            scatterDensitySlider.Value = 0.0f;
            // 0.4 times 5 rounds to 2, "Simple"; 0.33 maps to aero step 1, and frame step 1 is "60
            // FPS".
            renderQSlider.Value = 0.4f;
            textureQObj.currentStep = (textureQObj.values.Count - 1);
            textureQLabel.Text = textureQObj.values[textureQObj.currentStep];
            fallBackShaderBox.SetToggleState("Checked");
            aeroFXSlider.Value = 0.33f;
            antiAliasObj.currentStep = 0;
            antiAliasLabel.Text = antiAliasObj.values[antiAliasObj.currentStep];
            vSyncObj.currentStep = 0;
            vSyncLabel.Text = vSyncObj.values[vSyncObj.currentStep];
            frameLimitObj.currentStep = 1;
            frameLimitLabel.Text = frameLimitObj.values[frameLimitObj.currentStep];
        }
        else if (profile == "NORMAL")
        {
            // 0.6 lies in the Default range of the terrain slider.
            terrainDetailSlider.Value = 0.6f;
            sm3ShaderBox.SetToggleState("Checked");
            terrainScatterBox.SetToggleState("Unchecked");
            scatterDensitySlider.Value = 0.0f;
            // 0.6 gives render step 3, "Good"; Count − 2 is texture step 2, "Quarter Res".
            renderQSlider.Value = 0.6f;
            textureQObj.currentStep = (textureQObj.values.Count - 2);
            textureQLabel.Text = textureQObj.values[textureQObj.currentStep];
            fallBackShaderBox.SetToggleState("Unchecked");
            // 0.66 times 3 rounds to 2, "Low"; the last vsync step is "Every Second VBlank".
            aeroFXSlider.Value = 0.66f;
            antiAliasObj.currentStep = 1;
            antiAliasLabel.Text = antiAliasObj.values[antiAliasObj.currentStep];
            vSyncObj.currentStep = (vSyncObj.values.Count - 1);
            vSyncLabel.Text = vSyncObj.values[vSyncObj.currentStep];
            // Half of 8 steps is step 4, "120 FPS".
            frameLimitObj.currentStep = (int)(System.Math.Floor(frameLimitObj.totalSteps / 2.0));
            frameLimitLabel.Text = frameLimitObj.values[frameLimitObj.currentStep];
        }
        else if (profile == "HIGH")
        {
            terrainDetailSlider.Value = 1f;
            sm3ShaderBox.SetToggleState("Checked");
            terrainScatterBox.SetToggleState("Checked");
            scatterDensitySlider.Value = 0.5f;
            // 0.8 gives render step 4, "Beautiful"; Count − 3 is step 1, "Half Res".
            renderQSlider.Value = 0.8f;
            textureQObj.currentStep = (textureQObj.values.Count - 3);
            textureQLabel.Text = textureQObj.values[textureQObj.currentStep];
            fallBackShaderBox.SetToggleState("Unchecked");
            aeroFXSlider.Value = 1f;
            antiAliasObj.currentStep = 2;
            antiAliasLabel.Text = antiAliasObj.values[antiAliasObj.currentStep];
            vSyncObj.currentStep = (vSyncObj.values.Count - 1);
            vSyncLabel.Text = vSyncObj.values[vSyncObj.currentStep];
            // Two thirds of 8 is 5.33, floored to step 5, "140 FPS".
            frameLimitObj.currentStep = (int)(System.Math.Floor((2 * frameLimitObj.totalSteps / 3.0)));
            frameLimitLabel.Text = frameLimitObj.values[frameLimitObj.currentStep];
        }
        else if (profile == "MAXIMUM")
        {
            terrainDetailSlider.Value = 1f;
            sm3ShaderBox.SetToggleState("Checked");
            terrainScatterBox.SetToggleState("Checked");
            scatterDensitySlider.Value = 1.0f;
            renderQSlider.Value = 1.0f;
            // Step 0 is "Full Res".
            textureQObj.currentStep = 0;
            textureQLabel.Text = textureQObj.values[textureQObj.currentStep];
            fallBackShaderBox.SetToggleState("Unchecked");
            aeroFXSlider.Value = 1f;
            // The last anti-alias step is "8x", and Count − 2 for vsync is step 1, "Every VBlank".
            antiAliasObj.currentStep = (antiAliasObj.values.Count - 1);
            antiAliasLabel.Text = antiAliasObj.values[antiAliasObj.currentStep];
            vSyncObj.currentStep = (vSyncObj.values.Count - 2);
            vSyncLabel.Text = vSyncObj.values[vSyncObj.currentStep];
            // The last frame step is "180 FPS".
            frameLimitObj.currentStep = frameLimitObj.values.Count - 1;
            frameLimitLabel.Text = frameLimitObj.values[frameLimitObj.currentStep];
        }
    }

}

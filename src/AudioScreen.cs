/*
 * Binds the audio options screen to the static settings on CFGFileOperator. Start hooks one change
 * handler to every slider and to the normalizer toggle. initUI then copies the stored values into
 * the controls and fills their labels. While the screen is open, only the labels follow the
 * controls. commitCurrentSetting copies the control values back and undoes the scaling used for
 * the two normalizer sliders.
 */
using System;
using UnityEngine;

public class AudioScreen : MonoBehaviour
{
    public UISlider spaceCraftSlider;
    public SpriteText spaceCraftTag;
    public UISlider ambienceSlider;
    public SpriteText ambienceTag;
    public UISlider uiSlider;
    public SpriteText uiTag;
    public UISlider musicSlider;
    public SpriteText musicTag;
    public UISlider voicesSlider;
    public SpriteText voicesTag;
    public UISlider thresholdSlider;
    public SpriteText thresholdTag;
    public UISlider responsivenessSlider;
    public SpriteText responsivenessTag;
    public UIStateToggleBtn normalizerBox;
    public SpriteText normalizerTag;

    // Use this for initialization
    void Start()
    {
        spaceCraftSlider.AddValueChangedDelegate(audioChangedDel);
        ambienceSlider.AddValueChangedDelegate(audioChangedDel);
        uiSlider.AddValueChangedDelegate(audioChangedDel);
        musicSlider.AddValueChangedDelegate(audioChangedDel);
        voicesSlider.AddValueChangedDelegate(audioChangedDel);
        thresholdSlider.AddValueChangedDelegate(audioChangedDel);
        responsivenessSlider.AddValueChangedDelegate(audioChangedDel);
        normalizerBox.SetValueChangedDelegate(audioChangedDel);

        initUI();
    }

    void initUI()
    {
        spaceCraftSlider.defaultValue = CFGFileOperator.shipVol;
        spaceCraftSlider.Value = CFGFileOperator.shipVol;
        ambienceSlider.defaultValue = CFGFileOperator.ambienceVol;
        ambienceSlider.Value = CFGFileOperator.ambienceVol;
        uiSlider.defaultValue = CFGFileOperator.uiVol;
        uiSlider.Value = CFGFileOperator.uiVol;
        musicSlider.defaultValue = CFGFileOperator.musicVol;
        musicSlider.Value = CFGFileOperator.musicVol;
        voicesSlider.defaultValue = CFGFileOperator.voicesVol;
        voicesSlider.Value = CFGFileOperator.voicesVol;
        // The threshold slider holds the threshold divided by 5, and the responsiveness slider
        // holds the responsiveness divided by 32. Example: a threshold of 2.5 gives slider value
        // 0.5, and a responsiveness of 16 also gives 0.5.
        thresholdSlider.defaultValue = CFGFileOperator.normalizerThreshold/5f;
        thresholdSlider.Value = CFGFileOperator.normalizerThreshold/5f;
        responsivenessSlider.defaultValue = CFGFileOperator.normalizerResponsiveness/32f;
        responsivenessSlider.Value = CFGFileOperator.normalizerResponsiveness/32f;
        if (CFGFileOperator.normalizerOnOff == true)
        {
            normalizerBox.SetToggleState("Checked");
            normalizerTag.Text = "Enabled";
        }
        else
        {
            normalizerBox.SetToggleState("Unchecked");
            normalizerTag.Text = "Disabled";
        }
        // Volumes show as percentages. The value is rounded to two places, and the "0%" format
        // multiplies by 100, so 0.756 becomes 0.76 and shows "76%".
        spaceCraftTag.Text = Math.Round(spaceCraftSlider.Value, 2).ToString("0%");
        ambienceTag.Text = Math.Round(ambienceSlider.Value, 2).ToString("0%");
        uiTag.Text = Math.Round(uiSlider.Value, 2).ToString("0%");
        musicTag.Text = Math.Round(musicSlider.Value, 2).ToString("0%");
        voicesTag.Text = Math.Round(voicesSlider.Value, 2).ToString("0%");
        // The normalizer labels show the unscaled values: a slider at 0.5 shows "2.5" for the
        // threshold and "16" for responsiveness.
        thresholdTag.Text = Math.Round((thresholdSlider.Value * 5), 2).ToString("0.0");
        responsivenessTag.Text = Math.Round((responsivenessSlider.Value * 32), 2).ToString("0");
    }

    /// <summary>
    /// Updates only the label of the control that sent the event; the settings themselves change
    /// only in commitCurrentSetting.
    /// </summary>
    private void audioChangedDel(IUIObject obj)
    {
        if (obj == spaceCraftSlider)
        {
            spaceCraftTag.Text = Math.Round(spaceCraftSlider.Value, 2).ToString("0%");
        }
        else if (obj == ambienceSlider)
        {
            ambienceTag.Text = Math.Round(ambienceSlider.Value, 2).ToString("0%");
        }
        else if (obj == uiSlider)
        {
            uiTag.Text = Math.Round(uiSlider.Value, 2).ToString("0%");
        }
        else if (obj == musicSlider)
        {
            musicTag.Text = Math.Round(musicSlider.Value, 2).ToString("0%");
        }
        else if (obj == voicesSlider)
        {
            voicesTag.Text = Math.Round(voicesSlider.Value, 2).ToString("0%");
        }
        else if (obj == thresholdSlider)
        {
            thresholdTag.Text = Math.Round((thresholdSlider.Value * 5), 2).ToString("0.0");
        }
        else if (obj == responsivenessSlider)
        {
            responsivenessTag.Text = Math.Round((responsivenessSlider.Value * 32), 2).ToString("0");
        }
        else if (obj == normalizerBox)
        {
            if (normalizerBox.StateName == "Checked")
            {
                normalizerTag.Text = "Enabled";
            }
            else
            {
                normalizerTag.Text = "Disabled";
            }
        }
    }

    /// <summary>
    /// Writes every control back whether or not it was touched; a toggle state other than "Checked"
    /// turns the normalizer off.
    /// </summary>
    public void commitCurrentSetting()
    {
        if (normalizerBox.StateName == "Checked")
        {
            CFGFileOperator.normalizerOnOff = true;
        }
        else
        {
            CFGFileOperator.normalizerOnOff = false;
        }


        CFGFileOperator.ambienceVol = ambienceSlider.Value;
        CFGFileOperator.uiVol = uiSlider.Value;
        CFGFileOperator.musicVol = musicSlider.Value;
        CFGFileOperator.voicesVol = voicesSlider.Value;
        CFGFileOperator.shipVol = spaceCraftSlider.Value;
        // Undo the scaling from initUI, so a threshold slider at 0.5 stores 2.5 and a
        // responsiveness slider at 0.5 stores 16.
        CFGFileOperator.normalizerThreshold = thresholdSlider.Value * 5;
        CFGFileOperator.normalizerResponsiveness = responsivenessSlider.Value * 32;
    }
}

/*
 * Runs the settings screen, where six buttons share one callback that either switches among the
 * graphics, audio and advanced panels or saves and leaves. Update restates the tab buttons every
 * frame, so the active tab shows state 2 and the others state 0. Saving always commits the
 * graphics screen, commits the audio and advanced screens only if they were opened, and then
 * writes both settings files.
 */
using UnityEngine;

public class SettingsUI : MonoBehaviour {

    public UIButton graphics, audio, advanced, accept, apply, cancel;

    public Transform graphicsObjs, audioObjs, advancedObjs;

    public GraphicsScreen gs;
    public AudioScreen ass;
    public CFGFileOperator file;
    public AdvancedScreen adv;

    public AdvancedSettings advS;

    /// <summary>
    /// Drives the tab highlight in Update. It starts as GRAPHICS and changes only in
    /// editorChangedDel.
    /// </summary>
    private activeScreen theActiveScreen;

    /// <summary>
    /// Each flag is set once its panel is shown, so saving does not commit screens the user never
    /// opened.
    /// </summary>
    private bool seenAudio, seenAdvanced;

    void Start (){

        advS = GameObject.Find("AdvSettings").GetComponent<AdvancedSettings>();
        file = GameObject.Find("Background").GetComponent<CFGFileOperator>();
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        graphics.SetValueChangedDelegate(editorChangedDel);
        audio.SetValueChangedDelegate(editorChangedDel);
        advanced.SetValueChangedDelegate(editorChangedDel);
        accept.SetValueChangedDelegate(editorChangedDel);
        apply.SetValueChangedDelegate(editorChangedDel);
        cancel.SetValueChangedDelegate(editorChangedDel);

        // Starts on the graphics panel with the other two hidden.
        graphicsObjs.gameObject.SetActive(true);
        audioObjs.gameObject.SetActive(false);
        advancedObjs.gameObject.SetActive(false);
        graphics.SetState(2);
        theActiveScreen = activeScreen.GRAPHICS;
        seenAudio = false;
        seenAdvanced = false;
	}
	
    
	void Update () {
        switch (theActiveScreen)
        {
            case (activeScreen.GRAPHICS):
            {
                graphics.SetState(2);
                audio.SetState(0);
                advanced.SetState(0);
                break;
            }
            case (activeScreen.AUDIO):
            {
                graphics.SetState(0);
                audio.SetState(2);
                advanced.SetState(0);
                break;
            }
            case (activeScreen.ADVANCED):
            {
                graphics.SetState(0);
                audio.SetState(0);
                advanced.SetState(2);
                break;
            }
            default:
                break;
        }
	}

    void writeSettingsFile() {

        // The commits run before both saves. The graphics screen is committed unconditionally
        // because it is the starting panel.
        gs.commitCurrentSetting();
        if(seenAudio)
            ass.commitCurrentSetting();
        if(seenAdvanced)
            adv.commitCurrentSetting();
        file.saveSettings();
        advS.saveAdvancedSettings();
    }

    /// <summary>
    /// Compares the sender by reference with each button. Apply saves and stays, accept saves and
    /// returns to scene 0, and cancel returns to scene 0 without saving.
    /// </summary>
    void editorChangedDel(IUIObject obj) {
        if (obj == graphics) {
            graphicsObjs.gameObject.SetActive(true);
            audioObjs.gameObject.SetActive(false);
            advancedObjs.gameObject.SetActive(false);
            theActiveScreen = activeScreen.GRAPHICS;
        }
        else if(obj == audio) {
            seenAudio = true;
            graphicsObjs.gameObject.SetActive(false);
            audioObjs.gameObject.SetActive(true);
            advancedObjs.gameObject.SetActive(false);
            theActiveScreen = activeScreen.AUDIO;
        }else if(obj == advanced) {
            seenAdvanced = true;
            graphicsObjs.gameObject.SetActive(false);
            audioObjs.gameObject.SetActive(false);
            advancedObjs.gameObject.SetActive(true);
            theActiveScreen = activeScreen.ADVANCED;
        }else if(obj == cancel) {
            Application.LoadLevel(0);
        } else if(obj == apply) {
            writeSettingsFile();
        } else if(obj == accept) {
            writeSettingsFile();
            Application.LoadLevel(0);
        }
        
    }
}

/*
 * Drives a drop-down of graphics presets. The dropper button shows or hides the list, and each
 * preset button passes a profile name to gs.setGraphicsProfile, closes the list and shows the
 * chosen name. All six buttons share one handler, which tells them apart by reference.
 */
using UnityEngine;

public class GraphicsProfiles : MonoBehaviour {

    public Transform profileDropDown;
    public UIButton dropper;
    public SpriteText currentSel;
    public UIButton minButton;
    public UIButton lowButton;
    public UIButton normButton;
    public UIButton highButton;
    public UIButton maxButton;
    public GraphicsScreen gs;

    void Start()
    {
        profileDropDown.gameObject.SetActive(false);
        // The label reads "Custom" until a preset button is clicked.
        currentSel.Text = "Custom";

        dropper.AddValueChangedDelegate(profileChangedDel);
        minButton.AddValueChangedDelegate(profileChangedDel);
        lowButton.AddValueChangedDelegate(profileChangedDel);
        normButton.AddValueChangedDelegate(profileChangedDel);
        highButton.AddValueChangedDelegate(profileChangedDel);
        maxButton.AddValueChangedDelegate(profileChangedDel);
    }

    void profileChangedDel(IUIObject obj)
    {
        if (obj == dropper)
        { profileDropDown.gameObject.SetActive(!profileDropDown.gameObject.activeInHierarchy); }
        else if (obj == minButton)
        {
            gs.setGraphicsProfile("MINIMUM");
            profileDropDown.gameObject.SetActive(false);
            currentSel.Text = "Minimum";
        }
        else if (obj == lowButton)
        {
            gs.setGraphicsProfile("LOW");
            profileDropDown.gameObject.SetActive(false);
            currentSel.Text = "Low";
        }
        else if (obj == normButton)
        {
            gs.setGraphicsProfile("NORMAL");
            profileDropDown.gameObject.SetActive(false);
            currentSel.Text = "Normal";
        }
        else if (obj == highButton)
        {
            gs.setGraphicsProfile("HIGH");
            profileDropDown.gameObject.SetActive(false);
            currentSel.Text = "High";
        }
        else if (obj == maxButton)
        {
            gs.setGraphicsProfile("MAXIMUM");
            profileDropDown.gameObject.SetActive(false);
            currentSel.Text = "Maximum";
        }
    }
}

// Stand-in for the EZ GUI controls: components on the Unity stand-in. A click reaches a control as
// OnMouseDown; a change, by a click or from code, calls the control's value-changed delegates.
using UnityEngine;

public interface IUIObject
{
}

public delegate void EZValueChangedDelegate(IUIObject obj);

/// <summary>
/// What the button, toggle and slider share: their value-changed delegates.
/// </summary>
public abstract class ValueControl : MonoBehaviour, IUIObject
{
    private EZValueChangedDelegate changed;

    public void AddValueChangedDelegate(EZValueChangedDelegate del)
    {
        changed += del;
    }

    public void SetValueChangedDelegate(EZValueChangedDelegate del)
    {
        changed = del;
    }

    protected void ValueChanged()
    {
        if (changed != null)
        {
            changed(this);
        }
    }
}

public class UIButton : ValueControl
{
    private int state;

    public void SetState(int s)
    {
        state = s;
    }

    void OnMouseDown()
    {
        ValueChanged();
    }
}

public class UIStateToggleBtn : ValueControl
{
    private static readonly string[] states = { "Unchecked", "Checked" };
    private int state;

    public bool controlIsEnabled = true;

    public string StateName
    {
        get { return states[state]; }
    }

    public void SetToggleState(string stateName)
    {
        state = System.Array.IndexOf(states, stateName);
        ValueChanged();
    }

    /// <summary>
    /// An enabled toggle moves to its next state.
    /// </summary>
    void OnMouseDown()
    {
        if (controlIsEnabled)
        {
            state = (state + 1) % states.Length;
            ValueChanged();
        }
    }
}

public class UISlider : ValueControl
{
    private float value;

    public float defaultValue;

    /// <summary>
    /// Kept within 0..1.
    /// </summary>
    public float Value
    {
        get { return value; }
        set
        {
            this.value = System.Math.Clamp(value, 0f, 1f);
            ValueChanged();
        }
    }
}

public class SpriteText : MonoBehaviour
{
    public string Text { get; set; }
}

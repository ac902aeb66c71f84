/*
 * Records whether lane keys are read from the keyboard or a controller, based on the label of the
 * active toggle.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InputTypeScript : MonoBehaviour
{
    public enum InputType
    {
        JOYPAD,
        KEYBOARD,
    }
    
    public ToggleGroup toggleGroup;
    
    /// <summary>
    /// Keeps its serialized value, JOYPAD unless set in the inspector, until onClick runs.
    /// </summary>
    public InputType inputType;
    
    /// <summary>
    /// Throws unless a toggle in the group is active and has a child Text named "Label". Only the
    /// label's first line is compared, and any text except "Controller" means KEYBOARD.
    /// </summary>
    public void onClick()
    {
        var on = toggleGroup.ActiveToggles().First().GetComponentsInChildren<Text>()
            .First(t => t.name == "Label").text.Split('\n', '\r')[0];
        this.inputType = on == "Controller" ? InputType.JOYPAD : InputType.KEYBOARD;
    }
    
}

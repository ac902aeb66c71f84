/*
 * Lets the user edit either the white number or the explicit width and height, never both.
 */
using UnityEngine;
using UnityEngine.UI;

public class LaneSizeAutoCalcScript : MonoBehaviour
{

    public InputField whiteNumInput;
    public InputField heightInput;
    public InputField widthInput;

    private void Start()
    {
        OnChange();
    }
    
    /// <summary>
    /// When the toggle is on, only the white number is editable; when it is off, only width and
    /// height are.
    /// </summary>
    public void OnChange()
    {
        var on = gameObject.GetComponent<Toggle>().isOn;

        whiteNumInput.interactable = on;
        heightInput.interactable = !on;
        widthInput.interactable = !on;

    }
    
}

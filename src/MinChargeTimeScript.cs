/*
 * Turns the minimum hold times for key and scratch long notes from milliseconds in the input
 * fields into seconds for NoteLaneContainerScript.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MinChargeTimeScript : MonoBehaviour
{
    private int MIN_NUM = 0;
    
    private NoteLaneContainerScript noteLaneContainerScript;
    
    public InputField keyChargeTimeInput;
    public InputField scratchChargeTimeInput;

    /// <summary>
    /// The container is looked up in Awake, so it is ready before any field callback fires.
    /// </summary>
    private void Awake()
    {
        noteLaneContainerScript = FindObjectOfType<NoteLaneContainerScript>();
    }

    /// <summary>
    /// For example, "250" becomes 0.25 s, and a negative entry becomes 0.
    /// </summary>
    public void OnKeyTimeChange()
    {
        var num = Calc(keyChargeTimeInput.text);
        noteLaneContainerScript.SetMinKeyInputtingSeconds(num / 1000f);
    }

    public void OnScratchTimeChange()
    {
        var num = Calc(scratchChargeTimeInput.text);
        noteLaneContainerScript.SetMinScratchInputtingSeconds(num / 1000f);
    }

    
    /// <summary>
    /// Negative values become 0, with no upper limit; empty or non-numeric text counts as 0.
    /// Unlike the other setting scripts, the field text is not corrected.
    /// </summary>
    private int Calc(string numStr)
    {
        int.TryParse(numStr, out var num);
        if (num < MIN_NUM)
        {
            return MIN_NUM;
        }
        return num;
    }
}

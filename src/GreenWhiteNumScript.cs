/*
 * Turns the white number into a lane height and applies the green number to the lanes. A white
 * number clamped to 0–800 shrinks the lane height in proportion to (1000 − white) / 1000 at the
 * current width. The height passes through WindowSizeScript.SetLaneSize, which also resizes the
 * window. The green number is floored at 100 and passed on to NoteLaneContainerScript.
 */
using UnityEngine;
using UnityEngine.UI;

public class GreenWhiteNumScript : MonoBehaviour
{
    private int MIN_GREEN_NUM = 100;
    private int MIN_WHITE_NUM = 0;
    private int MAX_WHITE_NUM = 800;

    /// <summary>
    /// At a width of 400 and a white number of 0, the lane is 673 px tall, and other widths scale
    /// from this pair.
    /// </summary>
    private int BASE_WIDTH = 400;
    private int BASE_HEIGHT = 673;

    public InputField whiteNumInput;
    public InputField greenNumInput;

    private NoteLaneContainerScript noteLaneContainerScript;
    private WindowSizeScript windowSizeScript;

    private void Start()
    {
        noteLaneContainerScript = FindObjectOfType<NoteLaneContainerScript>();
        windowSizeScript = FindObjectOfType<WindowSizeScript>();

        // Sizing at startup uses BASE_WIDTH, not the width stored in WindowSizeScript.
        SetWindowSizeByWhiteNum(int.Parse(whiteNumInput.text), BASE_WIDTH);
        
        OnChangeGreenNum();
    }

    /// <summary>
    /// Empty or non-numeric text counts as 0. A value below 100 is raised and written back to the
    /// field so the field shows what was applied.
    /// </summary>
    public void OnChangeGreenNum()
    {
        int.TryParse(greenNumInput.text, out var greenNum);
        if (greenNum < MIN_GREEN_NUM)
        {
            greenNum = MIN_GREEN_NUM;
            greenNumInput.text = greenNum.ToString();
        }
        noteLaneContainerScript.SetGreenNum(greenNum);
    }

    /// <summary>
    /// Empty or non-numeric text counts as 0. Clamps the value to 0–800 and writes any clamped
    /// value back. It then resizes at the width WindowSizeScript holds now.
    /// </summary>
    public void OnChangeWhiteNum()
    {
        int.TryParse(whiteNumInput.text, out var whiteNum);
        if (whiteNum < MIN_WHITE_NUM)
        {
            whiteNum = MIN_WHITE_NUM;
            whiteNumInput.text = whiteNum.ToString();
        }
        if (whiteNum > MAX_WHITE_NUM)
        {
            whiteNum = MAX_WHITE_NUM;
            whiteNumInput.text = whiteNum.ToString();
        }
        SetWindowSizeByWhiteNum(whiteNum, windowSizeScript.width);
    }


    /// <summary>
    /// Example: white 300 at width 500 gives 0.7 × 1.25 × 673 = 588.875, truncated to 588. Canvases
    /// are refreshed first so that the footer and button sizes SetLaneSize reads are up to date.
    /// </summary>
    private void SetWindowSizeByWhiteNum(int whiteNum, int width)
    {
        Canvas.ForceUpdateCanvases();
        var heightRatio = (1000 - whiteNum) / 1000f;
        var widthRatio = (float)width / BASE_WIDTH;
        var resizedHeight = (int)(BASE_HEIGHT * widthRatio * heightRatio);
        windowSizeScript.SetLaneSize(width, resizedHeight);
    }
}

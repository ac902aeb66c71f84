/*
 * Sizes the overlay window from a lane width and height and mirrors the lane size in its input
 * fields and properties. The window is taller than the lane by the footer and button bar heights.
 * SetLaneSize resizes the window. The two text setters only sync the fields and the stored width
 * and height.
 */
using System;
using Kirurobo;
using UnityEngine;
using UnityEngine.UI;

public class WindowSizeScript : MonoBehaviour
{
    private int MIN_NUM = 300;
    private int MAX_NUM = 1000;

    public InputField widthInputField;
    public InputField heightInputField;

    public RectTransform footerRect;
    public RectTransform buttonsRect;

    public UniWindowController controller;

    /// <summary>
    /// Width and height store the lane size, not the window size. GreenWhiteNumScript reads width
    /// to keep the current width when the white number changes.
    /// </summary>
    public int width { get; set; }

    public int height { get; set; }

    private void Awake()
    {
        controller = FindObjectOfType<UniWindowController>();
    }


    /// <summary>
    /// Clamping to 300–1000 happens only here. SetLaneSize takes whatever values it is given.
    /// </summary>
    public void OnChange()
    {
        var width = Calc(widthInputField.text);
        var height = Calc(heightInputField.text);
        SetLaneSize(width, height);
    }

    /// <summary>
    /// Empty or non-numeric text counts as 0, so it becomes 300. For example, 250 becomes 300 and
    /// 1200 becomes 1000.
    /// </summary>
    private int Calc(string numStr)
    {
        Int32.TryParse(numStr, out var num);
        if (num < MIN_NUM)
        {
            return MIN_NUM;
        }
        if (num > MAX_NUM)
        {
            return MAX_NUM;
        }
        return num;
    }

    /// <summary>
    /// For example, a 673 px lane with a 40 px footer and a 60 px button bar gives a window 773 px
    /// tall.
    /// </summary>
    public void SetLaneSize(int width, int height)
    {
        var lossExtends = footerRect.sizeDelta.y + buttonsRect.sizeDelta.y;
        controller.windowSize = new Vector2(width, height + lossExtends);
        SetWindowSizeText(width, height);
    }
    
    /// <summary>
    /// The inverse of SetLaneSize: it takes a window height and subtracts the footer and button
    /// heights to get the lane height. The window itself is not resized.
    /// </summary>
    public void SetWindowSizeWithFixedHeightText(int width, int height)
    {
        var lossExtends = footerRect.sizeDelta.y + buttonsRect.sizeDelta.y;
        var laneHeight = (int) (height - lossExtends);
        this.widthInputField.text = width.ToString();
        this.heightInputField.text = laneHeight.ToString();
        this.width = width;
        this.height = laneHeight;
    }
    
    public void SetWindowSizeText(int width, int height)
    {
        this.widthInputField.text = width.ToString();
        this.heightInputField.text = height.ToString();
        this.width = width;
        this.height = height;
    }
    
}

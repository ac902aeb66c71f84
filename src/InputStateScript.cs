/*
 * Shows one lane's press count and highlights the lane while it is held. The lane is parsed from
 * the GameObject's name. Each fixed step copies the count from the shared input history and sets
 * the image alpha to 0.9 if held, 0.25 if not.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InputStateScript : MonoBehaviour
{
    private Lane lane;
    private InputHistoryScript inputHistoryScript;
    private Color originalColor;
    private Image image;
    private Text text;

    void Start()
    {
        // Enum.Parse throws if the object name is not exactly a Lane member name.
        lane = (Lane)Enum.Parse(typeof(Lane), this.gameObject.name);

        image = this.gameObject.GetComponent<Image>();
        // 色情報が非参照だからコピーしておく
        originalColor = image.color;

        text = this.gameObject.GetComponentInChildren<Text>();

        inputHistoryScript = FindObjectOfType<InputHistoryScript>();
    }

    void FixedUpdate()
    {
        int count = inputHistoryScript.GetInputCount(lane);
        text.text = count.ToString();

        image.color = new Color(image.color.r, image.color.g, image.color.b, GetAlpha());
    }

    private float GetAlpha()
    {
        if (!inputHistoryScript.IsInputting(lane))
        {
            return 0.25f;
        }

        return 0.9f;
    }
}

/*
 * Drives one placed note. Each frame it moves a screen-space outline onto the note, and it
 * destroys the note and outline once the note has been seen and then leaves view. On hover it
 * shows a tooltip with the note's time and how long its lane was held. time, key, outline and
 * mainCamera are assigned by the creating code right after instantiation, and Start already reads
 * outline and mainCamera.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NoteScript : MonoBehaviour
{
    /// <summary>
    /// A TimeSpan custom format whose colons and dot are escaped as literals, giving for example
    /// 00:01:05.25.
    /// </summary>
    private string START_TIME_FORMAT = "hh\\:mm\\:ss\\.ff";

    /// <summary>
    /// Three decimals of seconds, so 1.5 becomes "1.500s".
    /// </summary>
    private string CHARGE_TIME_FORMAT = "{0:0.000}s";

    /// <summary>
    /// A note created off screen is not destroyed until it has first been visible.
    /// </summary>
    private bool isEnabled = false;
    private Renderer noteRenderer;
    private RectTransform rectTransform;

    private ConfigScript configScript;
    protected InputHistoryScript inputHistoryScript;

    public Lane key { get; set; }

    public float time { get; set; }
    public GameObject outline { get; set; }

    public Camera mainCamera { get; set; }

    void Start()
    {

        noteRenderer = GetComponent<Renderer>();
        rectTransform = GetComponent<RectTransform>();

        configScript = FindObjectOfType<ConfigScript>();
        inputHistoryScript = FindObjectOfType<InputHistoryScript>();

        UpdateOutline();
    }

    void Update()
    {

        // 画面内に入った時は実行中フラグを立てて、フラグが立っている時に画面内になくなったら破棄する
        if (!isEnabled && noteRenderer.isVisible)
        {
            isEnabled = true;
        }
        UpdateOutline();
        if (isEnabled && !noteRenderer.isVisible)
        {
            DestroyNote();
        }
    }

    /// <summary>
    /// ノーツを破棄
    /// </summary>
    protected virtual void DestroyNote()
    {
        Destroy(outline.GetComponent<RectTransform>().gameObject);
        Destroy(gameObject);
    }

    /// <summary>
    /// アウトラインを更新
    /// </summary>
    protected virtual void UpdateOutline()
    {
        // The outline's position is the note's screen point moved down by 120 pixels.
        Vector3 screenPoint = mainCamera.WorldToScreenPoint(gameObject.transform.position) - new Vector3(0, 120f, 0);
        outline.GetComponent<RectTransform>().anchoredPosition = screenPoint;

        Vector3 worldZero = mainCamera.ScreenToWorldPoint(new Vector3(0, 0, 0));
        // The note's world scale is converted to a pixel size by offsetting it from the world
        // point of the screen origin; one pixel is added on each axis.
        Vector2 noteSize = mainCamera.WorldToScreenPoint(gameObject.transform.lossyScale + worldZero);

        outline.GetComponent<RectTransform>().sizeDelta = noteSize + new Vector2(1, 1);
    }

    void OnMouseEnter()
    {
        float height = gameObject.transform.lossyScale.y / 2;
        Vector3 position = gameObject.transform.position + new Vector3(0, height, 0);
        // The tooltip goes to the side facing the centre: notes left of world x 0 move it 1.6
        // units right, all others 1.6 units left.
        Vector3 offset = new Vector3((gameObject.transform.position.x < 0 ? 1.6f : -1.6f), 0, 0);

        Vector3 screenPosition = RectTransformUtility.WorldToScreenPoint(mainCamera, position + offset);

        GameObject tooltip = configScript.GetTooltip();
        tooltip.SetActive(true);
        tooltip.GetComponent<RectTransform>().anchoredPosition = screenPosition;
        // Hold length is taken from the history around this note's time. Samples holding the lane
        // from 2.0 through 2.5 give 0.5.
        float chargeSeconds = inputHistoryScript.GetInputEndTime(time, key) - inputHistoryScript.GetInputStartTime(time, key);
        tooltip.GetComponentInChildren<Text>().text = TimeSpan.FromSeconds(time).ToString(START_TIME_FORMAT) + "\n" + string.Format(CHARGE_TIME_FORMAT, chargeSeconds);
    }

    void OnMouseExit()
    {
        configScript.GetTooltip().SetActive(false);
    }
}

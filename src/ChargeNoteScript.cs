/*
 * Draws the outline of a long (charge) note in screen space and keeps the note alive while its key
 * is held. The outline's position and size come from the note's world position and scale. The
 * outline is shifted by the note height so that it covers the note's body rather than its head. It
 * relies on mainCamera, outline, inputHistoryScript and key from NoteScript.
 */
using UnityEngine;

public class ChargeNoteScript : NoteScript
{
    /// <summary>
    /// Half a pixel is taken off the height shift and added back to the size, so the outline's
    /// edges overlap slightly instead of leaving a seam.
    /// </summary>
    private static float OVERLAP_OFFSET = 0.5f;

    public float noteHeight { get; set; }
    
    public bool inputEnded { get; set; } = false;

    /// <summary>
    /// Moves the note's world position into screen pixels and drops it 120 px. It then raises the
    /// outline by noteHeight minus the offset. The size comes from running lossyScale, shifted by
    /// the world point of the screen origin, through WorldToScreenPoint, which turns the scale into
    /// pixels. The height is then cut by the same amount the outline was raised.
    /// </summary>
    protected override void UpdateOutline()
    {
        var screenPoint = mainCamera.WorldToScreenPoint(this.gameObject.transform.position) - new Vector3(0,120,0);
        outline.GetComponent<RectTransform>().anchoredPosition = screenPoint + new Vector3(0, noteHeight - OVERLAP_OFFSET, 0);

        var worldZero = mainCamera.ScreenToWorldPoint(new Vector3(0, 0, 0));
        Vector2 scale = mainCamera.WorldToScreenPoint(this.gameObject.transform.lossyScale + worldZero);
        outline.GetComponent<RectTransform>().sizeDelta = scale + new Vector2(0, -noteHeight + OVERLAP_OFFSET);
    }
    
    /// <summary>
    /// Base destruction is skipped for as long as IsInputting(key) returns true, so a held long
    /// note stays on screen.
    /// </summary>
    protected override void DestroyNote()
    {
        if (!inputHistoryScript.IsInputting(key))
        {
            base.DestroyNote();
        }
    }
    
}

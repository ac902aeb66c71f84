/*
 * When this panel's rect is resized, turns its size plus half the screen size into world units and
 * applies that as the lane container parent's scale.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ContentPanelScript : UIBehaviour
{
    public GameObject noteLaneContainerParent;

    protected override void OnRectTransformDimensionsChange()
    {
        Rect rect = gameObject.GetComponent<RectTransform>().rect;
        // UI上のピクセル界面へ変更する
        Vector2 vec = Camera.main.ScreenToWorldPoint(new Vector2(rect.width, rect.height) + new Vector2(Screen.width, Screen.height) / 2);
        noteLaneContainerParent.transform.localScale = vec;
    }
}

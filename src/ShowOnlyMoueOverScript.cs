/*
 * Each frame, shows the time bar canvas group while the pointer is over any UI object and hides it
 * otherwise. Hiding also turns off its raycast blocking.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShowOnlyMoueOverScript : MonoBehaviour
{
    public CanvasGroup timeBarCanvas;

    // Update is called once per frame
    void Update()
    {
        if (EventSystem.current.IsPointerOverGameObject()) 
        {
            Show();
        }
        else 
        {
            // Alpha 0 alone would still catch clicks, so blocksRaycasts is cleared as well.
            Hide();
        }
    }

    void Hide()
    {
        timeBarCanvas.alpha = 0;
        timeBarCanvas.blocksRaycasts = false;
    }

    void Show()
    {
        timeBarCanvas.alpha = 1;
        timeBarCanvas.blocksRaycasts = true;
    }
}

/*
 * Each frame, shows the time bar canvas group while the application window has focus and hides it
 * otherwise. Hiding also turns off its raycast blocking.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShowOnlyWindowFocusScript : MonoBehaviour
{
    public CanvasGroup timeBarCanvas;

    // Update is called once per frame
    void Update()
    {
        if (Application.isFocused) 
        {
            Show();
        }
        else 
        {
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

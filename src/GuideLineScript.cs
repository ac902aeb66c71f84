/*
 * Shows or hides the guide line by setting its CanvasGroup alpha to 1 or 0 to match this object's
 * Toggle.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GuideLineScript : MonoBehaviour
{
    public CanvasGroup guideLine;

    private void Start()
    {
        OnChange();
    }
    
    public void OnChange()
    {
        var on = gameObject.GetComponent<Toggle>().isOn;

        guideLine.alpha = on ? 1 : 0;
    }
    
}

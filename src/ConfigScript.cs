/*
 * Opens and closes the settings panel and keeps a reference to the shared tooltip object. Start
 * flips the panel once, so the panel always begins in the opposite of its scene state. Start also
 * caches the tooltip before hiding it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ConfigScript : MonoBehaviour
{
    public GameObject configPanel;
    public CanvasGroup buttonsPanel;
    private GameObject tooltip;

    private void Start()
    {
        // Toggles rather than hides, so a panel that is active in the scene starts closed.
        OnButtonClick();
        // GameObject.Find only finds active objects, so Tooltip must be active in the scene. It is
        // cached here because it can't be found again once it is deactivated.
        this.tooltip = GameObject.Find("Tooltip");
        this.tooltip.SetActive(false);
    }
    
    public void OnButtonClick()
    {
        if (configPanel.activeSelf)
        {
            configPanel.SetActive(false);
        }
        else
        {
            configPanel.SetActive(true);
        }

    }

    public GameObject GetTooltip()
    {
        return this.tooltip;
    }

    public bool IsActive()
    {
        return configPanel.activeSelf;
    }
    
}

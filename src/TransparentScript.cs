/*
 * Switches the overlay between a see-through mode and an opaque mode. In see-through mode the lane
 * separators are hidden and the note outlines shown. The lane background is cleared. The footer
 * and buttons get ShowOnlyWindowFocusScript components so they appear only while the window has
 * focus. Opaque mode reverses all of this and removes every such component. The final state is
 * passed to NoteLaneContainerScript.
 */
using System.Linq;
using Kirurobo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TransparentScript : MonoBehaviour
{
    public UniWindowController controller;
    
    private NoteLaneContainerScript noteLaneContainerScript;
    
    public CanvasGroup noteOutlinePanel;
    public CanvasGroup laneSeparatorPanel;
    public CanvasGroup footerPanel;
    public CanvasGroup buttonGroupPanel;

    public GameObject eventObject;
    public GameObject noteLaneContainerParent;

    private void Awake()
    {
        controller = FindObjectOfType<UniWindowController>();
        noteLaneContainerScript = FindObjectOfType<NoteLaneContainerScript>();
    }

    private void Start()
    {
        OnChange();
    }
    
    public void OnChange()
    {
        var on = gameObject.GetComponent<Toggle>().isOn;

        if (on)
        {
            this.laneSeparatorPanel.alpha = 0;
            this.noteOutlinePanel.alpha = 1;
            this.noteLaneContainerParent.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
            // Each component gets a separate instance because each one drives a single
            // CanvasGroup.
            this.eventObject.AddComponent<ShowOnlyWindowFocusScript>().timeBarCanvas = footerPanel;
            this.eventObject.AddComponent<ShowOnlyWindowFocusScript>().timeBarCanvas = buttonGroupPanel;
        }
        else
        {
            this.laneSeparatorPanel.alpha = 1;
            this.noteOutlinePanel.alpha = 0;
            this.noteLaneContainerParent.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 1);
            // Every ShowOnlyWindowFocusScript on eventObject is removed, whatever added it.
            this.eventObject.GetComponents<ShowOnlyWindowFocusScript>().ToList().ForEach(s => Destroy(s));
        }
        noteLaneContainerScript.SetTransparent(on);
    }
    
}

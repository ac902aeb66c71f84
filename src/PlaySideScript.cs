/*
 * Applies the 1P/2P play side. It passes the active toggle's label text to the lane container and
 * moves the scratch panel to the matching side among its siblings.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;

public class PlaySideScript : MonoBehaviour
{
    public ToggleGroup toggleGroup;

    
    private NoteLaneContainerScript noteLaneContainerScript;
    
    private void Start()
    {
        noteLaneContainerScript = FindObjectOfType<NoteLaneContainerScript>();
    }
    
    /// <summary>
    /// Throws if no toggle is active. Any label other than "1P" is treated as the other side.
    /// </summary>
    public void onClick()
    {
        var on = this.toggleGroup.ActiveToggles().First().GetComponentsInChildren<Text>()
            .First(t => t.name == "Label").text;
        this.noteLaneContainerScript.SetPlaySide(on);
        if (on == "1P")
        {
            // As the first sibling, the scratch panel is laid out before the key lanes. For any
            // other side it goes to index 2.
            GameObject.Find("ScratchPanel").transform.SetSiblingIndex(0);
        }
        else
        {
            GameObject.Find("ScratchPanel").transform.SetSiblingIndex(2);
        }
    }
    
}

/*
 * Toggles playback through the time bar knob on click, and each frame relabels the first child
 * Text "Play" while paused and "Pause" while playing.
 */
using System.Linq;
using UnityEngine;

public class PlayPauseButtonScript : MonoBehaviour
{

    private TimeBarKnobScript timeBarKnobScript;

    void Start()
    {
        timeBarKnobScript = FindObjectOfType<TimeBarKnobScript>();
    }

    void Update()
    {
        if (timeBarKnobScript.IsPaused()) 
        { 
            // GetComponentsInChildren includes this object itself, and First throws if no Text is
            // found.
            gameObject.GetComponentsInChildren<UnityEngine.UI.Text>().First().text = "Play";
        } else 
        { 
            gameObject.GetComponentsInChildren<UnityEngine.UI.Text>().First().text = "Pause"; 
        }
    }

    public void OnClick()
    {
        if (timeBarKnobScript.IsPaused())
        {
            timeBarKnobScript.Play();
        }
        else
        {
            timeBarKnobScript.Pause();
        }
    }
}

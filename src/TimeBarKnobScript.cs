/*
 * The time bar's knob, a Slider whose value is seconds from the start. Pause stops the lanes'
 * auto scroll and keeps the time it paused at. While paused, moving the knob scrolls the lanes to
 * that time, which redraws the notes recorded around it, and the knob takes the time that the
 * scroll settled on. Play resumes the scroll.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeBarKnobScript : MonoBehaviour
{
    private NoteLaneContainerScript noteLaneContainerScript;
    private TimeKeeperScript timeKeeperScript;

    private bool isPaused = false;
    private float pauseSeconds;

    private void Start()
    {
        noteLaneContainerScript = FindObjectOfType<NoteLaneContainerScript>();
        timeKeeperScript = FindObjectOfType<TimeKeeperScript>();
    }

    public bool IsPaused()
    {
        return isPaused;
    }

    public void Pause()
    {
        isPaused = true;
        pauseSeconds = timeKeeperScript.secondsFromStart;
        noteLaneContainerScript.Pause();
    }

    public void Play()
    {
        isPaused = false;
        noteLaneContainerScript.Play();
    }

    public void OnChange()
    {
        if (!isPaused)
        {
            return;
        }
        var slider = GetComponent<Slider>();
        slider.value = noteLaneContainerScript.ScrollToTime(slider.value, pauseSeconds);
    }
}

/*
 * Reads the input update interval from a slider, shows it in milliseconds and applies it to
 * Unity's fixed timestep.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateIntervalScript : MonoBehaviour
{
    private float RATIO = 5;

    public float updateIntervalMillis { get; set; } = 5;

    public Slider updateIntervalSlider;
    
    public Text updateIntervalText;
    private void Start()
    {
        OnChange();
    }
    
    public void OnChange()
    {
        this.updateIntervalMillis = updateIntervalSlider.value;
        this.updateIntervalText.text = updateIntervalMillis + "ms";
        // Milliseconds become seconds: 5 ms gives fixedDeltaTime 0.005, which is about 200 fixed
        // updates per second.
        Time.fixedDeltaTime = updateIntervalMillis / 1000;
    }
    
}

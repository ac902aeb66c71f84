/*
 * Accumulates scaled seconds across fixed-timestep updates while enabled.
 */
using UnityEngine;

public class TimeKeeperScript : MonoBehaviour
{

    public float secondsFromStart
    {
        get; set;
    }


    private void FixedUpdate()
    {
        // Here deltaTime equals the fixed timestep.
        secondsFromStart = secondsFromStart + Time.deltaTime;
    }
}

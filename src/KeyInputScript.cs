/*
 * Samples every lane's input once per frame and passes the pressed lanes to the input history and
 * the lane drawing. Each lane maps to a DirectInput key. W and Q stand for the scratch directions
 * and are always read from the stick axis. The other keys are read from the keyboard or from
 * controller buttons, as InputTypeScript selects. Button numbers come from each key's position in
 * the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharpDX.DirectInput;
using UnityEngine;

public class KeyInputScript : MonoBehaviour
{
    private Dictionary<Lane, Key> LANE_KEY_MAP;

    private NoteLaneContainerScript noteLaneContainerScript;
    private InputTypeScript inputTypeScript;
    private DirectInputControllerScript directInputControllerScript;
    private TimeKeeperScript timeKeeperScript;
    private InputHistoryScript inputHistoryScript;
    
    /// <summary>
    /// Every Lane value must have an entry, because Update indexes the map for all of
    /// AvailableLane.LANES and a missing lane throws KeyNotFoundException.
    /// </summary>
    public KeyInputScript()
    {
        LANE_KEY_MAP = new Dictionary<Lane, Key>();
        LANE_KEY_MAP.Add(Lane.KEY1, Key.D);
        LANE_KEY_MAP.Add(Lane.KEY2, Key.F);
        LANE_KEY_MAP.Add(Lane.KEY3, Key.G);
        LANE_KEY_MAP.Add(Lane.KEY4, Key.H);
        LANE_KEY_MAP.Add(Lane.KEY5, Key.J);
        LANE_KEY_MAP.Add(Lane.KEY6, Key.K);
        LANE_KEY_MAP.Add(Lane.KEY7, Key.L);

        LANE_KEY_MAP.Add(Lane.SCRATCH1, Key.W);
        LANE_KEY_MAP.Add(Lane.SCRATCH2, Key.Q);
    }

    private void Start()
    {
        this.noteLaneContainerScript = FindObjectOfType<NoteLaneContainerScript>();
        this.inputTypeScript = FindObjectOfType<InputTypeScript>();
        this.directInputControllerScript = FindObjectOfType<DirectInputControllerScript>();
        this.timeKeeperScript = FindObjectOfType<TimeKeeperScript>();
        this.inputHistoryScript = FindObjectOfType<InputHistoryScript>();
    }

    private void Update()
    {
        // Both consumers get the same timestamp and lane list, so the recorded history and the
        // drawing match for this frame.
        var inputLanes = AvailableLane.LANES.Where(lane => isInput(LANE_KEY_MAP[lane])).ToList();

        inputHistoryScript.AddInputHistory(timeKeeperScript.secondsFromStart, inputLanes);
        this.noteLaneContainerScript.DrawInputs(timeKeeperScript.secondsFromStart, inputLanes);
    }


    /// <summary>
    /// Scratch keys ignore the input type. Only lanes KEY1–KEY7 switch between keyboard and
    /// buttons.
    /// </summary>
    private bool isInput(Key key)
    {
        if (key == Key.Q || key == Key.W)
        {
            return isInputScratch(key);
        }
        else
        {
            if (this.inputTypeScript.inputType == InputTypeScript.InputType.KEYBOARD)
            {
                return isInputKeyboard(key);
            }
            else
            {
                return isInputJoystickButton(key);
            }
        }
        
    }

    private bool isInputKeyboard(Key key)
    {
        return this.directInputControllerScript.IsInputKeyboard(key);
    }

    private bool isInputJoystickButton(Key key)
    {
        // Depends on the order of the map's values: filled as in the constructor, D gives button 0
        // and L gives button 6.
        var buttonNo = LANE_KEY_MAP.Values.ToList().IndexOf(key);
        return this.directInputControllerScript.IsInputJoystickButton(buttonNo);
    }
    
    /// <summary>
    /// Each call passes the current time, so IsInputAxis can keep a direction active for a short
    /// time after the stick stops.
    /// </summary>
    private bool isInputScratch(Key key)
    {
        return this.directInputControllerScript.IsInputAxis(key, this.timeKeeperScript.secondsFromStart);
    }

}

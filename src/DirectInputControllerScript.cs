/*
 * Reads the keyboard, controller buttons and the turntable axis through DirectInput. Start creates
 * the keyboard device first and then the first gamepad or joystick found. Both devices get a
 * 128-entry buffer. Every controller axis is set to −10000..10000. Key and button checks acquire
 * and poll the device on each call. Axis checks compare the X value with the last accepted one to
 * tell which way the stick turned.
 */
using System;
using System.Linq;
using SharpDX.DirectInput;
using UnityEngine;

public class DirectInputControllerScript : MonoBehaviour
{
    private static int BUFFER_SIZE = 128;

    /// <summary>
    /// Half the axis span. A jump larger than this between two readings is treated as a wrap past
    /// the end of the axis.
    /// </summary>
    private int STICK_AXIS_RANGE = 10000;
    /// <summary>
    /// After the stick stops, the last direction still counts as pressed for this long.
    /// </summary>
    private float STICK_WAIT_TIME_SECONDS = 0.1f;
    
    private DirectInput directInput;
    private Keyboard keyboard;
    private Joystick joystick;
    
    /// <summary>
    /// Starts far in the past, so no direction counts as recent before the first accepted move.
    /// </summary>
    private float prevStickChangeSecond = - 9999;
    /// <summary>
    /// A sentinel meaning X has not been sampled yet.
    /// </summary>
    private int prevX = -999999;
    private Key prevDirection;

    private void Start()
    {
        directInput = new DirectInput();
        if (directInput == null)
        {
            throw new Exception("can't use DirectInput");
        }
        // The keyboard is set up before the joystick. If no controller is found, the exception
        // leaves keyboard assigned and joystick null, so button and axis checks return false.
        InitKeyboard(directInput);
        InitJoystick(directInput);
    }

    /// <summary>
    /// Releases the devices and DirectInput, for example on a scene reload. The joystick is null
    /// when no controller was found.
    /// </summary>
    private void OnDestroy()
    {
        joystick?.Unacquire();
        joystick?.Dispose();
        keyboard?.Unacquire();
        keyboard?.Dispose();
        directInput?.Dispose();
    }
    
    private void InitKeyboard(DirectInput directInput)
    {
        this.keyboard = new Keyboard(directInput);
        if (this.keyboard == null)
        {
            throw new Exception("can't use keyboard with DirectInput");
        }
        this.keyboard.Properties.BufferSize = BUFFER_SIZE;
    }

    private void InitJoystick(DirectInput directInput)
    {
        var joystickGuid = this.GetJoystickGuid(directInput);

        this.joystick = new Joystick(directInput, joystickGuid);
        if (joystick == null)
        {
            throw new Exception("Can't use Joystick with DirectInput");
        }
        this.joystick.Properties.BufferSize = BUFFER_SIZE;

        // Only objects whose flags equal one of the axis flags get the range. An axis that rejects
        // the range is skipped, so it keeps its own range.
        foreach(DeviceObjectInstance deviceObject in this.joystick.GetObjects()) {
            var flags = deviceObject.ObjectId.Flags;
            if(flags == DeviceObjectTypeFlags.RelativeAxis || flags == DeviceObjectTypeFlags.AbsoluteAxis || flags == DeviceObjectTypeFlags.Axis) {
                ObjectProperties objectProperties = this.joystick.GetObjectPropertiesById(deviceObject.ObjectId);
                if (objectProperties != null) {
                    try {
                        objectProperties.Range = new InputRange(-this.STICK_AXIS_RANGE, this.STICK_AXIS_RANGE);
                    } catch (Exception) {
                        continue;
                    }
                }
            }
        }
        
    }

    /// <summary>
    /// Prefers the first gamepad, then the first joystick, and throws if neither exists.
    /// </summary>
    private System.Guid GetJoystickGuid(DirectInput directInput)
    {
        foreach (var deviceInstance in directInput.GetDevices(DeviceType.Gamepad, DeviceEnumerationFlags.AllDevices))
        {
            return deviceInstance.InstanceGuid;
        }
        
        foreach (var deviceInstance in directInput.GetDevices(DeviceType.Joystick, DeviceEnumerationFlags.AllDevices))
        {
            return deviceInstance.InstanceGuid;
        }
        
        throw new Exception("Can't find Joystick Guid");
    }

    public bool IsInputKeyboard(Key key)
    {
        if (keyboard == null)
        {
            return false;
        }
        // Acquire and Poll run on every call, so each check reads a fresh state.
        keyboard.Acquire();
        keyboard.Poll();
        return keyboard.GetCurrentState().PressedKeys.Contains(key);
    }

    /// <summary>
    /// buttonNo must be within the state's Buttons array. KeyInputScript passes the key's position
    /// in its lane map.
    /// </summary>
    public bool IsInputJoystickButton(int buttonNo)
    {
        if (joystick == null)
        {
            return false;
        }
        joystick.Acquire();
        joystick.Poll();
        return joystick.GetCurrentState().Buttons[buttonNo];
    }

    /// <summary>
    /// Returns whether the stick is turning in the direction that key stands for: W when X falls
    /// and Q when X rises. The first call only records X and returns false.
    /// </summary>
    public bool IsInputAxis(Key key, float secondsFromStart)
    {
        if (joystick == null)
        {
            return false;
        }
        var state = joystick.GetCurrentState();
        if (prevX == -999999)
        {
            prevX = joystick.GetCurrentState().X;
            return false;
        }
        // With no movement, the key stays pressed for 0.1 s after the last accepted change, and
        // only if it matches the last direction.
        if (prevX == state.X)
        {
            return (secondsFromStart - prevStickChangeSecond) < STICK_WAIT_TIME_SECONDS && prevDirection == key;
        }

        int sign;
        if (prevX > state.X)
        {
            sign = 1;
        }
        else
        {
            sign = -1;
        }

        // A jump across the end of the axis reverses the direction. For example, prevX 9500 and X
        // −9800 first gives sign 1 because X fell. The jump is 19300, which is more than 10000, so
        // sign flips to −1 and the move reads as Q.
        if (Math.Abs(state.X - prevX) > STICK_AXIS_RANGE)
        {
            sign *= -1;
        }

        // X is updated only when this key matches the direction. A call for the other scratch key
        // in the same frame therefore still sees the same change.
        if ((key == Key.W && sign == 1) || (key == Key.Q && sign == -1))
        {
            prevX = state.X;
            prevDirection = key;
            this.prevStickChangeSecond = secondsFromStart;
        }

        return (key == Key.W && sign == 1) || (key == Key.Q && sign == -1);
    }
    
}

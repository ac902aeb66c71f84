/*
 * Stand-in for SharpDX.DirectInput (DirectInput, a Windows device API; the package is not served):
 * a keyboard and at most one gamepad, which report what the host program feeds DeviceFeed (keys
 * held, buttons held, stick X) instead of real devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SharpDX.DirectInput
{
    public enum Key
    {
        /// <summary>
        /// Only the nine keys that the overlay reads, unlike SharpDX's Key, which names every key
        /// of the keyboard.
        /// </summary>
        D, F, G, H, J, K, L, Q, W,
    }

    public enum DeviceType
    {
        Gamepad,
        Joystick,
    }

    public enum DeviceEnumerationFlags
    {
        AllDevices,
    }

    [Flags]
    public enum DeviceObjectTypeFlags
    {
        RelativeAxis = 1,
        AbsoluteAxis = 2,
        Axis = 3,
        PushButton = 4,
    }

    /// <summary>
    /// No DirectInput type: what the devices report, as the host sets it.
    /// </summary>
    public static class DeviceFeed
    {
        public static readonly HashSet<Key> keys = new HashSet<Key>();
        public static readonly HashSet<int> buttons = new HashSet<int>();
        public static int stickX;
        public static bool gamepadPlugged;
        internal static readonly Guid gamepadGuid = Guid.NewGuid();
    }

    public struct InputRange
    {
        public int Minimum, Maximum;

        public InputRange(int minimum, int maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }
    }

    public class DeviceInstance
    {
        public Guid InstanceGuid { get; internal set; }
    }

    /// <summary>
    /// Lists the gamepad only while one is plugged in.
    /// </summary>
    public class DirectInput
    {
        public IList<DeviceInstance> GetDevices(DeviceType type, DeviceEnumerationFlags flags)
        {
            var plugged = type == DeviceType.Gamepad && DeviceFeed.gamepadPlugged;
            return plugged ? new[] { new DeviceInstance { InstanceGuid = DeviceFeed.gamepadGuid } } : new DeviceInstance[0];
        }

        public void Dispose()
        {
        }
    }

    public class DeviceProperties
    {
        public int BufferSize { get; set; }
    }

    public class ObjectProperties
    {
        public InputRange Range { get; set; }
    }

    public class DeviceObjectId
    {
        public DeviceObjectTypeFlags Flags { get; internal set; }
    }

    public class DeviceObjectInstance
    {
        public DeviceObjectId ObjectId { get; internal set; }
    }

    public class Device
    {
        public DeviceProperties Properties { get; } = new DeviceProperties();

        /// <summary>
        /// Acquire, Poll and Unacquire do nothing in this stub, whereas DirectInput takes and
        /// refreshes the real device.
        /// </summary>
        public void Acquire()
        {
        }

        public void Poll()
        {
        }

        public void Unacquire()
        {
        }

        public void Dispose()
        {
        }
    }

    public class Keyboard : Device
    {
        public Keyboard(DirectInput directInput)
        {
        }

        public KeyboardState GetCurrentState() => new KeyboardState { PressedKeys = DeviceFeed.keys.ToList() };
    }

    public class KeyboardState
    {
        public List<Key> PressedKeys { get; internal set; }
    }

    /// <summary>
    /// The gamepad: 128 buttons and an X axis, whose reading is held within the axis's range.
    /// </summary>
    public class Joystick : Device
    {
        private readonly DeviceObjectInstance xAxis = new DeviceObjectInstance { ObjectId = new DeviceObjectId { Flags = DeviceObjectTypeFlags.AbsoluteAxis } };
        private readonly ObjectProperties xProperties = new ObjectProperties { Range = new InputRange(0, 65535) };

        public Joystick(DirectInput directInput, Guid instanceGuid)
        {
            if (!DeviceFeed.gamepadPlugged || instanceGuid != DeviceFeed.gamepadGuid)
            {
                throw new InvalidOperationException("no such device");
            }
        }

        /// <summary>
        /// Only the X axis is listed here; a real gamepad reports each of its axes, buttons and
        /// other objects.
        /// </summary>
        public IList<DeviceObjectInstance> GetObjects() => new[] { xAxis };

        public ObjectProperties GetObjectPropertiesById(DeviceObjectId objectId) => objectId == xAxis.ObjectId ? xProperties : null;

        public JoystickState GetCurrentState()
        {
            return new JoystickState
            {
                X = Math.Clamp(DeviceFeed.stickX, xProperties.Range.Minimum, xProperties.Range.Maximum),
                Buttons = Enumerable.Range(0, 128).Select(DeviceFeed.buttons.Contains).ToArray(),
            };
        }
    }

    public class JoystickState
    {
        public int X { get; internal set; }

        public bool[] Buttons { get; internal set; }
    }
}

// A stand-in for the Unity engine: keys and axes, pressed and released by the host in place of a device.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Space,
        Escape,
        Alpha1,
        Alpha2,
        Alpha3,
        Alpha4,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        JoystickButton0,
        Joystick1Button0,
        Joystick1Button1,
        Joystick1Button2,
        Joystick1Button3,
        Joystick1Button7,
        Joystick2Button0,
        Joystick2Button1,
        Joystick2Button2,
        Joystick2Button3
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool anyKey
        {
            get { return held.Count > 0; }
        }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);

        /// <summary>The host presses (true) or releases (false) a key; it counts from the next frame.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed ? held.Add(key) : held.Remove(key))
                (pressed ? down : up).Add(key);
        }

        /// <summary>The host sets an axis, "Horizontal" or "Vertical", from -1 to 1.</summary>
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        internal static void Reset()
        {
            held.Clear();
            axes.Clear();
            EndFrame();
        }
    }
}

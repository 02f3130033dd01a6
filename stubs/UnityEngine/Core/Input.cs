// Stand-in for Unity's Input and KeyCode, read from a simulated device. The host (or a test) sets
// the device through InputDevice (stand-in only); each change shows from the next frame on.
// Keys and mouse buttons stay held until released; axes and scroll last one frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only a few keys are defined here, unlike Unity's KeyCode, which lists every key; the numbers
    /// kept are Unity's own.
    /// </summary>
    public enum KeyCode
    {
        Space = 32,
        C = 99,
        F = 102,
        I = 105,
        R = 114,
        LeftShift = 304,
        LeftControl = 306,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324
    }

    public static partial class Input
    {
        private static readonly HashSet<KeyCode> Held = new();
        private static readonly HashSet<KeyCode> Down = new();
        private static readonly HashSet<KeyCode> Up = new();
        private static readonly Dictionary<string, float> Axes = new();

        public static Vector3 mousePosition { get; private set; }

        public static Vector2 mouseScrollDelta { get; private set; }

        public static bool anyKeyDown => Down.Count > 0;

        public static bool GetKey(KeyCode key) => Held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);

        public static bool GetMouseButton(int button) => Held.Contains(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonDown(int button) => Down.Contains(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonUp(int button) => Up.Contains(KeyCode.Mouse0 + button);

        /// <summary>
        /// An axis name that was never set gives 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis not set up. A set value comes back exactly as given, with
        /// no smoothing, and lasts only one frame.
        /// </summary>
        public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out float v) ? v : 0f;

        // Called by the frame loop at the start of every frame.
        internal static void BeginFrame()
        {
            lock (InputDevice.Sync)
            {
                Down.Clear();
                Up.Clear();
                foreach (KeyCode k in InputDevice.NextHeld.Where(k => !Held.Contains(k)))
                {
                    Down.Add(k);
                }
                foreach (KeyCode k in Held.Where(k => !InputDevice.NextHeld.Contains(k)))
                {
                    Up.Add(k);
                }
                Held.Clear();
                Held.UnionWith(InputDevice.NextHeld);
                // A tapped key leaves NextHeld only after it is copied into Held, so it reads as
                // down this frame and as released the next.
                foreach (KeyCode k in InputDevice.Taps)
                {
                    InputDevice.NextHeld.Remove(k);
                }
                InputDevice.Taps.Clear();

                mousePosition = InputDevice.NextMousePosition;
                mouseScrollDelta = InputDevice.NextScroll;
                InputDevice.NextScroll = Vector2.zero;
                Axes.Clear();
                foreach (KeyValuePair<string, float> a in InputDevice.NextAxes)
                {
                    Axes[a.Key] = a.Value;
                }
                InputDevice.NextAxes.Clear();
            }
        }

        internal static void Reset()
        {
            lock (InputDevice.Sync)
            {
                Held.Clear();
                Down.Clear();
                Up.Clear();
                Axes.Clear();
                mousePosition = Vector3.zero;
                mouseScrollDelta = Vector2.zero;
                InputDevice.NextHeld.Clear();
                InputDevice.Taps.Clear();
                InputDevice.NextAxes.Clear();
                InputDevice.NextScroll = Vector2.zero;
                InputDevice.NextMousePosition = Vector3.zero;
            }
        }
    }

    /// <summary>Stand-in only: the simulated keyboard and mouse the host or a test drives.</summary>
    public static partial class InputDevice
    {
        internal static readonly object Sync = new();
        internal static readonly HashSet<KeyCode> NextHeld = new();
        internal static readonly HashSet<KeyCode> Taps = new();
        internal static readonly Dictionary<string, float> NextAxes = new();
        internal static Vector2 NextScroll;
        internal static Vector3 NextMousePosition;

        public static void PressKey(KeyCode key)
        {
            lock (Sync)
            {
                NextHeld.Add(key);
            }
        }

        public static void ReleaseKey(KeyCode key)
        {
            lock (Sync)
            {
                NextHeld.Remove(key);
            }
        }

        /// <summary>Presses a key for exactly one frame.</summary>
        public static void TapKey(KeyCode key)
        {
            lock (Sync)
            {
                NextHeld.Add(key);
                Taps.Add(key);
            }
        }

        public static void PressMouseButton(int button) => PressKey(KeyCode.Mouse0 + button);

        public static void ReleaseMouseButton(int button) => ReleaseKey(KeyCode.Mouse0 + button);

        public static void SetMousePosition(Vector3 position)
        {
            lock (Sync)
            {
                NextMousePosition = position;
            }
        }

        /// <summary>Sets an axis ("Mouse X", "Mouse Y", "Mouse ScrollWheel", ...) for the next frame.</summary>
        public static void SetAxis(string axisName, float value)
        {
            lock (Sync)
            {
                NextAxes[axisName] = value;
            }
        }

        /// <summary>Sets the scroll wheel delta for the next frame.</summary>
        public static void Scroll(Vector2 delta)
        {
            lock (Sync)
            {
                NextScroll = delta;
            }
        }
    }
}

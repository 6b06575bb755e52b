// Stand-in for UnityEngine.Input (Unity engine): axes, buttons and mouse held as a state that the start and tests set.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> down = new HashSet<string>();
        static string[] joysticks = new string[0];
        static bool resetThisFrame;

        static Input()
        {
            EngineLoop.EndOfFrame += EndFrame;
            EngineLoop.Resetting += Clear;
        }

        public static Vector3 mousePosition { get; private set; }

        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        public static void SetButton(string name, bool isDown)
        {
            if (isDown && held.Add(name))
            {
                down.Add(name);
            }
            else if (!isDown)
            {
                held.Remove(name);
                down.Remove(name);
            }
        }

        public static void EndFrame()
        {
            down.Clear();
            resetThisFrame = false;
        }

        public static void Clear()
        {
            axes.Clear();
            held.Clear();
            down.Clear();
            joysticks = new string[0];
            resetThisFrame = false;
            mousePosition = Vector3.zero;
        }

        /// <summary>
        /// GetAxis gives the raw value with no smoothing, unlike Unity, where GetAxis eases toward
        /// the input using the axis sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);

        public static float GetAxisRaw(string axisName)
        {
            if (axisName == null || resetThisFrame)
            {
                return 0f;
            }
            if (axes.TryGetValue(axisName, out float value) && value != 0f)
            {
                return value;
            }
            return held.Contains(axisName) ? 1f : 0f;
        }

        public static bool GetButton(string buttonName) => buttonName != null && !resetThisFrame && held.Contains(buttonName);

        public static bool GetButtonDown(string buttonName) => buttonName != null && !resetThisFrame && down.Contains(buttonName);

        public static string[] GetJoystickNames() => (string[])joysticks.Clone();

        public static void ResetInputAxes()
        {
            resetThisFrame = true;
            down.Clear();
        }
    }
}

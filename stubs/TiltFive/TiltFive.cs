// Stand-in for TiltFive (Tilt Five SDK): glasses, wands and their input, held as state the start and tests set.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TiltFive
{
    public enum PlayerIndex
    {
        None = 0,
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4
    }

    public enum ControllerIndex
    {
        Right = 0,
        Left = 1
    }

    internal sealed class WandState
    {
        public bool connected;
        public readonly HashSet<Input.WandButton> held = new HashSet<Input.WandButton>();
        public readonly HashSet<Input.WandButton> down = new HashSet<Input.WandButton>();
        public Vector2 stick;
        public float trigger;
        public float impulseAmplitude;
        public float impulseDuration;
    }

    internal static class Devices
    {
        public static readonly WandState[] wands = new WandState[10];
        public static readonly bool[] glasses = new bool[5];
        public static readonly GameObject[] poseRoots = new GameObject[5];
        public static TiltFiveManager2 manager;

        static Devices()
        {
            Reset();
            EngineLoop.EndOfFrame += Input.EndFrame;
            EngineLoop.Resetting += Reset;
        }

        public static void Reset()
        {
            for (int i = 0; i < wands.Length; i++)
            {
                wands[i] = new WandState();
            }
            Array.Clear(glasses, 0, glasses.Length);
            Array.Clear(poseRoots, 0, poseRoots.Length);
            manager = null;
            // Unlike the SDK, which reports the hardware actually attached, this stub starts with
            // player one's glasses and right wand connected. Input changes only through the
            // setters here.
            glasses[(int)PlayerIndex.One] = true;
            Wand(PlayerIndex.One, ControllerIndex.Right).connected = true;
        }

        public static WandState Wand(PlayerIndex playerIndex, ControllerIndex controllerIndex)
        {
            int p = (int)playerIndex;
            return p >= 0 && p < 5 ? wands[p * 2 + (int)controllerIndex] : wands[0];
        }

        public static WandState Connected(PlayerIndex playerIndex, ControllerIndex controllerIndex)
        {
            WandState wand = playerIndex == PlayerIndex.None ? null : Wand(playerIndex, controllerIndex);
            return wand != null && wand.connected ? wand : null;
        }
    }

    public static class Input
    {
        public enum WandButton
        {
            T5,
            One,
            Two,
            A,
            B,
            X,
            Y,
            Stick
        }

        public static void SetWandButton(PlayerIndex playerIndex, ControllerIndex controllerIndex, WandButton button, bool pressed)
        {
            WandState wand = Devices.Wand(playerIndex, controllerIndex);
            if (pressed && wand.held.Add(button))
            {
                wand.down.Add(button);
            }
            else if (!pressed)
            {
                wand.held.Remove(button);
            }
        }

        public static void SetStickTilt(PlayerIndex playerIndex, ControllerIndex controllerIndex, Vector2 tilt)
        {
            Devices.Wand(playerIndex, controllerIndex).stick = tilt;
        }

        public static void SetTrigger(PlayerIndex playerIndex, ControllerIndex controllerIndex, float value)
        {
            Devices.Wand(playerIndex, controllerIndex).trigger = value;
        }

        /// <summary>
        /// Presses made with SetWandButton are seen by GetButtonDown only until the end of that
        /// frame, not from hardware events as in the SDK.
        /// </summary>
        public static void EndFrame()
        {
            foreach (WandState wand in Devices.wands)
            {
                wand.down.Clear();
            }
        }

        public static bool GetButtonDown(WandButton button, ControllerIndex controllerIndex = ControllerIndex.Right, PlayerIndex playerIndex = PlayerIndex.One)
        {
            TryGetButtonDown(button, out bool pressed, controllerIndex, playerIndex);
            return pressed;
        }

        public static bool TryGetButtonDown(WandButton button, out bool buttonDown, ControllerIndex controllerIndex = ControllerIndex.Right, PlayerIndex playerIndex = PlayerIndex.One)
        {
            WandState wand = Devices.Connected(playerIndex, controllerIndex);
            buttonDown = wand != null && wand.down.Contains(button);
            return wand != null;
        }

        public static bool TryGetButton(WandButton button, out bool pressed, ControllerIndex controllerIndex = ControllerIndex.Right, PlayerIndex playerIndex = PlayerIndex.One)
        {
            WandState wand = Devices.Connected(playerIndex, controllerIndex);
            pressed = wand != null && wand.held.Contains(button);
            return wand != null;
        }

        public static Vector2 GetStickTilt(ControllerIndex controllerIndex = ControllerIndex.Right, PlayerIndex playerIndex = PlayerIndex.One)
        {
            TryGetStickTilt(out Vector2 tilt, controllerIndex, playerIndex);
            return tilt;
        }

        public static bool TryGetStickTilt(out Vector2 stickTilt, ControllerIndex controllerIndex = ControllerIndex.Right, PlayerIndex playerIndex = PlayerIndex.One)
        {
            WandState wand = Devices.Connected(playerIndex, controllerIndex);
            stickTilt = wand != null ? wand.stick : Vector2.zero;
            return wand != null;
        }

        public static float GetTrigger(ControllerIndex controllerIndex = ControllerIndex.Right, PlayerIndex playerIndex = PlayerIndex.One)
        {
            TryGetTrigger(out float value, controllerIndex, playerIndex);
            return value;
        }

        public static bool TryGetTrigger(out float triggerDisplacement, ControllerIndex controllerIndex = ControllerIndex.Right, PlayerIndex playerIndex = PlayerIndex.One)
        {
            WandState wand = Devices.Connected(playerIndex, controllerIndex);
            triggerDisplacement = wand != null ? wand.trigger : 0f;
            return wand != null;
        }
    }

    public static class Wand
    {
        public static void SetConnected(PlayerIndex playerIndex, ControllerIndex controllerIndex, bool connected)
        {
            Devices.Wand(playerIndex, controllerIndex).connected = connected;
        }

        public static bool TryCheckConnected(out bool connected, PlayerIndex playerIndex = PlayerIndex.One, ControllerIndex controllerIndex = ControllerIndex.Right)
        {
            connected = Devices.Connected(playerIndex, controllerIndex) != null;
            return playerIndex != PlayerIndex.None;
        }

        /// <summary>
        /// Only records the amplitude and duration on the wand state, so nothing vibrates, whereas
        /// the SDK sends the impulse to the wand.
        /// </summary>
        public static bool TrySendImpulse(float amplitude, float duration, PlayerIndex playerIndex = PlayerIndex.One, ControllerIndex controllerIndex = ControllerIndex.Right)
        {
            WandState wand = Devices.Connected(playerIndex, controllerIndex);
            if (wand == null)
            {
                return false;
            }
            wand.impulseAmplitude = amplitude;
            wand.impulseDuration = duration;
            return true;
        }
    }

    public static class Glasses
    {
        public static void SetConnected(PlayerIndex playerIndex, bool connected)
        {
            Devices.glasses[(int)playerIndex] = connected;
        }

        public static bool IsConnected(PlayerIndex playerIndex) => playerIndex > PlayerIndex.None && playerIndex <= PlayerIndex.Four && Devices.glasses[(int)playerIndex];

        /// <summary>
        /// Creates a plain GameObject per connected player on the first call and returns that same
        /// object afterwards. Nothing moves it, unlike the SDK's pose root, which follows the
        /// tracked glasses.
        /// </summary>
        public static GameObject GetPoseRoot(PlayerIndex playerIndex)
        {
            if (!IsConnected(playerIndex))
            {
                return null;
            }
            int p = (int)playerIndex;
            if (Devices.poseRoots[p] == null)
            {
                Devices.poseRoots[p] = new GameObject("Glasses Pose Root " + playerIndex);
            }
            return Devices.poseRoots[p];
        }
    }

    public static class Player
    {
        public static bool IsConnected(PlayerIndex playerIndex) => Glasses.IsConnected(playerIndex);
    }

    [Serializable]
    public class GlassesSettings
    {
        public LayerMask cullingMask = ~0;
    }

    [Serializable]
    public class PlayerSettings
    {
        public PlayerIndex playerIndex;
        public GlassesSettings glassesSettings = new GlassesSettings();
    }

    [Serializable]
    public class SpectatorSettings
    {
        public PlayerIndex spectatedPlayer = PlayerIndex.One;
    }

    public class GameBoard : MonoBehaviour
    {
    }

    public class TiltFiveManager2 : MonoBehaviour
    {
        public SpectatorSettings spectatorSettings = new SpectatorSettings();
        public PlayerSettings[] allPlayerSettings =
        {
            new PlayerSettings { playerIndex = PlayerIndex.One },
            new PlayerSettings { playerIndex = PlayerIndex.Two },
            new PlayerSettings { playerIndex = PlayerIndex.Three },
            new PlayerSettings { playerIndex = PlayerIndex.Four }
        };

        public static TiltFiveManager2 Instance
        {
            get
            {
                if (Devices.manager == null)
                {
                    Devices.manager = FindObjectOfType<TiltFiveManager2>();
                }
                if (Devices.manager == null)
                {
                    Devices.manager = new GameObject("Tilt Five Manager").AddComponent<TiltFiveManager2>();
                }
                return Devices.manager;
            }
        }

        private void Awake()
        {
            if (Devices.manager == null)
            {
                Devices.manager = this;
            }
        }
    }
}

namespace TiltFive.Logging
{
    public static class Log
    {
        public static void Error(string message) => Debug.LogError(message);
        public static void Error(string message, Exception exception) => Debug.LogError(message + "\n" + exception);
    }
}

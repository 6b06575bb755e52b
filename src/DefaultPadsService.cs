using System;
using UnityEngine;

/// <summary>
/// Default IPadsService implemetation. Use EmptyPad instances so it may be not useful for your game. 
/// </summary>
public sealed class DefaultPadsService : IPadsService
{
    public DefaultPadsService(float padsCheckCooldown) {
        // Sixteen fixed slots; counts above 16 would let Pad return indexes it has no pad for.
        pads = new IPad[16];
        for (int index = 0; index < pads.Length; ++index) {
            pads[index] = new EmptyPad(index);
        }
        PadsCount = CalculatePadsCount();
        this.padsCheckCooldown = padsCheckCooldown;
        // Starts at zero, so the first recount happens once a full cooldown has passed.
        padsCheckTime = 0f;
    }

    /// <summary>
    /// Number of connected pads.
    /// </summary>
    public int PadsCount { get; private set; }

    /// <summary>
    /// Take a pad by a index. Returns null if pad is not exist.
    /// </summary>
    /// <param name="index">Target pad's index.</param>
    /// <returns>An instance of a pad or null.</returns>
    public IPad Pad(int index) {
        // Limited by the live count, not the array, so a pad slot can exist while Pad still
        // returns null.
        if (index >= 0 && index < PadsCount) {
            return pads[index];
        }

        return null;
    }

    /// <summary>
    /// Does nothing.
    /// </summary>
    public void DisconnectPad(int index) { }

    /// <summary>
    /// Does nothing.
    /// </summary>

    public void RequestPads(int count, Action requestFinishHandler) {
        requestFinishHandler.Invoke();
    }

    /// <summary>
    /// Update info about pads.
    /// </summary>
    /// <param name="deltaTime">Time passed since the last update.</param>
    public void Update(float deltaTime) {
        padsCheckTime += deltaTime;

        if (padsCheckTime >= padsCheckCooldown) {
            // Resets to zero rather than subtracting the cooldown, so leftover time is dropped and
            // a long frame causes only one check.
            padsCheckTime = 0f;
            int newCount = CalculatePadsCount();
            if (newCount != PadsCount) {
                PadsCount = newCount;
                // Fires only when the count really changes, not on every check.
                OnPadsCountChanged?.Invoke();
            }
        }
    }

    /// <summary>
    /// Fires when a count of pads has been changed.
    /// </summary>
    public event Action OnPadsCountChanged;

    /// <summary>
    /// Calculates a numbers of connected pads.
    /// </summary>
    /// <returns>Connected pads count.</returns>
    private int CalculatePadsCount() {
        int count = 0;
        // Unity keeps empty names for controllers that were unplugged, so only non-empty names are
        // counted.
        foreach (var name in Input.GetJoystickNames()) {
            if (!String.IsNullOrEmpty(name)) {
                ++count;
            }
        }
        return count;
    }

    private IPad[] pads;
    private float padsCheckCooldown;
    private float padsCheckTime;
}

/*
 * Read-only, inspector-serializable settings for a colour wave: a float action duration, three
 * unsigned sizes and two flags, filled either by Unity serialization or by the constructor and
 * exposed through read-only properties.
 */
using System;
using UnityEngine;

[Serializable]
public struct HexColorWaveConfig {
    #region Inspetor fields

    [SerializeField]
    private float actionDuration;

    /// <summary>
    /// These sizes are unsigned, so neither the inspector nor the constructor can give them a
    /// negative value.
    /// </summary>
    [SerializeField]
    private uint radius;

    [SerializeField]
    private uint width;

    [SerializeField]
    private uint maxColoringWidth;

    [SerializeField]
    private bool hex;

    [SerializeField]
    private bool innerWave;

    #endregion

    #region PROPERTIES

    public float ActionDuration => actionDuration;

    public uint Radius => radius;

    public uint Width => width;

    public uint MaxColoringWidth => maxColoringWidth;

    public bool Hex => hex;

    public bool InnerWave => innerWave;

    #endregion

    #region CONSTRUCTORS

    public HexColorWaveConfig(float actionDuration, uint radius, uint width, uint maxColoringWidth, bool hex, bool innerWave) {
        this.actionDuration = actionDuration;
        this.radius = radius;
        this.width = width;
        this.maxColoringWidth = maxColoringWidth;
        this.hex = hex;
        this.innerWave = innerWave;
    }

    #endregion
}

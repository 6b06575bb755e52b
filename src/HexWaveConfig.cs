/*
 * Read-only, serializable settings for a hex wave: action and moving durations, a height, an
 * unsigned radius and width, and four flags. Unity fills the private fields from the inspector,
 * and the constructor takes the same values in field order for waves built in code.
 */
using System;
using UnityEngine;

[Serializable]
public struct HexWaveConfig {
    #region Inspetor fields

    [SerializeField]
    private float actionDuration;

    [SerializeField]
    private float movingDuration;

    [SerializeField]
    private float height;

    [SerializeField]
    private uint radius;

    [SerializeField]
    private uint width;

    /// <summary>
    /// The four booleans are independent switches; the struct applies no rule linking them.
    /// </summary>
    [SerializeField]
    private bool hex;

    [SerializeField]
    private bool innerWave;

    [SerializeField]
    private bool innerHeight;

    [SerializeField]
    private bool deadly;

    #endregion

    #region PROPERTIES

    public float ActionDuration => actionDuration;

    public float MovingDuration => movingDuration;

    public float Height => height;

    public uint Radius => radius;

    public uint Width => width;

    public bool Hex => hex;

    public bool InnerWave => innerWave;

    public bool InnerHeight => innerHeight;

    public bool Deadly => deadly;

    #endregion

    #region CONSTRUCTORS

    public HexWaveConfig(float actionDuration, float movingDuration, float height, uint radius, uint width, bool hex, bool innerWave, bool innerHeight, bool deadly) {
        this.actionDuration = actionDuration;
        this.movingDuration = movingDuration;
        this.height = height;
        this.radius = radius;
        this.width = width;
        this.hex = hex;
        this.innerWave = innerWave;
        this.innerHeight = innerHeight;
        this.deadly = deadly;
    }

    #endregion
}

/*
 * Read-only, serializable settings for a hex pit: a duration and a height, each with a matching
 * random value, an unsigned radius and width, and two flags. Unity fills the private fields from
 * the inspector, and the constructor takes the same values in field order for pits built in code.
 */
using System;
using UnityEngine;

[Serializable]
public struct HexPitConfig {
    #region Inspetor fields

    [SerializeField]
    private float movingDuration;

    [SerializeField]
    private float randomDuration;

    [SerializeField]
    private float height;

    [SerializeField]
    private float randomHeight;

    [SerializeField]
    private uint radius;

    [SerializeField]
    private uint width;

    /// <summary>
    /// Left unset, both flags read false and every number reads zero.
    /// </summary>
    [SerializeField]
    private bool innerHeight;

    [SerializeField]
    private bool deadly;

    #endregion

    #region PROPERTIES

    public float MovingDuration => movingDuration;

    public float RandomDuration => randomDuration;

    public float Height => height;

    public float RandomHeight => randomHeight;

    public uint Radius => radius;

    public uint Width => width;

    public bool InnerHeight => innerHeight;

    public bool Deadly => deadly;

    #endregion

    #region CONSTRUCTORS

    public HexPitConfig(float movingDuration, float randomDuration, float height, float randomHeight, uint radius, uint width, bool innerHeight, bool deadly) {
        this.movingDuration = movingDuration;
        this.randomDuration = randomDuration;
        this.height = height;
        this.randomHeight = randomHeight;
        this.radius = radius;
        this.width = width;
        this.innerHeight = innerHeight;
        this.deadly = deadly;
    }

    #endregion
}

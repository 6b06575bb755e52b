/*
 * Read-only, serializable settings for a sector wave: a 2D direction and a float sector, action
 * and moving durations, a height, an unsigned radius and width, and soft and deadly flags. The
 * fields are private and only readable through properties, so once built or deserialized the
 * values do not change.
 */
using System;
using UnityEngine;

[Serializable]
public struct HexSectorWaveConfig {
    #region Inspetor fields

    /// <summary>
    /// Stored exactly as given; nothing here normalizes the direction.
    /// </summary>
    [SerializeField]
    private Vector2 direction;

    [SerializeField]
    private float sector;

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

    [SerializeField]
    private bool soft;

    [SerializeField]
    private bool deadly;

    #endregion

    #region PROPERTIES

    public Vector2 Direction => direction;

    public float Sector => sector;

    public float ActionDuration => actionDuration;

    public float MovingDuration => movingDuration;

    public float Height => height;

    public uint Radius => radius;

    public uint Width => width;

    public bool Soft => soft;

    public bool Deadly => deadly;

    #endregion

    #region CONSTRUCTORS

    public HexSectorWaveConfig(Vector2 direction, float sector, float actionDuration, float movingDuration, float height, uint radius, uint width, bool soft, bool deadly) {
        this.direction = direction;
        this.sector = sector;
        this.actionDuration = actionDuration;
        this.movingDuration = movingDuration;
        this.height = height;
        this.radius = radius;
        this.width = width;
        this.soft = soft;
        this.deadly = deadly;
    }

    #endregion
}

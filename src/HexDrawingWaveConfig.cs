/*
 * Read-only, serializable pair of settings for a drawing wave, an action duration and an unsigned
 * width, set from the inspector or by the constructor.
 */
using System;
using UnityEngine;

[Serializable]
public struct HexDrawingWaveConfig {
    #region Inspetor fields

    [SerializeField]
    private float actionDuration;

    [SerializeField]
    private uint width;

    #endregion

    #region PROPERTIES

    public float ActionDuration => actionDuration;

    public uint Width => width;

    #endregion

    #region CONSTRUCTORS

    public HexDrawingWaveConfig(float actionDuration, uint width) {
        this.actionDuration = actionDuration;
        this.width = width;
    }

    #endregion
}

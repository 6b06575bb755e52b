/*
 * Asset holding the named waves for one game mode. Before each serialization it turns every wave's
 * weights into cumulative probability bounds, which the spawner reads.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "ArenaUnitsWavesConfig", menuName = "ScriptableObjects/ArenaUnitsWavesConfig")]
public class ArenaUnitsWavesConfig : ScriptableObject, ISerializationCallbackReceiver
{
    #region Properties
    [SerializeField] private ArenaUnitsWaveInfo[] waves;

    public ArenaUnitsWaveInfo[] Waves
    {
        get
        {
            return waves;
        }
    }
    #endregion

    #region Methods

    public void OnAfterDeserialize()
    {
    }

    public void OnBeforeSerialize()
    {
        if (waves != null && waves.Length > 0)
        {
            for (int i = 0; i < waves.Length; i++)
            {
                float summOfWeight = 0.0f;
                float summOfProbability = 0.0f;

                for (int j = 0; j < waves[i].Weights.Length; j++)
                {
                    // A zero weight becomes 1, so each type keeps a chance and a wave of all-zero
                    // weights still divides by a nonzero sum.
                    if (waves[i].Weights[j].Weight == 0)
                    {
                        waves[i].Weights[j] = new ArenaUnitsWaveInfo.WeightInfo(waves[i].Weights[j].Type, 1, 0.0f);
                    }

                    summOfWeight += waves[i].Weights[j].Weight;
                }

                for (int j = 0; j < waves[i].Weights.Length; j++)
                {
                    // Each entry's share of the total is added to a running sum.
                    var probability = waves[i].Weights[j].Weight / summOfWeight;
                    summOfProbability += probability;

                    waves[i].Weights[j] = new ArenaUnitsWaveInfo.WeightInfo(waves[i].Weights[j].Type,
                        waves[i].Weights[j].Weight,
                        j == waves[i].Weights.Length - 1 ? 1.0f : summOfProbability);
                }
            }
        }
    }
    #endregion
}

/*
 * Describes the weighted bonus tables for one mode: a spawn cooldown and named waves, each a list
 * of bonus types with weights. Before the asset is serialized, each weight list gets the
 * cumulative probabilities that BonusWave.GetRandom reads.
 */
using System;
using CustomAttributes;
using UnityEngine;

[Serializable]
public class BonusesWaveInfo
{
    [SerializeField]
    private WeightInfo[] weights;

    [SerializeField]
    private string name = "";

    public string Name => name;
    public WeightInfo[] Weights => weights;

    [Serializable]
    public struct WeightInfo
    {
        [SerializeField]
        private BonusType type;
        [SerializeField, Positive]
        private float weight;
        /// <summary>
        /// Cumulative share of the weights up to and including this entry, filled in by
        /// BonusesWavesConfig.
        /// </summary>
        [SerializeField, ReadOnly]
        private float probability;

        public BonusType Type => type;
        public float Weight => weight;
        public float Probability => probability;

        public WeightInfo(BonusType type, float weight, float probability)
        {
            this.type = type;
            this.weight = weight;
            this.probability = probability;
        }
    }
}

[CreateAssetMenu(fileName = "BonusesWavesConfig", menuName = "ScriptableObjects/BonusesWavesConfig")]
public class BonusesWavesConfig : ScriptableObject, ISerializationCallbackReceiver
{
    [SerializeField, Positive]
    private float cooldown;

    [SerializeField]
    private BonusesWaveInfo[] waves;

    public BonusesWaveInfo[] Waves => waves;
    public float Cooldown => cooldown;

    public void OnAfterDeserialize()
    {
    }

    public void OnBeforeSerialize()
    {
        if (waves != null && waves.Length > 0)
        {
            for (int i = 0; i < waves.Length; i++)
            {
                var sum = 0f;
                var cumulativeProbability = 0f;

                for (int j = 0; j < waves[i].Weights.Length; j++)
                {
                    // A zero weight is replaced with 1, so every entry keeps a chance and a
                    // non-empty list cannot sum to zero.
                    if (waves[i].Weights[j].Weight == 0)
                    {
                        waves[i].Weights[j] = new BonusesWaveInfo.WeightInfo(waves[i].Weights[j].Type, 1, 0);
                    }

                    sum += waves[i].Weights[j].Weight;
                }

                for (int j = 0; j < waves[i].Weights.Length; j++)
                {
                    var probability = waves[i].Weights[j].Weight / sum;
                    cumulativeProbability += probability;
                    // The struct is rebuilt because its fields are private. The last entry is
                    // forced to 1 so float rounding cannot leave random values above it uncovered:
                    // weights 2, 0 and 2 become 2, 1 and 2 with sum 5, giving 0.4, 0.6 and 1.
                    waves[i].Weights[j] = new BonusesWaveInfo.WeightInfo(waves[i].Weights[j].Type, waves[i].Weights[j].Weight, j == waves[i].Weights.Length - 1 ? 1 : cumulativeProbability);
                }
            }
        }
    }
}

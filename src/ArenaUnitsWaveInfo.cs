/*
 * Serializable description of one named wave, as a list of unit types with weights edited in the
 * inspector.
 */
using System;
using UnityEngine;



[Serializable]
public class ArenaUnitsWaveInfo
{
    [SerializeField] private string name = "";
    [SerializeField] private ArenaUnitsWaveInfo.WeightInfo[] weights;
    public string Name
    {
        get
        {
            return name;
        }
    }
    public WeightInfo[] Weights
    {
        get
        {
            return weights;
        }
    }

    [Serializable]
    public struct WeightInfo
    {
        [SerializeField] private ArenaUnitType type;
        [SerializeField, CustomAttributes.Positive] private float weight;
        /// <summary>
        /// Read-only in the inspector. ArenaUnitsWavesConfig fills it with the cumulative bound
        /// that the spawner compares against a random value.
        /// </summary>
        [SerializeField, CustomAttributes.ReadOnly] private float probability;

        public ArenaUnitType Type
        {
            get
            {
                return type;
            }
        }

        public float Weight
        {
            get
            {
                return weight;
            }
        }

        public float Probability
        {
            get
            {
                return probability;
            }
        }

        /// <summary>
        /// The struct exposes only getters, so the config replaces whole entries through this
        /// constructor to update them.
        /// </summary>
        public WeightInfo(ArenaUnitType type, float weight, float probability)
        {
            this.type = type;

            this.weight = weight;
            this.probability = probability;
        }
    }
}

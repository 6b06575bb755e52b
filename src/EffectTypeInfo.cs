/*
 * Holds an effect type written as a string and parses it into the enum after Unity deserializes
 * it. A name that fails to parse falls back to PistolShoot and logs a warning.
 */
using System;
using UnityEngine;
using CustomAttributes;

[Serializable]
public struct EffectTypeInfo : ISerializationCallbackReceiver 
{
    [SerializeField, EnumAsString(typeof(EffectType))]
    private string type;

    public EffectType Type { get; private set; }

    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        try
        {
            Type = (EffectType)Enum.Parse(typeof(EffectType), type);
        }
        catch (Exception)
        {
            Type = EffectType.PistolShoot;
            UnityEngine.Debug.LogWarning("Can not parse EffectType type " + type);
        }
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize()
    {
    }
}

/*
 * Wraps a PerkType stored as its name string, so assets keep the name. After Unity deserializes,
 * OnAfterDeserialize parses the name into Type; if parsing fails, Type becomes AirStrike and a
 * warning is logged.
 */
using System;
using UnityEngine;

[Serializable]
public struct PerkTypeInfo : ISerializationCallbackReceiver
{
    [SerializeField]
    [CustomAttributes.EnumAsString(typeof(PerkType))]
    private string type;

    public PerkType Type { get; private set; }

    public string Name { get { return type; } }


    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        try
        {
            Type = (PerkType)Enum.Parse(typeof(PerkType), type);
        }
        catch (Exception)
        {
            Type = PerkType.AirStrike;
            Debug.LogWarning("Can not parse PerkType type " + type);
        }
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize() { }
}

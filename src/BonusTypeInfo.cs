/*
 * Stores a BonusType in serialized data as its enum name and rebuilds the enum value after
 * loading; an empty name or one that no longer parses falls back to Hp with a warning.
 */
using System;
using CustomAttributes;
using UnityEngine;

[Serializable]
public struct BonusTypeInfo : ISerializationCallbackReceiver
{
    [SerializeField]
    [EnumAsString(typeof(BonusType))]
    private string type;

    public BonusType Type { get; private set; }
    public string TypeName => type;

    public BonusTypeInfo(BonusType type)
    {
        Type = type;
        // Keeps the stored name in step with Type for values built in code.
        this.type = Enum.GetName(typeof(BonusType), type);
    }

    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        try
        {
            Type = (BonusType)Enum.Parse(typeof(BonusType), type);
        }
        catch (Exception)
        {
            Type = BonusType.Hp;
            Debug.LogWarning("Can not parse BonusType type " + type);
        }
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize()
    {
    }
}

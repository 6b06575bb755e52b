/*
 * Serializable wrapper that stores a perk class as a string and turns it into a PerkClassType enum
 * after Unity deserializes it. The string is the stored value; Type is derived from it and never
 * written back.
 */
using CustomAttributes;
using UnityEngine;
using System;

[Serializable]
public struct PerkClassTypeInfo : ISerializationCallbackReceiver
{
    #region Variables

    [SerializeField, EnumAsString(typeof(PerkClassType))]
    private string type;

    #endregion Variables



    #region Properties

    public PerkClassType Type
    {
        get;
        private set;
    }

    public string Name
    {
        get { return type; }
    }

    #endregion Properties



    #region ISerializationCallbackReceiver

    /// <summary>
    /// Enum.Parse is case-sensitive and throws on a null or unknown name. Any failure is caught,
    /// and Type falls back to None with a warning, so a misspelled asset still loads.
    /// </summary>
    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        try
        {
            Type = (PerkClassType)Enum.Parse(typeof(PerkClassType), type);
        }
        catch (Exception)
        {
            Type = PerkClassType.None;
            Debug.LogWarning("Can not parse PerkClassType type " + type);
        }
    }

    /// <summary>
    /// This is empty because Type is derived from the string and nothing needs writing back.
    /// </summary>
    void ISerializationCallbackReceiver.OnBeforeSerialize()
    {
    }

    #endregion ISerializationCallbackReceiver
}

/*
 * Stores a MaterialSound in serialized data by its enum name and parses it back after loading; an
 * empty or unknown name falls back to None and logs a warning.
 */
using System;
using CustomAttributes;
using UnityEngine;

[Serializable]
public struct MaterialSoundInfo : ISerializationCallbackReceiver
{
    [SerializeField]
    [EnumAsString(typeof(MaterialSound))]
    private string type;

    public MaterialSound Type { get; private set; }

    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        try
        {
            Type = (MaterialSound)Enum.Parse(typeof(MaterialSound), type);
        }
        catch (Exception)
        {
            Type = MaterialSound.None;
            Debug.LogWarning("Can not parse MaterialSound type " + type);
        }
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize()
    {
    }
}

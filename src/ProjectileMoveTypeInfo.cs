/*
 * Wraps a ProjectileMoveType stored as its name string. After Unity deserializes,
 * OnAfterDeserialize parses that name into Type; an unparsable name gives Simple and logs a
 * warning.
 */
using System;
using UnityEngine;

[Serializable]
public struct ProjectileMoveTypeInfo : ISerializationCallbackReceiver
{
    [SerializeField]
    [CustomAttributes.EnumAsString(typeof(ProjectileMoveType))]
    private string type;

    public ProjectileMoveType Type { get; private set; }


    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        try
        {
            Type = (ProjectileMoveType)Enum.Parse(typeof(ProjectileMoveType), type);
        }
        catch (Exception)
        {
            Type = ProjectileMoveType.Simple;
            Debug.LogWarning("Can not parse ProjectileMoveType type " + type);
        }
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize() { }
}

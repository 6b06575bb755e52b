/*
 * Wraps a ProjectileHitType stored as its name string. After Unity deserializes,
 * OnAfterDeserialize parses that name into Type; an unparsable name gives Simple and logs a
 * warning.
 */
using System;
using UnityEngine;

[Serializable]
public struct ProjectileHitTypeInfo : ISerializationCallbackReceiver
{
    [SerializeField]
    [CustomAttributes.EnumAsString(typeof(ProjectileHitType))]
    private string type;

    public ProjectileHitType Type { get; private set; }


    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        try
        {
            Type = (ProjectileHitType)Enum.Parse(typeof(ProjectileHitType), type);
        }
        catch (Exception)
        {
            Type = ProjectileHitType.Simple;
            Debug.LogWarning("Can not parse ProjectileHitType type " + type);
        }
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize() { }
}

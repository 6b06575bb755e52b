/*
 * Keeps a projectile type as a string in Unity's serialized data and converts it to a
 * ProjectileType value after deserialization.
 */
using System;
using UnityEngine;
using CustomAttributes;
using VELTENOR.Entities;

[Serializable]
public struct ProjectileTypeInfo : ISerializationCallbackReceiver {

    [SerializeField, EnumAsString(typeof(ProjectileType))] private string type;
    public ProjectileType Type {
        get; private set;
    }

    void ISerializationCallbackReceiver.OnAfterDeserialize() {
        try {
            // Enum.Parse is case-sensitive here. An unknown name or a null string throws, which is
            // caught so that Type falls back to None with a warning.
            Type = (ProjectileType)Enum.Parse(typeof(ProjectileType), type);
        } catch (Exception) {
            Type = ProjectileType.None;
            Debug.LogWarning("Can not parse ProjectileType type " + type);
        }
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize() {

    }
}

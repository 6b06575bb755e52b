/*
 * Stores an event type as its enum name string so Unity can serialize it, and converts it back to
 * the GameEventType enum after each deserialization.
 */
using System;
using CustomAttributes;
using UnityEngine;

[Serializable]
public struct GameEventTypeInfo : ISerializationCallbackReceiver
{
    [SerializeField, EnumAsString(typeof(GameEventType))] private string type;

    public GameEventType Type { get; private set; }
    public string Name { get { return type; } }

    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        try
        {
            Type = (GameEventType)Enum.Parse(typeof(GameEventType), type);
        }
        catch (Exception)
        {
            // An unknown name falls back to Airstrike, while Name still returns the unparsed
            // string.
            Type = GameEventType.Airstrike;
            Debug.LogWarning("Can not parse GameEventType type " + type);
        }
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize()
    {
    }
}

/*
 * Stores a HexFieldType under its name in Unity serialization and parses it after loading. A name
 * that does not parse becomes City and logs a warning.
 */
using System;
using CustomAttributes;
using UnityEngine;

[Serializable]
public struct HexFieldTypeInfo : ISerializationCallbackReceiver
{
	[SerializeField]
	[EnumAsString(typeof(HexFieldType))]
	private string type;

	public HexFieldType Type { get; private set; }

	void ISerializationCallbackReceiver.OnAfterDeserialize()
	{
		try
		{
			Type = (HexFieldType)Enum.Parse(typeof(HexFieldType), type);
		}
		catch (Exception)
		{
			Type = HexFieldType.City;
			Debug.LogWarning("Can not parse HexFieldType type " + type);
		}
	}

	void ISerializationCallbackReceiver.OnBeforeSerialize()
	{
	}
}

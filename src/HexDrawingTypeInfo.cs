/*
 * Stores a HexDrawingType under its name in Unity serialization and parses it after loading. A
 * name that does not parse falls back to Background1 with a warning.
 */
using System;
using CustomAttributes;
using UnityEngine;

[Serializable]
public struct HexDrawingTypeInfo : ISerializationCallbackReceiver
{
	[SerializeField]
	[EnumAsString(typeof(HexDrawingType))]
	private string type;

	public HexDrawingType Type { get; private set; }

	void ISerializationCallbackReceiver.OnAfterDeserialize()
	{
		try
		{
			Type = (HexDrawingType)Enum.Parse(typeof(HexDrawingType), type);
		}
		catch (Exception)
		{
			Type = HexDrawingType.Background1;
			Debug.LogWarning("Can not parse HexDrawingType type " + type);
		}
	}

	void ISerializationCallbackReceiver.OnBeforeSerialize()
	{
	}
}

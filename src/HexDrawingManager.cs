/*
 * Loads one HexagonsDrawing for each HexDrawingType name, except None, from JSON text assets in a
 * streaming-assets bundle at construction. The drawings are stored by the name's position in the
 * enum. Get reads slot (int)type, so this relies on the enum values running from zero without
 * gaps.
 */
using System.IO;
using UnityEngine;

public class HexDrawingManager
{
	private HexagonsDrawing[] drawings;

	private string BundleName => Path.Combine("scriptableobjects", "hexagonsdrawings");

	public HexDrawingManager()
	{
		InitAll();
	}

	public HexagonsDrawing Get(HexDrawingType type)
	{
		int index = (int)type;
		if (drawings[index] != null)
		{
			return drawings[index];
		}
		return null;
	}

	private void InitAll()
	{
		string[] names = System.Enum.GetNames(typeof(HexDrawingType));
		drawings = new HexagonsDrawing[names.Length];
		AssetBundle assetBundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, BundleName));
		for (int i = 0; i < names.Length; i++)
		{
			if (names[i] == nameof(HexDrawingType.None)) continue;
			drawings[i] = JsonUtility.FromJson<HexagonsDrawing>(assetBundle.LoadAsset<TextAsset>(names[i]).text);
		}
		// The parsed drawings are plain objects, so the bundle and its text assets can be
		// unloaded.
		assetBundle.Unload(unloadAllLoadedObjects: true);
	}
}

/*
 * Loads the single HexagonsField named by the given HexFieldType from a JSON text asset in the
 * streaming-assets field bundle, then unloads the bundle. Get returns that field.
 */
using System.IO;
using UnityEngine;

public class HexFieldManager
{
	private HexagonsField field;

	private string BundleName => Path.Combine("scriptableobjects", "hexagonsfields");

	public HexFieldManager(HexFieldType type)
	{
		Init(type);
	}

	public HexagonsField Get()
	{
		return field;
	}

	private void Init(HexFieldType type)
	{
		string name = System.Enum.GetName(typeof(HexFieldType), type);
		field = new HexagonsField();
		AssetBundle assetBundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, BundleName));
		field = JsonUtility.FromJson<HexagonsField>(assetBundle.LoadAsset<TextAsset>(name).text);
		assetBundle.Unload(unloadAllLoadedObjects: true);
	}
}

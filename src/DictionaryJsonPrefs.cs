/*
 * Converts the four typed dictionaries inherited from DictionaryPrefs to UTF-8 JSON bytes and
 * back, using Unity's JsonUtility. JsonUtility cannot serialize dictionaries, so each entry is
 * copied into a list of serializable key/value structs held in a Data struct. Loading reverses the
 * copy. Save and Load stay abstract, so subclasses decide where the bytes go.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public abstract class DictionaryJsonPrefs : DictionaryPrefs
{
    [System.Serializable]
    private struct FloatData
    {
        public string key;
        public float value;
    }

    [System.Serializable]
    private struct IntData
    {
        public string key;
        public int value;
    }

    [System.Serializable]
    private struct BoolData
    {
        public string key;
        public bool value;
    }

    [System.Serializable]
    private struct StringData
    {
        public string key;
        public string value;
    }

    [System.Serializable]
    private struct Data
    {
        public List<FloatData> floatsData;
        public List<IntData> intsData;
        public List<BoolData> boolsData;
        public List<StringData> stringsData;

        /// <summary>
        /// Needs Init first, because the lists of a default Data are null.
        /// </summary>
        public void Clear()
        {
            floatsData.Clear();
            intsData.Clear();
            boolsData.Clear();
            stringsData.Clear();
        }

        public void Init()
        {
            if (floatsData == null)
                floatsData = new List<FloatData>();
            if (intsData == null)
                intsData = new List<IntData>();
            if (boolsData == null)
                boolsData = new List<BoolData>();
            if (stringsData == null)
                stringsData = new List<StringData>();
        }
    }

    /// <summary>
    /// Reused between saves. Because it is a struct stored in a field, the Init and Clear calls
    /// below change this field in place.
    /// </summary>
    private Data data;

    protected override byte[] SaveToByteArray()
    {
        // Init must run before Clear because the lists may still be null; Clear drops the entries
        // left by the previous save.
        data.Init();
        data.Clear();
        foreach (var pair in floats)
        {
            data.floatsData.Add(new FloatData { key = pair.Key, value = pair.Value });
        }
        foreach (var pair in ints)
        {
            data.intsData.Add(new IntData { key = pair.Key, value = pair.Value });
        }
        foreach (var pair in bools)
        {
            data.boolsData.Add(new BoolData { key = pair.Key, value = pair.Value });
        }
        foreach (var pair in strings)
        {
            data.stringsData.Add(new StringData { key = pair.Key, value = pair.Value });
        }

        return Encoding.UTF8.GetBytes(JsonUtility.ToJson(data));
    }

    protected override void LoadFromByteArray(byte[] byteData)
    {
        // Wipes all current values first, so keys absent from the loaded JSON do not survive the
        // load.
        DeleteAll();

        string json = Encoding.UTF8.GetString(byteData);
        data = JsonUtility.FromJson<Data>(json);
        // Gives any list left null a new empty list, so the loops below can run.
        data.Init();

        foreach (var pair in data.floatsData)
        {
            // Dictionary.Add throws on a repeated key, so JSON holding the same key twice in one
            // list stops the load part-way.
            floats.Add(pair.key, pair.value);
        }
        foreach (var pair in data.intsData)
        {
            ints.Add(pair.key, pair.value);
        }
        foreach (var pair in data.boolsData)
        {
            bools.Add(pair.key, pair.value);
        }
        foreach (var pair in data.stringsData)
        {
            strings.Add(pair.key, pair.value);
        }
    }
}

/*
 * An in-memory IPrefs store that keeps floats, ints, bools and strings in four separate
 * dictionaries, so one key can hold a value of each type at once. Getters return the caller's
 * default when the key is missing from that type's dictionary. Setters overwrite, and deleting a
 * key removes it from all four. Subclasses supply the byte conversion and Save/Load.
 */
using System.Collections.Generic;

public abstract class DictionaryPrefs : IPrefs
{
    /// <summary>
    /// Protected so subclasses can fill and read these dictionaries directly when converting to and
    /// from bytes.
    /// </summary>
    protected Dictionary<string, float> floats = new Dictionary<string, float>();
    protected Dictionary<string, int> ints = new Dictionary<string, int>();
    protected Dictionary<string, bool> bools = new Dictionary<string, bool>();
    protected Dictionary<string, string> strings = new Dictionary<string, string>();

    protected abstract byte[] SaveToByteArray();
    protected abstract void LoadFromByteArray(byte[] byteData);

    public abstract void Save();
    public abstract void Load();

    public void DeleteAll()
    {
        floats.Clear();
        ints.Clear();
        bools.Clear();
        strings.Clear();
    }

    /// <summary>
    /// Removing a key missing from a dictionary is a no-op, so this is safe to call for any key.
    /// </summary>
    public void DeleteKey(string key)
    {
        floats.Remove(key);
        ints.Remove(key);
        bools.Remove(key);
        strings.Remove(key);
    }

    /// <summary>
    /// True when the key exists under any type, so after SetFloat("a", 1) HasKey("a") is true but
    /// GetInt("a") still returns the default.
    /// </summary>
    public bool HasKey(string key)
    {
        if (floats.ContainsKey(key))
            return true;
        if (ints.ContainsKey(key))
            return true;
        if (bools.ContainsKey(key))
            return true;
        if (strings.ContainsKey(key))
            return true;
        return false;
    }

    public float GetFloat(string key, float defaultValue = 0f)
    {
        float result;
        if (!floats.TryGetValue(key, out result))
            result = defaultValue;
        return result;
    }

    public int GetInt(string key, int defaultValue = 0)
    {
        int result;
        if (!ints.TryGetValue(key, out result))
            result = defaultValue;
        return result;
    }

    public bool GetBool(string key, bool defaultValue = false)
    {
        bool result;
        if (!bools.TryGetValue(key, out result))
            result = defaultValue;
        return result;
    }

    public string GetString(string key, string defaultValue = "")
    {
        string result;
        if (!strings.TryGetValue(key, out result))
            result = defaultValue;
        return result;
    }

    /// <summary>
    /// Adds the key or replaces its float value, leaving any value of another type under the same
    /// key untouched.
    /// </summary>
    public void SetFloat(string key, float value)
    {
        floats[key] = value;
    }

    public void SetInt(string key, int value)
    {
        ints[key] = value;
    }

    public void SetBool(string key, bool value)
    {
        bools[key] = value;
    }

    public void SetString(string key, string value)
    {
        strings[key] = value;
    }
}

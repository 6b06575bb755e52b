/// <summary>
/// An IPrefs that stores nothing. Save, Load, deletes and setters do nothing, HasKey is always
/// false, and every getter returns the defaultValue it was given. Code can therefore use
/// preferences unchanged when nothing should persist.
/// </summary>
public sealed class EmptyPrefs : IPrefs
{
    public void Save()
    {
    }

    public void Load()
    {
    }

    public void DeleteAll()
    {
    }

    public void DeleteKey(string key)
    {
    }

    public bool HasKey(string key)
    {
        return false;
    }

    public float GetFloat(string key, float defaultValue = 0)
    {
        return defaultValue;
    }

    public int GetInt(string key, int defaultValue = 0)
    {
        return defaultValue;
    }

    public bool GetBool(string key, bool defaultValue = false)
    {
        return defaultValue;
    }

    public string GetString(string key, string defaultValue = "")
    {
        return defaultValue;
    }

    public void SetFloat(string key, float value)
    {
    }

    public void SetInt(string key, int value)
    {
    }

    public void SetBool(string key, bool value)
    {
    }

    public void SetString(string key, string value)
    {
    }
}

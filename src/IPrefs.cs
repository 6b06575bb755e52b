/// <summary>
/// Preferences collection.
/// </summary>
public interface IPrefs
{
    void Save();
    void Load();
    void DeleteAll();
    void DeleteKey(string key);
    bool HasKey(string key);
    /// <summary>
    /// Defaults are optional parameters filled in at each call site, so GetFloat(key) passes 0,
    /// GetInt(key) passes 0 and GetBool(key) passes false.
    /// </summary>
    float GetFloat(string key, float defaultValue = 0);
    int GetInt(string key, int defaultValue = 0);
    bool GetBool(string key, bool defaultValue = false);
    string GetString(string key, string defaultValue = "");
    void SetFloat(string key, float value);
    void SetInt(string key, int value);
    void SetBool(string key, bool value);
    void SetString(string key, string value);
}

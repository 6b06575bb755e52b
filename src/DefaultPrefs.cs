using System;
using UnityEngine;

/// <summary>
/// Default preferences collection implementation.
/// </summary>
public sealed class DefaultPrefs : IPrefs
{
    /// <summary>
    /// Saves all modifications.
    /// </summary>
    public void Save() {
        // Writes to storage only on this call; Set calls before it can be lost if the app ends
        // early.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Does nothing.
    /// </summary>
    public void Load() {   
    }

    /// <summary>
    /// Remove all keys and all values.
    /// </summary>
    public void DeleteAll() {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Remove key and key's value.
    /// </summary>
    /// <param name="key">Key's name.</param>
    public void DeleteKey(string key) {
        PlayerPrefs.DeleteKey(key);
    }

    /// <summary>
    /// Check if key exists in the collection.
    /// </summary>
    /// <param name="key">Key's name to check.</param>
    /// <returns>True if exists else False.</returns>
    public bool HasKey(string key) {
        return PlayerPrefs.HasKey(key);
    }

    /// <summary>
    /// Get a float value of a key.
    /// </summary>
    /// <param name="key">Key's name.</param>
    /// <param name="defaultValue">A value returned if the key does not exist.</param>
    /// <returns>The stored value or defaultValue.</returns>
    public float GetFloat(string key, float defaultValue = 0) {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    /// <summary>
    /// Get an int value of a key.
    /// </summary>
    /// <param name="key">Key's name.</param>
    /// <param name="defaultValue">A value returned if the key does not exist.</param>
    /// <returns>The stored value or defaultValue.</returns>
    public int GetInt(string key, int defaultValue = 0) {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    /// <summary>
    /// Get a bool value of a key.
    /// </summary>
    /// <param name="key">Key's name.</param>
    /// <param name="defaultValue">A value returned if the key does not exist.</param>
    /// <returns>The stored value or defaultValue.</returns>
    public bool GetBool(string key, bool defaultValue = false) {
        // Bools are stored as ints 0 or 1; any nonzero stored int reads back as true.
        return Convert.ToBoolean(PlayerPrefs.GetInt(key, Convert.ToInt32(defaultValue)));
    }

    /// <summary>
    /// Get a string value of a key.
    /// </summary>
    /// <param name="key">Key's name.</param>
    /// <param name="defaultValue">A value returned if the key does not exist.</param>
    /// <returns>The stored value or defaultValue.</returns>
    public string GetString(string key, string defaultValue = "") {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    /// <summary>
    /// Set a value to key.
    /// </summary>
    /// <param name="key">Key's name.</param>
    /// <param name="value">Key's value to set.</param>
    public void SetFloat(string key, float value) {
        PlayerPrefs.SetFloat(key, value);
    }

    /// <summary>
    /// See SetFloat().
    /// </summary>
    public void SetInt(string key, int value) {
        PlayerPrefs.SetInt(key, value);
    }

    /// <summary>
    /// See SetFloat().
    /// </summary>
    public void SetBool(string key, bool value) {
        // Stored as an int, so GetInt on the same key returns 0 or 1.
        PlayerPrefs.SetInt(key, Convert.ToInt32(value));
    }

    /// <summary>
    /// See SetFloat().
    /// </summary>
    public void SetString(string key, string value) {
        PlayerPrefs.SetString(key, value);
    }
}

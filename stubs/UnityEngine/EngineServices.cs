// Stand-in for UnityEngine (Unity engine): Application, Debug, PlayerPrefs, Screen, QualitySettings, SystemInfo, LayerMask.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Unity's dataPath and persistentDataPath are read-only, but here both can be set; otherwise
    /// dataPath is the nearest Assets folder found by walking up from the app's base directory.
    /// </summary>
    public static class Application
    {
        private static string data;
        private static string persistent;

        public static string dataPath
        {
            get => data ??= FindAssets();
            set => data = value;
        }

        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        public static string persistentDataPath
        {
            get => persistent ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "VELTENOR", "TiltFiveGame");
            set => persistent = value;
        }

        /// <summary>
        /// The language is fixed at English and can be set, while Unity reads it from the operating
        /// system and allows no setter.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        public static bool IsQuitting { get; internal set; }

        /// <summary>
        /// Nothing shuts down here: Quit only writes the prefs file and raises IsQuitting, unlike
        /// Unity, where it ends the player.
        /// </summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            IsQuitting = true;
        }

        private static string FindAssets()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string assets = Path.Combine(dir.FullName, "Assets");
                if (Directory.Exists(assets)) return assets;
            }
            return Path.Combine(AppContext.BaseDirectory, "Assets");
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values != null) return values;
                values = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        public static void SetInt(string key, int value) => Values[key] = JsonSerializer.SerializeToElement(value);
        public static void SetFloat(string key, float value) => Values[key] = JsonSerializer.SerializeToElement(value);
        public static void SetString(string key, string value) => Values[key] = JsonSerializer.SerializeToElement(value);
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;

        public static void Save()
        {
            if (values == null) return;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }

        internal static void Forget() => values = null;
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        public static Resolution currentResolution { get; private set; } = new Resolution { width = 1920, height = 1080, refreshRate = 60 };

        public static void SetResolution(int width, int height, bool fullscreen) => SetResolution(width, height, fullscreen, currentResolution.refreshRate);

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            currentResolution = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always true here, while Unity asks the graphics device.
        /// </summary>
        public static bool supportsInstancing => true;
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names come from this fixed table, not from the project's layer settings as in
        /// Unity.
        /// </summary>
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Tilt" };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }
}

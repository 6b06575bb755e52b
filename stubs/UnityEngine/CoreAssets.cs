// Stand-in for UnityEngine (Unity engine): Resources and AssetBundle over plain files (JSON / text).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    internal static class AssetFiles
    {
        internal static string FindFile(string folder, string name)
        {
            if (!Directory.Exists(folder)) return null;
            foreach (string file in Directory.GetFiles(folder))
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase)) return file;
            }
            return null;
        }

        /// <summary>
        /// Unlike Unity, which imports assets from their source formats, only .json files become
        /// ScriptableObjects, and a request TextAsset can satisfy gets the file's raw bytes; a
        /// non-JSON file asked for as another type gives an empty placeholder named after the file
        /// (a bare prefab for GameObject, null for components).
        /// </summary>
        internal static Object FromFile(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            bool json = string.Equals(Path.GetExtension(file), ".json", StringComparison.OrdinalIgnoreCase);
            Object result = null;
            if (json && !type.IsAssignableFrom(typeof(TextAsset)))
            {
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
                Type actual = type;
                // A root "$type" property naming a loaded type picks the concrete ScriptableObject
                // class; this convention exists only in the stub.
                if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("$type", out JsonElement typeName))
                {
                    actual = FindType(typeName.GetString()) ?? type;
                }
                if (!typeof(ScriptableObject).IsAssignableFrom(actual) || actual.IsAbstract) return null;
                var so = (ScriptableObject)Serial.Create(actual);
                Serial.FillDefaults(so, 0);
                so.name = name;
                JsonUtility.Fill(so, doc.RootElement, true);
                (so as ISerializationCallbackReceiver)?.OnBeforeSerialize();
                EngineLoop.Send(so, "Awake");
                EngineLoop.Send(so, "OnEnable");
                result = so;
            }
            else if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                result = new TextAsset(File.ReadAllBytes(file)) { name = name };
            }
            else
            {
                result = Placeholder(name, type);
            }
            return type.IsInstanceOfType(result) ? result : null;
        }

        internal static Object LoadReference(string path, Type type)
        {
            Object found = Resources.Load(path, type);
            return found ? found : Placeholder(Path.GetFileName(path), type);
        }

        private static Object Placeholder(string name, Type type)
        {
            if (type == typeof(GameObject)) return EngineLoop.MakePrefab(new GameObject(name));
            if (type.IsAbstract || typeof(Component).IsAssignableFrom(type)) return null;
            var placeholder = (Object)Serial.Create(type);
            placeholder.name = name;
            return placeholder;
        }

        private static Type FindType(string name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = assembly.GetType(name);
                if (t != null) return t;
            }
            return null;
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (cache.TryGetValue((path, systemTypeInstance), out Object cached) && cached) return cached;
            // Resources here are loose files under Application.dataPath/Resources, matched by file
            // name ignoring extension and case.
            string full = Path.Combine(Application.dataPath, "Resources", path);
            string file = AssetFiles.FindFile(Path.GetDirectoryName(full), Path.GetFileName(full));
            Object loaded = file == null ? null : AssetFiles.FromFile(file, systemTypeInstance);
            if (loaded) cache[(path, systemTypeInstance)] = loaded;
            return loaded;
        }

        /// <summary>
        /// Nothing is unloaded in this stub, while Unity frees assets that are no longer
        /// referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => AsyncOperation.Start(new AsyncOperation(), null);

        internal static void ClearCache()
        {
            foreach (Object asset in cache.Values) asset.destroyed = true;
            cache.Clear();
        }
    }

    public class AssetBundle : Object
    {
        private static readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();
        private readonly string folder;
        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        private AssetBundle(string folder)
        {
            this.folder = folder;
            name = Path.GetFileName(folder);
        }

        /// <summary>
        /// A bundle here is a folder of loose files rather than an archive file, and its scene
        /// paths are reported under a fixed Assets/Scenes/ prefix.
        /// </summary>
        public static AssetBundle LoadFromFile(string path)
        {
            string full = Path.GetFullPath(path);
            if (loaded.TryGetValue(full, out AssetBundle other) && other)
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            if (!Directory.Exists(full))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return loaded[full] = new AssetBundle(full);
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var request = new AssetBundleCreateRequest();
            return AsyncOperation.Start(request, () => request.assetBundle = LoadFromFile(path));
        }

        public bool isStreamedSceneAssetBundle => GetAllScenePaths().Length > 0;

        public string[] GetAllScenePaths()
        {
            var scenes = new List<string>();
            foreach (string file in Directory.GetFiles(folder, "*.unity")) scenes.Add("Assets/Scenes/" + Path.GetFileName(file));
            scenes.Sort(StringComparer.Ordinal);
            return scenes.ToArray();
        }

        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));

        public Object LoadAsset(string name, Type type)
        {
            string key = Path.GetFileNameWithoutExtension(name);
            if (assets.TryGetValue(key, out Object asset) && type.IsInstanceOfType(asset)) return asset;
            string file = AssetFiles.FindFile(folder, key);
            asset = file == null ? null : AssetFiles.FromFile(file, type);
            if (asset) assets[key] = asset;
            return asset;
        }

        public Object[] LoadAllAssets()
        {
            var all = new List<Object>();
            foreach (string file in Directory.GetFiles(folder))
            {
                if (Path.GetExtension(file) == ".unity") continue;
                Object asset = LoadAsset(Path.GetFileName(file), typeof(Object));
                if (asset) all.Add(asset);
            }
            return all.ToArray();
        }

        public AssetBundleRequest LoadAllAssetsAsync()
        {
            var request = new AssetBundleRequest();
            return AsyncOperation.Start(request, () =>
            {
                request.allAssets = LoadAllAssets();
                request.asset = request.allAssets.Length > 0 ? request.allAssets[0] : null;
            });
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in assets.Values) EngineLoop.DestroyNow(asset);
            }
            assets.Clear();
            loaded.Remove(folder);
            destroyed = true;
        }

        internal static void ClearLoaded() => loaded.Clear();
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
        public Object[] allAssets { get; internal set; }
    }
}

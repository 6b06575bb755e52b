// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes built by code the start registers.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal int handle;

        public string name => SceneManager.Find(handle)?.name;
    }

    public static class SceneManager
    {
        internal const int DontDestroyHandle = -1;
        internal const int AssetHandle = -2;

        internal class SceneInfo
        {
            public int handle;
            public string name;
        }

        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<SceneInfo> scenes = new List<SceneInfo>();
        private static int nextHandle = 1, activeHandle, loadingHandle;

        internal static int CurrentHandle => loadingHandle != 0 ? loadingHandle : activeHandle;

        public static void RegisterScene(string name, Action build) => builders[name] = build;

        public static Scene GetActiveScene() => new Scene { handle = activeHandle };

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (Builder(sceneName) is Action build) Load(Path.GetFileNameWithoutExtension(sceneName), build, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!(Builder(sceneName) is Action build)) return null;
            var op = new AsyncOperation { waitsForActivation = true };
            return AsyncOperation.Start(op, () => Load(Path.GetFileNameWithoutExtension(sceneName), build, mode));
        }

        /// <summary>
        /// Unlike Unity, which will not unload the only loaded scene, this unloads any scene it
        /// finds and leaves no active scene when the last one goes.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene) => AsyncOperation.Start(new AsyncOperation(), () => Unload(scene.handle));

        internal static SceneInfo Find(int handle) => scenes.Find(s => s.handle == handle);

        internal static void ResetState()
        {
            scenes.Clear();
            nextHandle = 1;
            activeHandle = loadingHandle = 0;
        }

        private static Action Builder(string sceneName)
        {
            if (builders.TryGetValue(Path.GetFileNameWithoutExtension(sceneName), out Action build)) return build;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            return null;
        }

        private static void Load(string name, Action build, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneInfo old in scenes.ToArray()) Unload(old.handle);
            }
            var info = new SceneInfo { handle = nextHandle++, name = name };
            scenes.Add(info);
            if (mode == LoadSceneMode.Single || Find(activeHandle) == null)
            {
                foreach (GameObject go in EngineLoop.objects)
                {
                    if (go.sceneHandle == activeHandle && go.transform.parent is null) go.sceneHandle = info.handle;
                }
                activeHandle = info.handle;
            }
            EngineLoop.Build(() =>
            {
                int previous = loadingHandle;
                loadingHandle = info.handle;
                try
                {
                    build();
                }
                finally
                {
                    loadingHandle = previous;
                }
            });
        }

        private static void Unload(int handle)
        {
            SceneInfo info = Find(handle);
            if (info == null) return;
            scenes.Remove(info);
            foreach (GameObject go in EngineLoop.objects.ToArray())
            {
                if (go.sceneHandle == handle && go.transform.parent is null) EngineLoop.DestroyNow(go);
            }
            if (activeHandle == handle) activeHandle = scenes.Count > 0 ? scenes[0].handle : 0;
        }
    }
}

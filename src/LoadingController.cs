using CustomAttributes;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Displaying a series of the splash screens with information about a loading process.
/// </summary>
public class LoadingController : MonoBehaviour
{
    /// <summary>
    /// The splash screens' settings.
    /// </summary>
    [SerializeField, Expand(false, false, "canvasGroup", "fadingDuration", "durration", "tryFinishLoading")]
    private List<SplashInfo> splashScreens;

    [SerializeField]
    private AssetBundleSettings assetsBundles;

    [SerializeField]
    private AssetBundleSettings scenesBundles;

    // Makes visible the first splash screen and starts the loading process from an asset bundle.
    private IEnumerator Start() {
        // Show the first splash.
        StartCoroutine(ShowSplash(0));

        AssetBundle sceneBundle = null;

        // Loading bundles.
        {
            IBundleReceiver folderReceiver = new BundleFolderReceiverFromFile();
            IBundleReceiver assetReceiver = new BundleReceiverFromFile();
            IBundleReceiver sceneReceiver = new BundleSceneReceiverFromFile();
            // The scene bundle arrives only through this callback; it stays null if the scene
            // receiver never finishes a load.
            sceneReceiver.OnLoadBundleFinished = (bundle, path, assetType) => {
                sceneBundle = bundle;
            };

            IBundleReceiver[] receivers = new IBundleReceiver[]
            {
                folderReceiver,
                assetReceiver
            };
            // Only the folder and asset receivers get the asset bundles, so the scene callback
            // cannot fire for them.
            yield return AssetBundleTools.LoadBundles(assetsBundles.Infos, receivers);

            // Logs how many scene bundles are set.
            Debug.Log($"scenesBundles.Infos.Length={scenesBundles.Infos.Length}");

            // Pick a random scene asset bundle.
            int id = Random.Range(0, scenesBundles.Infos.Length);

            // Random.Range with int bounds excludes the upper bound, so id is always a valid
            // index; for three bundles it is 0, 1 or 2.
            yield return AssetBundleTools.LoadBundle(scenesBundles.Infos[id], new IBundleReceiver[] { folderReceiver, sceneReceiver });
        }

        // Wait for the last splash screen before finishing the loading process.
        yield return new WaitUntil(() => SplashIndex >= splashScreens.Count - 1);

        // Drop the loader's event system before the next scene brings its own.
        EventSystem.current.gameObject.SetActive(false);
        // Clearing the static reference too keeps later code from using the disabled loader event
        // system.
        EventSystem.current = null;

        // Load scene from bundle.
        {
            string[] scenePaths = sceneBundle.GetAllScenePaths();

            Debug.Log($"sceneBundle.isStreamedSceneAssetBundle={sceneBundle.isStreamedSceneAssetBundle} " +
                $"scenePaths.Length={scenePaths.Length}");
            for (int i = 0; i < scenePaths.Length; i++) {
                Debug.Log($"scenePaths[{i}]='{scenePaths[i]}'");
            }

            Scene activeScene = SceneManager.GetActiveScene();
            // Loaded additively so the loader scene stays alive until the new scene is in; only
            // the first scene path in the bundle is used.
            AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(scenePaths[0], LoadSceneMode.Additive);
            asyncLoad.allowSceneActivation = true;
            yield return asyncLoad;
            // Unloads the scene that was active before the load, which is the loader scene running
            // this coroutine.
            SceneManager.UnloadSceneAsync(activeScene);
        }
    }

    /// <summary>
    /// A field shows if it is the need to skip the current splash screen.
    /// </summary>
    private bool SkipSplash { get; set; }

    /// <summary>
    /// Show a special splash screen with a fading effect.
    /// </summary>
    /// <param name="index">This splash screen index.</param>
    /// <returns>Enumerator, may be interrupted at any frame.</returns>
    private IEnumerator ShowSplash(int index) {
        // Set before any waiting, so Start's wait sees the last index as soon as the last splash
        // begins to fade in.
        SplashIndex = index;
        // Resetting here means a skip pressed on an earlier splash does not carry over to this
        // one.
        SkipSplash = false;
        SplashInfo splash = splashScreens[index];
        splash.canvasGroup.gameObject.SetActive(true);
        splash.canvasGroup.DOFade(1f, splash.fadingDuration);
        yield return new WaitForSeconds(splash.fadingDuration);

        float splashDuration = 0f;

        // A skip only shortens the visible part; both fades always run their full duration.
        while (splashDuration < splash.durration && !SkipSplash) {
            splashDuration += Time.deltaTime;
            yield return null;
        }
        splash.canvasGroup.DOFade(0f, splash.fadingDuration);
        yield return new WaitForSeconds(splash.fadingDuration);
        splash.canvasGroup.gameObject.SetActive(false);

        // Each splash starts the next only after it has fully faded out, so at most one is visible
        // at a time.
        if (index < splashScreens.Count - 1) {
            StartCoroutine(ShowSplash(index + 1));
        }
    }

    /// <summary>
    /// Skips the current splash screen.
    /// </summary>
    public void OnSkip() {
        SkipSplash = true;
    }

    /// <summary>
    /// The row in the array of splash screens that is showing now.
    /// </summary>
    private int SplashIndex { get; set; } = -1;

    /// <summary>
    /// A structure with the splash screen information.
    /// </summary>
    [System.Serializable]
    private struct SplashInfo {
        /// <summary>
        /// The canvasGroup component of GameObject at the splash screen's root.
        /// </summary>
        public CanvasGroup canvasGroup;

        /// <summary>
        /// The splash screen's fading duration.
        /// </summary>
        public float fadingDuration;

        /// <summary>
        /// The splash screen's visible duration.
        /// </summary>
        public float durration;
    }
}

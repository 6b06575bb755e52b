// The loader scene: splash screens and the LoadingController that loads the bundles and the game scene.
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VELTENOR.Tiltfive;

namespace Start.Scenes
{
    public static class LoaderScene
    {
        public const string Name = "Loader";

        public static void Build()
        {
            EventSystem(Make.Object("EventSystem"));

            GameObject canvas = Make.Object("Canvas");
            Make.Add<Canvas>(canvas);
            var splashes = new object[]
            {
                Splash(canvas, "Splash Veltenor", null, 1.5f),
                Splash(canvas, "Splash Tilt Five", null, 1.5f),
                Splash(canvas, "Splash Loading", "MENU_LOADING", 1f),
            };

            var loader = Make.Add<LoadingController>(Make.Object("LoadingController"),
                "splashScreens", splashes,
                "assetsBundles", Make.Asset<AssetBundleSettings>("AssetsBundles", "infos", new[]
                {
                    Bundle("common", AssetBundleTypes.Textures | AssetBundleTypes.Materials | AssetBundleTypes.Models | AssetBundleTypes.Prefabs, AssetBundleTypes.Prefabs),
                }),
                "scenesBundles", Make.Asset<AssetBundleSettings>("ScenesBundles", "infos", new[]
                {
                    Bundle("scenes/city", AssetBundleTypes.Scene, 0),
                    Bundle("scenes/rooftop", AssetBundleTypes.Scene, 0),
                }));

            Button skip = Make.Add<Button>(Make.Object("Skip", canvas.transform));
            Make.Add<HotkeyComponent>(skip.gameObject, "bindingType", "Submit", "useAButton", true);
            skip.onClick.AddListener(loader.OnSkip);
        }

        public static EventSystem EventSystem(GameObject go)
        {
            EventSystem events = Make.Add<EventSystem>(go);
            Make.Add<TiltFiveInputModule>(go, "playerIndex", TiltFive.PlayerIndex.One,
                "SubmitButtons", new[] { TiltFive.Input.WandButton.A }, "CancelButtons", new[] { TiltFive.Input.WandButton.B });
            return events;
        }

        private static object Splash(GameObject canvas, string name, string textId, float duration)
        {
            GameObject splash = Make.Inactive(name, canvas.transform);
            CanvasGroup group = Make.Add<CanvasGroup>(splash, "alpha", 0f);
            Make.Add<Image>(Make.Object("Image", splash.transform));
            if (textId != null)
            {
                GameObject label = Make.Object("Label", splash.transform);
                Make.Add<TextMeshProUGUI>(label);
                Make.Add<LocalizationComponent>(label, "textId", textId);
                Make.Add<FontComponent>(label, "type", FontType.Main);
            }
            return Make.Item(typeof(LoadingController), "splashScreens", "canvasGroup", group, "fadingDuration", 0.5f, "durration", duration);
        }

        private static AssetBundleInfo Bundle(string path, AssetBundleTypes load, AssetBundleTypes loadAssets) =>
            Make.Item<AssetBundleInfo>("path", path, "loadBundles", load, "loadBundlesAssets", loadAssets);
    }
}

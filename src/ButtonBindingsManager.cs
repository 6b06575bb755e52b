/*
 * Singleton that Unity sets up before the first scene loads; Init reads two binding assets from
 * Resources, one per player. It answers lookups of a button's axis name or sprite, by enum type or
 * by binding name, for player 0 or player 1. A missing asset is replaced by an empty settings
 * object, so every lookup then takes the not-found path.
 */
using UnityEngine;

[AddComponentMenu("")]
public sealed class ButtonBindingsManager : AutoSingletonBehaviour<ButtonBindingsManager>
{
    const string bindingsAssetName = "ButtonBindings";
    public string GetButtonName(ButtonBindingsType type, int playerIndex = 0)
    {
        // Any playerIndex other than 0 reads player 1's settings, so 1, 2 and -1 all map to the
        // second player.
        ButtonBindingsSettings.BindingInfo info = playerIndex == 0 ? player0BindingsSettings.Get(type) : player1BindingsSettings.Get(type);
        if (info == null)
        {
            Debug.Log("Can not find ButtonBindingsType + " + type);
            // A missing binding gives an empty string, not null, and only logs.
            return "";
        }
        return info.AxisName;
    }

    public Sprite GetButtonSprite(ButtonBindingsType type, int playerIndex = 0)
    {
        ButtonBindingsSettings.BindingInfo info = playerIndex == 0 ? player0BindingsSettings.Get(type) : player1BindingsSettings.Get(type);
        if (info == null)
        {
            Debug.Log("Can not find ButtonBindingsType + " + type);
            // A missing binding gives a null sprite, and callers must handle that.
            return null;
        }
        return info.Sprite;
    }

    public string GetButtonName(string name, int playerIndex = 0)
    {
        // Name lookup compares the stored binding name exactly, including case.
        ButtonBindingsSettings.BindingInfo info = playerIndex == 0 ? player0BindingsSettings.Get(name) : player1BindingsSettings.Get(name);
        if (info == null)
        {
            Debug.Log("Can not find ButtonBindingsType + " + name);
            return "";
        }
        return info.AxisName;
    }

    public Sprite GetButtonSprite(string name, int playerIndex = 0)
    {
        ButtonBindingsSettings.BindingInfo info = playerIndex == 0 ? player0BindingsSettings.Get(name) : player1BindingsSettings.Get(name);
        if (info == null)
        {
            Debug.Log("Can not find ButtonBindingsType + " + name);
            return null;
        }
        return info.Sprite;
    }

    ButtonBindingsSettings player0BindingsSettings;
    ButtonBindingsSettings player1BindingsSettings;
    private ButtonBindingsManager()
    {
    }
    /// <summary>
    /// Unity calls this before the first scene loads, so scene scripts find the singleton already
    /// present.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void InstantiateSingleton()
    {
        InstantiateAutoSingleton();
    }

    protected override void Init()
    {
        // Resources.Load returns null when no asset exists at the path, which triggers the empty
        // fallback below.
        player0BindingsSettings = Resources.Load<ButtonBindingsSettings>(GetBindingsAssetPath(0));
        if (player0BindingsSettings == null)
        {
            player0BindingsSettings = new ButtonBindingsSettings();
            Debug.LogError("Can not load resource " + GetBindingsAssetPath(0));
        }
        player1BindingsSettings = Resources.Load<ButtonBindingsSettings>(GetBindingsAssetPath(1));
        if (player1BindingsSettings == null)
        {
            player1BindingsSettings = new ButtonBindingsSettings();
            Debug.LogError("Can not load resource " + GetBindingsAssetPath(1));
        }
    }

    private string GetBindingsAssetPath(int index)
    {
        // Example: index 1 gives Bindings, TiltFive and ButtonBindings1 joined with the platform
        // separator, relative to a Resources folder.
        return System.IO.Path.Combine("Bindings", "TiltFive", bindingsAssetName + index);
    }
}

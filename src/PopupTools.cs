/// <summary>
/// Keeps the popup type to show in the static Current property and maps that type to localization
/// keys. Show stores the type before asking the scene's MenuManager to open the popup menu, so
/// CurrentMessage and CurrentHeader read after that reflect the new type. Types other than the two
/// error cases fall back to the header key for the message, and every branch of the header lookup
/// returns the same key.
/// </summary>
public static class PopupTools
{
    public static PopupType Current { get; set; }
    public static LocalizationKey CurrentMessage { get { return GetMessage(Current); } }
    public static LocalizationKey CurrentHeader { get { return GetHeader(Current); } }

    public static void Show(PopupType popup)
    {
        Current = popup;
        SceneSingletonBehaviour<MenuManager>.Instance.Show(MenuType.Popup);
    }
    
    private static LocalizationKey GetMessage(PopupType type)
    {
        switch (type)
        {
            case PopupType.ErrorConnection:
                return LocalizationKey.ERROR_MSG_CONNECTION;
            case PopupType.ErrorAccount:
                return LocalizationKey.ERROR_MSG_ACCOUNT;
            default:
                return LocalizationKey.ERROR_HEADER;
        }
    }
    
    private static LocalizationKey GetHeader(PopupType type)
    {
        switch (type)
        {
            case PopupType.ErrorConnection:
                return LocalizationKey.ERROR_HEADER;
            case PopupType.ErrorAccount:
                return LocalizationKey.ERROR_HEADER;
            default:
                return LocalizationKey.ERROR_HEADER;
        }
    }
}

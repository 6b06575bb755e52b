using UnityEngine;
using TMPro;

/// <summary>
/// Обработчик меню, которое показывает всплывающие окна
/// </summary>
public class PopupMenuHandler : MenuHandler
{
    [SerializeField]
    private TextMeshProUGUI header;
    [SerializeField]
    private TextMeshProUGUI message;

    /// <summary>
    /// Когда содержимое инициализируется
    /// </summary>
    public void OnActivated()
    {
        header.text = AutoSingletonBehaviour<LocalizationManager>.Instance.Get(PopupTools.CurrentHeader);
        message.text = AutoSingletonBehaviour<LocalizationManager>.Instance.Get(PopupTools.CurrentMessage);
    }

    /// <summary>
    /// Что делать при подтверждении
    /// </summary>
    public void OnOk()
    {
        // The current popup is cleared before closing so PopupTools no longer treats it as shown.
        PopupTools.Current = PopupType.None;
        SceneSingletonBehaviour<MenuManager>.Instance.Close(gameObject);
    }
}

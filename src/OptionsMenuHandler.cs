using UnityEngine;

/// <summary>
/// Обработчик для менеджера параметров
/// </summary>
public sealed class OptionsMenuHandler : MenuHandler
{
    private const int minValue = 0;
    private const int maxValue = 100;
    /// <summary>
    /// Settings change in steps of 5 within 0 to 100.
    /// </summary>
    private const int deltaValue = 5;

    private bool valuesChanged;

    /// <summary>
    /// Что делать при выходе?
    /// </summary>
    public void OnBack()
    {
        ShowMenu(MenuType.Main, CloseOptions.Hide);
    }

    /// <summary>
    /// Что делать, когда музыкальные параметры меняются?
    /// </summary>
    public void OnMusicAxis(float value)
    {
        ChangeMusic(value > 0);
    }

    /// <summary>
    /// Что делать, когда звуковые параметры меняются?
    /// </summary>
    public void OnSoundAxis(float value)
    {
        ChangeSound(value > 0);
    }

    /// <summary>
    /// Что делать, когда параметры яркостей меняются?
    /// </summary>
    public void OnBrightnessAxis(float value)
    {
        ChangeBrightness(value > 0);
    }

    /// <summary>
    /// Что делать, когда параметр чата открыт/закрыт?
    /// </summary>
    public void OnChat()
    {
        SaveTools.SetBool(PrefsKey.Settings_Chat, !SaveTools.GetBool(PrefsKey.Settings_Chat));
        UpdateValues();
    }

    /// <summary>
    /// Что делать, когда параметр Twitch открыт/закрыт?
    /// </summary>
    public void OnTwitch()
    {
        Debug.Log("Twitch is pressed");
    }

    /// <summary>
    /// Что делать когда меню Параметров закрывается?
    /// </summary>
    public void OnMenuDeactivated()
    {
        // The settings are written to storage once on closing instead of on every step.
        if (valuesChanged)
        {
            SaveTools.Save();
        }
    }

    /// <summary>
    /// Изменить музыкальный параметр
    /// </summary>
    private void ChangeMusic(bool increment)
    {
        var value = IncrementIntPref(PrefsKey.Settings_MusicVolume, deltaValue * (increment ? 1 : -1));
        SceneSingletonBehaviour<AudioManager>.Instance.MusicVolume = value;
        UpdateValues();
    }

    /// <summary>
    /// Изменить звуковой параметр
    /// </summary>
    private void ChangeSound(bool increment)
    {
        var value = IncrementIntPref(PrefsKey.Settings_SoundsVolume, deltaValue * (increment ? 1 : -1));
        SceneSingletonBehaviour<AudioManager>.Instance.SoundsVolume = value;
        UpdateValues();
    }

    /// <summary>
    /// Изменить параметр яркости
    /// </summary>
    public void ChangeBrightness(bool increment)
    {
        var value = IncrementIntPref(PrefsKey.Settings_Brightness, deltaValue * (increment ? 1 : -1));
        SceneSingletonBehaviour<EffectsManager>.Instance.Brightness = value;
        UpdateValues();
    }

    /// <summary>
    /// Обновить параметры
    /// </summary>
    private void UpdateValues()
    {
        if (gameObject.activeInHierarchy)
        {
            // Child displays are refreshed only while active. The save on closing still happens
            // because the changed flag is always set.
            gameObject.ExecuteHierarchyAll<IValueChanged>(null, (x, y) => x.OnValueChanged());
        }
        valuesChanged = true;
    }

    /// <summary>
    /// Увеличить параметры INTEGER
    /// </summary>
    private int IncrementIntPref(PrefsKey key, int delta)
    {
        // An unset value starts at the maximum. Stepping past either end wraps around, e.g. 100 +
        // 5 gives 0 and 0 - 5 gives 100.
        var value = SaveTools.GetInt(key, maxValue) + delta;
        value = value > maxValue ? minValue : value < minValue ? maxValue : value;
        SaveTools.SetInt(key, value);
        return value;
    }
}

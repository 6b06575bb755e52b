/*
 * Counts each opening of the statistics menu in saved prefs, scrolls its list back to the top, and
 * lets axis input scroll it.
 */
using UnityEngine.UI;
using UnityEngine;

public sealed class StatisticsMenuHandler : MenuHandler
{
    private ScrollRect scrollRect;
    
    public void OnMenuActivated()
    {
        SaveTools.AddInt(PrefsKey.Stats_StatViews, 1);
        SaveTools.Save();
        
        // The ScrollRect is found on the first activation only, so OnAxis relies on the menu
        // having been activated once.
        if (scrollRect == null)
            scrollRect = GetComponentInChildren<ScrollRect>();
        
        scrollRect.verticalNormalizedPosition = 1f;
    }
    
    public void OnBack()
    {
        this.ShowMenu(MenuType.Main, CloseOptions.Close);
    }

    public void OnAxis(float value)
    {
        // Input is added directly to the normalized position, where 1 is the top.
        scrollRect.verticalNormalizedPosition += value;
    }
}

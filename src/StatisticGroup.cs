/*
 * Builds a table of saved statistics from a serialized list of localization ids and prefs keys.
 * Awake creates one row per entry under content and caches its Name and Value texts. Each time the
 * object is enabled, it reads every count, refreshes the localized label and formatted value, and
 * sorts the rows by count from highest to lowest. It then reorders the row objects to match.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CustomAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StatisticGroup : MonoBehaviour
{
    [Serializable]
    private struct StatisticInfo
    {
        [EnumAsString(typeof(LocalizationKey), "STATISTICS", "WEAPON", "GAME", "ANNOUNCER", "RESULT", "COMMAND", "PERK_NAME", "PERK_DESC", "MENU_TIPS", "CREDITS", "HUD", "MODE_NAME", "BOSS_NAME", "MENU")]
        [SerializeField]
        public string textId;

        [EnumAsString(typeof(PrefsKey), "Options", "Stats_Perks", "Stats")]
        [SerializeField]
        public string prefsKey;
    }

    private class RowForSort
    {
        public GameObject rowStatistics;
        public StatisticInfo rowStatisticsInfo;
        public int count;
        public TextMeshProUGUI textName;
        public TextMeshProUGUI textValue;
    }

    [Expand(false, false, "textId", "prefsKey")]
    [SerializeField]
    private StatisticInfo[] config;

    [SerializeField]
    private GameObject RowStatisticsPrefab;

    [SerializeField]
    private RectTransform content;

    private List<RowForSort> arrayRows = new List<RowForSort>();

    private void Awake()
    {
        foreach (StatisticInfo info in config)
        {
            // The prefab needs children named exactly Name and Value holding TextMeshProUGUI
            // components, or the lookups below throw.
            GameObject row = Instantiate(RowStatisticsPrefab, content, false);

            var newItem = new RowForSort()
            {
                rowStatistics = row,
                rowStatisticsInfo = info,
                count = 0,
                textName = row.transform.Find("Name").GetComponentInChildren<TextMeshProUGUI>(),
                textValue = row.transform.Find("Value").GetComponentInChildren<TextMeshProUGUI>()
            };
            arrayRows.Add(newItem);
        }

        // Runs a canvas update pass right after all rows exist, before the first frame draws them.
        Canvas.ForceUpdateCanvases();
    }

    private void OnEnable()
    {
        for (int i = 0; i < arrayRows.Count; i++)
        {
            // A key with no saved value counts as 0.
            arrayRows[i].count = SaveManager.Instance.Prefs.GetInt(arrayRows[i].rowStatisticsInfo.prefsKey, 0);
            arrayRows[i].textName.text = LocalizationManager.Instance.Get(arrayRows[i].rowStatisticsInfo.textId);
            // Example: 1500 becomes "1,500" whatever the current culture.
            arrayRows[i].textValue.text = arrayRows[i].count.ToString("#,0", CultureInfo.InvariantCulture.NumberFormat);
        }

        // The sort is not stable, so rows with equal counts may swap order between enables.
        arrayRows.Sort(delegate (RowForSort x, RowForSort y)
        {
            if (x.count > y.count)
            {
                return -1;
            }
            else if (x.count < y.count)
            {
                return 1;
            }
            return 0;
        });

        for (int i = 0; i < arrayRows.Count; i++)
        {
            // Moves each row to its sorted position among content's children.
            arrayRows[i].rowStatistics.transform.SetSiblingIndex(i);
        }
    }
}

/*
 * Builds a table of perk counts. Awake creates one row from the prefab under content for each
 * configured perk and caches its Name and Value texts. Each time the object is enabled, it reads
 * every count from prefs, refreshes the localized name and formatted number, and sorts rows by
 * count from highest to lowest. It then reorders the row objects to match.
 */
using TMPro;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
using UnityEngine.UI;

public class PerksStatisticGroup : MonoBehaviour
{
    [Header("Perks")]

    [SerializeField]
    private GameObject RowStatisticsPrefab;

    [SerializeField]
    private RectTransform content;

    private class PerksForSort
    {
        public GameObject perk;

        public PerkConfig perkInfo;

        public int count;

        public TextMeshProUGUI textName;

        public TextMeshProUGUI textValue;
    }

    List<PerksForSort> arrayPerks = new List<PerksForSort>();

    private void Awake()
    {
        foreach(PerkConfig perkInfo in SceneSingletonBehaviour<PerksManager>.Instance.Config.Perks)
        {
            // The prefab must have children named exactly Name and Value, each with a
            // TextMeshProUGUI on itself or below; otherwise Find returns null and the next call
            // throws.
            GameObject row = Instantiate(RowStatisticsPrefab, content, false);

            var rowForSort = new PerksForSort()
            {
                perk = row,
                perkInfo = perkInfo,
                count = 0,
                textName = row.transform.Find("Name").GetComponentInChildren<TextMeshProUGUI>(),
                textValue = row.transform.Find("Value").GetComponentInChildren<TextMeshProUGUI>(),
            };

            arrayPerks.Add(rowForSort);
        }
    }

    private void OnEnable()
    {
        for (int i = 0; i < arrayPerks.Count; i++)
        {
            // A perk with no saved value shows 0.
            arrayPerks[i].count = SaveManager.Instance.Prefs.GetInt(arrayPerks[i].perkInfo.PrefsId, 0);
            arrayPerks[i].textName.text = LocalizationManager.Instance.Get(arrayPerks[i].perkInfo.NameId);
            // Uses invariant grouping: 1234567 becomes "1,234,567" and 0 becomes "0".
            arrayPerks[i].textValue.text = arrayPerks[i].count.ToString("#,0", CultureInfo.InvariantCulture.NumberFormat);
        }

        // List.Sort is not stable, so perks with equal counts may change places between enables.
        arrayPerks.Sort(delegate (PerksForSort x, PerksForSort y)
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

        for (int i = 0; i < arrayPerks.Count; i++)
        {
            // Moving each row to its list position makes the order of content's children match the
            // sorted list.
            arrayPerks[i].perk.transform.SetSiblingIndex(i);
        }
    }
}

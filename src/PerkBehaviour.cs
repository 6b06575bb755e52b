/*
 * Shows this object only while the XP state has unspent perks (count above zero). It rechecks
 * whenever the perk count changes. The subscription is made in Start and removed in OnDestroy, and
 * it stays in place while the object is inactive, so the object can reappear when perks arrive.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class PerkBehaviour : MonoBehaviour
{
    #region Functions

    void Start ()
    {
        UpdateActiveState();

        SceneSingletonBehaviour<GameStatisticManager>.Instance.XpStateInfo.OnPerksChanged += UpdateActiveState;
    }

    void OnDestroy ()
    {
        // Unsubscribing here keeps the event from calling into a destroyed object.
        SceneSingletonBehaviour<GameStatisticManager>.Instance.XpStateInfo.OnPerksChanged -= UpdateActiveState;
    }

    private void UpdateActiveState()
    {
        gameObject.SetActive(SceneSingletonBehaviour<GameStatisticManager>.Instance.XpStateInfo.Perks > 0);
    }

    #endregion Functions
}

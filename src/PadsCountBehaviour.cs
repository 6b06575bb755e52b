/*
 * Shows or hides this object by comparing the pads service's count with a threshold, rechecking at
 * Start and on each count-change event until destroyed.
 */
using UnityEngine;

/// <summary>
/// Behaviour class to show and Hide gameObject deppends on pads count.
/// </summary>
[DisallowMultipleComponent]
public class PadsCountBehaviour : MonoBehaviour
{
    [SerializeField, Tooltip("If greater then deactivate gameObject if pads count >= padsCountToHide else deactivate if count <= padsCountToHide")]
    private bool greater;

    [SerializeField]
    private bool keyboardMouseIsPad = true;

    [SerializeField]
    private int padsCountToHide;

    private void Start() {
        UpdateActiveState();
        PadsManager.Instance.Service.OnPadsCountChanged += UpdateActiveState;
    }

    private void OnDestroy() {
        PadsManager.Instance.Service.OnPadsCountChanged -= UpdateActiveState;
    }

    private void UpdateActiveState() {
        int padsCount = PadsManager.Instance.Service.PadsCount;

        // Keyboard and mouse count as one extra pad.
        if (keyboardMouseIsPad) {
            ++padsCount;
        }

        // With greater set, one pad plus keyboard gives 2, and a threshold of 2 hides the object,
        // since 2 < 2 is false.
        bool active = greater ? padsCount < padsCountToHide : padsCount > padsCountToHide;

        gameObject.SetActive(active);
    }
}

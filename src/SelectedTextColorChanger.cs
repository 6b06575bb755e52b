/*
 * Colors all child TextMeshProUGUI texts selectedColor while the object is selected by navigation
 * or hovered by the pointer, and deselectedColor once neither holds. The two sources are tracked
 * as bit flags, so losing one while the other remains keeps the selected color.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class SelectedTextColorChanger : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    /// <summary>
    /// Bit flags: Select is 1, Pointer is 2, Both is 3.
    /// </summary>
    enum SelectionType
    {
        None = 0,
        Select = 1 << 0,
        Pointer = 1 << 1,
        Both = Select | Pointer,
    }

    private SelectionType selectionType = SelectionType.None;

    [SerializeField]
    private Color selectedColor = Color.black;

    [SerializeField]
    private Color deselectedColor = Color.white;

    [SerializeField]
    private bool changeByPointerMove = true;

    private List<TextMeshProUGUI> texts = new List<TextMeshProUGUI>();

    private void Awake()
    {
        // The text list is built once, so texts added as children later are never recolored.
        texts = new List<TextMeshProUGUI>(GetComponentsInChildren<TextMeshProUGUI>());
        texts.ForEach(x => x.color = deselectedColor);
    }

    /// <summary>
    /// Adding a second, different source sets Both. For example, Select followed by a pointer enter
    /// gives Both. The texts are recolored on every call, even when the state is unchanged.
    /// </summary>
    private void SelectByType(SelectionType type)
    {
        if (selectionType == SelectionType.None)
        {
            selectionType = type;
        }
        else if (selectionType != type)
        {
            selectionType = SelectionType.Both;
        }

        texts.ForEach(x => x.color = selectedColor);
    }

    /// <summary>
    /// Removing one source from Both leaves the other source, so the texts keep the selected color.
    /// Removing a source that is not set, such as Pointer while only Select is set, changes
    /// nothing.
    /// </summary>
    private void DeselectByType(SelectionType type)
    {
        if (selectionType == type)
        {
            selectionType = SelectionType.None;
        }
        else if (selectionType == SelectionType.Both)
        {
            // For example, Both followed by a pointer exit leaves Select, and the color stays
            // selected.
            selectionType = (type == SelectionType.Select) ? SelectionType.Pointer : SelectionType.Select;
        }

        if (selectionType == SelectionType.None)
        {
            texts.ForEach(x => x.color = deselectedColor);
        }
    }

    void ISelectHandler.OnSelect(BaseEventData eventData)
    {
        SelectByType(SelectionType.Select);
    }

    void IDeselectHandler.OnDeselect(BaseEventData eventData)
    {
        DeselectByType(SelectionType.Select);
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        if (changeByPointerMove)
        {
            SelectByType(SelectionType.Pointer);
        }
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        if (changeByPointerMove)
        {
            DeselectByType(SelectionType.Pointer);
        }
    }

    /// <summary>
    /// A click clears the pointer source even when changeByPointerMove is off, so only navigation
    /// selection keeps the text colored after a click.
    /// </summary>
    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        DeselectByType(SelectionType.Pointer);
    }
}

/*
 * Uses the attached Image's alpha as a selection highlight: hidden from Awake, fully opaque when
 * selected or clicked, and transparent again on deselect. Only alpha changes, so the RGB color set
 * in the editor is kept.
 */
#pragma warning disable 649
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class SimpleSelector : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerClickHandler
{
    private Image image;

    private void Awake()
    {
        image = GetComponent<Image>();
        Deselect();
    }

    private void Select()
    {
        var color = image.color;
        color.a = 1.0f;
        image.color = color;
    }

    private void Deselect()
    {
        var color = image.color;
        color.a = 0.0f;
        image.color = color;
    }

    public void OnSelect(BaseEventData eventData)
    {
        Select();
    }

    public void OnDeselect(BaseEventData eventData)
    {
        Deselect();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click shows the highlight, but only OnDeselect hides it again.
        Select();
    }
}

/*
 * Base for components that keep a typed value and write it into the sibling TextMeshProUGUI.
 * Setting Value always calls the subclass's OnValueChanged, even when the new value equals the old
 * one.
 */
using TMPro;
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(TextMeshProUGUI))]
public abstract class TextWrapperComponent<T> : MonoBehaviour
{
    protected TextMeshProUGUI text;
    protected T value;

    protected abstract void OnValueChanged();

    private void Awake()
    {
        // Subclasses write to text, so Value must be set only after Awake has cached it.
        text = GetComponent<TextMeshProUGUI>();
    }

    public T Value
    {
        get
        {
            return value;
        }

        set
        {
            this.value = value;
            OnValueChanged();
        }
    }

    public TextMeshProUGUI Text
    {
        get
        {
            return text;
        }
    }
}

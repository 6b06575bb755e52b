using CustomAttributes;
using UnityEngine;

/// <summary>
/// Link an <see cref="SpriteRenderer"/> to an input.
/// 
/// To use, attach this script to any <see cref="SpriteRenderer"/>.
/// These will give us the ability to set the image to the configured input
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(SpriteRenderer))]
public sealed class HotkeySpriteRendererComponent : MonoBehaviour, IButtonBindingsChanged
{
    [SerializeField]
    [EnumAsString(typeof(ButtonBindingsType))]
    string bindingType = "";

    [SerializeField]
    [Range(0, 3)]
    int playerIndex = 0;

    void Start()
    {
        UpdateBindings();
    }

    private void UpdateBindings()
    {
        var image = GetComponent<SpriteRenderer>();
        // When no sprite exists for this binding the whole GameObject is hidden rather than
        // showing a stale icon.
        var buttonSprite = AutoSingletonBehaviour<ButtonBindingsManager>.Instance.GetButtonSprite(bindingType, playerIndex);
        if (buttonSprite)
        {
            image.sprite = buttonSprite;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Re-resolving may hide the object, but a later change with a valid sprite does not reactivate
    /// it here.
    /// </summary>
    void IButtonBindingsChanged.OnChanged(int playerIndex)
    {
        this.playerIndex = playerIndex;
        UpdateBindings();
    }
}

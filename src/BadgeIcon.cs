/*
 * Shows one sprite from a BadgeIconSettings list on the attached Image and moves the RectTransform
 * pivot to that sprite's own pivot. Setting BadgeIndex clamps the index and refreshes, and
 * enabling also refreshes, so settings must be assigned first.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class BadgeIcon : MonoBehaviour
{
    [SerializeField]
    private BadgeIconSettings settings = null;
    
    private Image image = null;
    private int badgeIndex = 0;

    private void Awake()
    {
        image = GetComponent<Image>();
    }
    
    private void OnEnable()
    {
        OnValueChanged();
    }

    public int BadgeIndex
    {
        get
        {
            return badgeIndex;
        }
        set
        {
            SetBadgeIndex(value);
            OnValueChanged();
        }
    }

    protected void SetBadgeIndex(int value)
    {
        // E.g. 7 with three sprites becomes 2, and -1 becomes 0.
        badgeIndex = Mathf.Clamp(value, 0, settings.sprites.Count - 1);
    }

    public virtual void OnValueChanged()
    {
        if (settings.sprites.Count > 0)
        {
            image.sprite = settings.sprites[badgeIndex];
            // Turns the sprite's pixel pivot into the 0..1 pivot RectTransform uses: pivot (16, 8)
            // in a 32x16 rect gives (0.5, 0.5).
            var pivot = settings.sprites[badgeIndex].pivot;
            var size = settings.sprites[badgeIndex].rect.size;
            (image.gameObject.transform as RectTransform).pivot = new Vector2(pivot.x / size.x, pivot.y / size.y);
        }
    }
}

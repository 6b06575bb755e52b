// Stand-in for UnityEngine.UI (Unity UI): graphics that keep colour, sprite and fill, and ScrollRect.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        public virtual Material material { get; set; }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float fill = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        Vector2 position = new Vector2(0f, 1f);

        public RectTransform content;
        public RectTransform viewport;

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        /// <summary>
        /// Unlike Unity, the value is stored and clamped without looking at content or viewport,
        /// and the event fires inside the setter.
        /// </summary>
        public Vector2 normalizedPosition
        {
            get => position;
            set
            {
                var clamped = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (clamped != position)
                {
                    position = clamped;
                    onValueChanged.Invoke(position);
                }
            }
        }

        public float verticalNormalizedPosition
        {
            get => position.y;
            set => normalizedPosition = new Vector2(position.x, value);
        }
    }
}

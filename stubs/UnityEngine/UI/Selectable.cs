// Stand-in for UnityEngine.UI (Unity UI): Selectable with navigation, and Button.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct Navigation
    {
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        public Mode mode;
        public Selectable selectOnUp;
        public Selectable selectOnDown;
        public Selectable selectOnLeft;
        public Selectable selectOnRight;

        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite;
    }

    public class Selectable : UIBehaviour, IMoveHandler
    {
        static readonly List<Selectable> active = new List<Selectable>();
        bool isInteractable = true;

        static Selectable()
        {
            EngineLoop.Resetting += active.Clear;
        }

        public Navigation navigation = Navigation.defaultNavigation;
        public SpriteState spriteState;

        public bool interactable
        {
            get => isInteractable;
            set
            {
                isInteractable = value;
                var system = EventSystem.current;
                if (!value && system != null && system.currentSelectedGameObject == gameObject)
                {
                    system.SetSelectedGameObject(null);
                }
            }
        }

        protected override void OnEnable() => active.Add(this);

        protected override void OnDisable() => active.Remove(this);

        public virtual bool IsInteractable()
        {
            if (!isInteractable)
            {
                return false;
            }
            for (var t = transform; t != null; t = t.parent)
            {
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                    if (group.enabled && group.ignoreParentGroups)
                    {
                        return true;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Distances here run between transform positions, whereas Unity UI measures from this
        /// rect's edge toward the direction to each other rect's centre.
        /// </summary>
        public Selectable FindSelectable(Vector3 dir)
        {
            Selectable best = null;
            float bestScore = 0f;
            Vector3 from = transform.position;
            foreach (var other in active)
            {
                if (other == this || !other.IsInteractable() || other.navigation.mode == Navigation.Mode.None)
                {
                    continue;
                }
                Vector3 offset = other.transform.position - from;
                float dot = Vector3.Dot(dir.normalized, offset);
                if (dot <= 0f)
                {
                    continue;
                }
                float score = dot / offset.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = other;
                }
            }
            return best;
        }

        Selectable Find(Selectable explicitTarget, Vector3 dir, Navigation.Mode axis)
        {
            if (navigation.mode == Navigation.Mode.Explicit)
            {
                return explicitTarget;
            }
            return (navigation.mode & axis) != 0 ? FindSelectable(transform.rotation * dir) : null;
        }

        public virtual Selectable FindSelectableOnLeft() => Find(navigation.selectOnLeft, Vector3.left, Navigation.Mode.Horizontal);

        public virtual Selectable FindSelectableOnRight() => Find(navigation.selectOnRight, Vector3.right, Navigation.Mode.Horizontal);

        public virtual Selectable FindSelectableOnUp() => Find(navigation.selectOnUp, Vector3.up, Navigation.Mode.Vertical);

        public virtual Selectable FindSelectableOnDown() => Find(navigation.selectOnDown, Vector3.down, Navigation.Mode.Vertical);

        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable target = null;
            switch (eventData.moveDir)
            {
                case MoveDirection.Left: target = FindSelectableOnLeft(); break;
                case MoveDirection.Right: target = FindSelectableOnRight(); break;
                case MoveDirection.Up: target = FindSelectableOnUp(); break;
                case MoveDirection.Down: target = FindSelectableOnDown(); break;
            }
            if (target != null && target.IsActive())
            {
                eventData.selectedObject = target.gameObject;
            }
        }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        void Press()
        {
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }

        /// <summary>
        /// The pointer button is ignored here, unlike Unity UI, whose Button reacts only to the
        /// left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => Press();

        /// <summary>
        /// Submit only invokes onClick here, unlike Unity UI, which also plays the pressed
        /// transition before returning to normal.
        /// </summary>
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }
}

// What 'show' adds for the menus' drawn parts: the highlighted selection, the badges and the input hints.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// Lists the drawn menu parts that are actually on screen: each loop checks one component kind,
    /// and Shown filters out the hidden ones.
    /// </summary>
    internal static class MenusView
    {
        public static IEnumerable<string> Lines()
        {
            foreach (SimpleSelector selector in Object.FindObjectsOfType<SimpleSelector>())
            {
                // A selector's highlight counts only while its Image is not fully transparent; the
                // line adds the color of its first child TextMeshPro text, or nothing if it has
                // none.
                if (Shown(selector) && selector.GetComponent<Image>().color.a > 0f)
                {
                    yield return "selected " + selector.name + ", text " + selector.GetComponentInChildren<TextMeshProUGUI>()?.color;
                }
            }
            foreach (MovableSelector selector in Object.FindObjectsOfType<MovableSelector>())
            {
                GameObject target = UnityEngine.EventSystems.EventSystem.current?.currentSelectedGameObject;
                // A movable selector is reported only when the currently selected object sits
                // under the selector's parent.
                if (Shown(selector) && target != null && target.transform.IsChildOf(selector.transform.parent))
                {
                    float away = Vector3.Distance(selector.transform.position, target.transform.position);
                    // Within 0.1 the selector counts as on its target; otherwise the distance is
                    // rounded, so 12.6 gives "13 px away".
                    yield return "selector " + (away < 0.1f ? "on " + target.name : "moving to " + target.name + ", " + Mathf.RoundToInt(away) + " px away");
                }
            }
            foreach (BadgeIcon badge in Object.FindObjectsOfType<BadgeIcon>())
            {
                if (Shown(badge) && badge.GetComponent<Image>().sprite != null)
                {
                    yield return "badge " + badge.GetComponent<Image>().sprite.name + " (" + badge.name + ")";
                }
            }
            foreach (HotkeyImageComponent hint in Object.FindObjectsOfType<HotkeyImageComponent>())
            {
                if (Shown(hint))
                {
                    // A hint without a sprite still prints, with an empty sprite name.
                    yield return "hint " + hint.GetComponent<Image>().sprite?.name + " (" + hint.transform.parent.name + ")";
                }
            }
            foreach (HotkeySpriteRendererComponent hint in Object.FindObjectsOfType<HotkeySpriteRendererComponent>())
            {
                if (Shown(hint))
                {
                    yield return "hint " + hint.GetComponent<SpriteRenderer>().sprite?.name + " (" + hint.name + ")";
                }
            }
        }

        /// <summary>
        /// Walks from the component up to the root: an inactive object, or an enabled CanvasGroup
        /// at alpha 0 or below, anywhere on that path hides it.
        /// </summary>
        private static bool Shown(Component c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (!t.gameObject.activeInHierarchy || (group != null && group.enabled && group.alpha <= 0f))
                {
                    return false;
                }
            }
            return true;
        }
    }
}

/*
 * HUD panel made of slots for active perks, each slot holding a root object, an icon image and a
 * fade image. Every slot starts hidden on Awake.
 */
using CustomAttributes;
using UnityEngine;
using UnityEngine.UI;

public class PerksHud : MonoBehaviour
{
    #region Sub classes

    /// <summary>
    /// These are inspector-wired references for one slot. The class only exposes them.
    /// </summary>
    [System.Serializable]
    public class ActivePerkInfo
    {
        #region Variables

        [SerializeField]
        private GameObject gameObject;

        [SerializeField]
        private Image icon;

        [SerializeField]
        private Image iconFade;

        #endregion Variables



        #region Properties

        public GameObject GameObject { get { return gameObject; } }
        public Image Icon { get { return icon; } }
        public Image IconFade { get { return iconFade; } }

        #endregion Properties
    }

    #endregion Sub classes



    #region Variables

    [SerializeField, Expand(true, false, "gameObject", "icon", "iconFade")]
    private ActivePerkInfo[] panel;

    #endregion Variables



    #region Properties

    public ActivePerkInfo[] Panel { get { return panel; } }

    #endregion Properties



    #region Functions

    void Awake ()
	{
        Reset();
    }

    /// <summary>
    /// Reset deactivates each slot's root object and does nothing for an empty panel. It is public
    /// so the HUD can be cleared again after Awake.
    /// </summary>
    public void Reset ()
    {
        for (int i = 0; i < panel.Length; i++)
        {
            panel[i].GameObject.SetActive(false);
        }
    }

    #endregion Functions
}

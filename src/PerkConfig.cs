/*
 * Base perk asset holding the inspector data shared by all perks. That data covers the type and
 * class (stored as strings and parsed into enums), mode flags, localization and prefs keys, icons,
 * duration, and the random and restorable flags. Subclasses add perk-specific settings.
 */
using CustomAttributes;
using UnityEngine;

public class PerkConfig : ScriptableObject
{
    #region Variables

    /// <summary>
    /// The type and class fields are wrappers whose Type is parsed after load. TypeName and
    /// ClassType read from them.
    /// </summary>
    [SerializeField, Expand("type")] 
    private PerkTypeInfo type;

    [SerializeField, Expand("type")] 
    private PerkClassTypeInfo classType;

    /// <summary>
    /// These are flags, so one perk can carry several modes at once.
    /// </summary>
    [SerializeField, EnumFlag]
    private PerkModeType modeType;
    
    /// <summary>
    /// These ids are stored as strings chosen from the key enums in the inspector, and are returned
    /// unchanged.
    /// </summary>
    [SerializeField, EnumAsString(typeof(LocalizationKey), "PERK_NAME")]
    string nameId = "";

    [SerializeField, EnumAsString(typeof(LocalizationKey), "PERK_DESC")]
    string descriptionId = "";

    [SerializeField, EnumAsString(typeof(PrefsKey), "Stats_Perks")]
    string prefsId = "";

    [SerializeField]
    private Sprite icon;

    [SerializeField]
    private Sprite iconFade;

    [SerializeField]
    private float duration;

    [SerializeField]
    private bool random;

    [SerializeField]
    private bool restorable;

    #endregion Variables



    #region Properties

    /// <summary>
    /// This is the raw stored string, which is kept even when parsing fell back to a default type.
    /// </summary>
    public string TypeName
    {
        get { return type.Name; }
    }

    public PerkType Type
    {
        get { return type.Type; }
    }

    public PerkClassType ClassType
    {
        get { return classType.Type; }
    }

    public PerkModeType ModeType
    {
        get { return modeType; }
    }

    public string NameId
    {
        get { return nameId; }
    }

    public string DescriptionId
    {
        get { return descriptionId; }
    }

    public string PrefsId
    {
        get { return prefsId; }
    }

    public Sprite Icon { get { return icon; } }
    public Sprite IconFade { get { return iconFade; } }
    public float Duration { get { return duration; } }
    public bool Random { get { return random; } }
    public bool Restorable { get { return restorable; } }

    #endregion Properties
}

/*
 * Asset, created from the ScriptableObjects menu, that holds the perk config list. Perks returns
 * the serialized array itself, not a copy.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PerksConfig", menuName = "ScriptableObjects/PerksConfig")]
public class PerksConfig : ScriptableObject
{
    #region Variables

    [SerializeField]
    PerkConfig[] perks;

    #endregion Variables



    #region Properties

    public PerkConfig[] Perks
    {
        get { return perks; }
    }

    #endregion Properties
}

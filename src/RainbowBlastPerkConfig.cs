/*
 * Perk config for the rainbow blast that adds its audio clip and a hex drawing type. The drawing
 * type is stored as a wrapper whose parsed Type is returned.
 */
using CustomAttributes;
using UnityEngine;

public class RainbowBlastPerkConfig : PerkConfig
{
    #region Variables

    [Header("RainbowBlast settings")]

    [SerializeField]
    AudioClip rainbowBlastAudioClip;

    [SerializeField, Expand("type")]
    private HexDrawingTypeInfo rainbowBlastDrawing;

    #endregion Variables



    #region Properties

    public AudioClip RainbowBlastAudioClip
    {
        get { return rainbowBlastAudioClip; }
    }

    public HexDrawingType RainbowBlastDrawing
    {
        get { return rainbowBlastDrawing.Type; }
    }

    #endregion Properties
}

/*
 * When applied, switches the arena units manager to the configured wave name, but only if the
 * player has access to the configured additional content type; the value itself is ignored.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AdditionalContentWaveArenaUnitsAction", menuName = "ScriptableObjects/GameActions/ArenaUnits/AdditionalContentWaveArenaUnitsAction")]
public class AdditionalContentWaveArenaUnitsAction : BaseGameAction
{
    [SerializeField]
    private AdditionalContentType contentType = default;
    [SerializeField]
    private string waveName = "";

    public override void Apply(float value)
    {
        if (AutoSingletonBehaviour<AdditionalContentManager>.Instance.HasAccess(contentType))
        {
            SceneSingletonBehaviour<ArenaUnitsManager>.Instance.SetWaveName(waveName);
        }
    }
}

/*
 * Game action run at every wave that starts a hex drawing wave with a randomly picked drawing,
 * once enough waves have passed; its value is ignored.
 */
using UnityEngine;
using CustomAttributes;

[CreateAssetMenu(fileName = "StartEveryWaveAction", menuName = "ScriptableObjects/GameActions/EveryWave/StartEveryWaveAction")]
public class StartEveryWaveAction : BaseGameAction
{
    [Header("Start wave drawing config")]
    [SerializeField] private Vector2 position;
    [SerializeField] private HexDrawingWaveConfig config;
    [SerializeField, Expand(true, false, "type")] HexDrawingTypeInfo[] drawings;
    [SerializeField] private int firstWaveToCreateDrawingWave;

    public override void Apply(float value)
    {
        // Needs both the wave threshold, for example 2 when at least 2 waves have passed, and at
        // least one configured drawing.
        if(ZombiesWavesManager.Instance.PassedWavesCount >= firstWaveToCreateDrawingWave && drawings.Length > 0)
        {
            HexManager.Instance.CreateDrawingWave(position, ref config, Drawing);
        }
    }

    /// <summary>
    /// A new random pick on every read.
    /// </summary>
    protected HexDrawingType Drawing
    {
        get
        {
            return drawings.Length > 0 ? drawings[Random.Range(0, drawings.Length)].Type : HexDrawingType.Background1;
        }
    }
}

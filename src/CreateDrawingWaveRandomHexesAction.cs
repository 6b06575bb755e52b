/*
 * Game action that starts a hex drawing wave at a fixed position with a drawing type picked at
 * random from the configured list on each call; its value is ignored.
 */
using CustomAttributes;
using UnityEngine;

[CreateAssetMenu(fileName = "CreateDrawingWaveRandomHexesAction", menuName = "ScriptableObjects/GameActions/Hexes/CreateDrawingWaveRandomHexesAction")]
public class CreateDrawingWaveRandomHexesAction : BaseGameAction
{
    [SerializeField] private Vector2 position;
    [SerializeField] private HexDrawingWaveConfig config;
    [SerializeField, Expand(true, false, "type")] private HexDrawingTypeInfo[] drawings;

    public override void Apply(float value)
    {
        // With an empty drawings array, nothing happens.
        if (drawings.Length > 0)
        {
            HexManager.Instance.CreateDrawingWave(position, ref config, Drawing);
        }
    }

    protected HexDrawingType Drawing
    {
        get
        {
            return drawings.Length > 0 ? drawings[Random.Range(0, drawings.Length)].Type : HexDrawingType.Background1;
        }
    }
}

/*
 * Game action that starts a hex drawing wave at a configured position with one Inspector-chosen
 * drawing type; its value is ignored.
 */
using CustomAttributes;
using UnityEngine;

[CreateAssetMenu(fileName = "CreateDrawingWaveHexesAction", menuName = "ScriptableObjects/GameActions/Hexes/CreateDrawingWaveHexesAction")]
public class CreateDrawingWaveHexesAction : BaseGameAction
{
    [SerializeField] private Vector2 position;
    [SerializeField] private HexDrawingWaveConfig config;
    [SerializeField, Expand("type")] private HexDrawingTypeInfo drawing;

    public override void Apply(float value)
    {
        HexManager.Instance.CreateDrawingWave(position, ref config, drawing.Type);
    }
}

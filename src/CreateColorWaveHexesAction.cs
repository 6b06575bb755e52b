/*
 * Game action that starts a hex color wave from a fixed position using the configured color,
 * random flag and wave config; its value is ignored.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CreateColorWaveHexesAction", menuName = "ScriptableObjects/GameActions/Hexes/CreateColorWaveHexesAction")]
public class CreateColorWaveHexesAction : BaseGameAction
{
    [SerializeField] private Vector2 position;
    [SerializeField] private Color color;
    [SerializeField] private bool random;
    [SerializeField] private HexColorWaveConfig config;

    public override void Apply(float value)
    {
        HexManager.Instance.CreateColorWave(position, color, random, ref config);
    }
}

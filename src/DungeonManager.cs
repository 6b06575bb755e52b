/// <summary>
/// Arena dimensions shared by the hex systems.
/// </summary>
public static class DungeonManager
{
    /// <summary>
    /// Full height a tile rises or sinks by: hexes move between HexTools.bottom and HexTools.top.
    /// </summary>
    public const float height = HexTools.top;
}

/// <summary>
/// Plain holder for three unsigned values, q, r and radius, with no behaviour.
/// </summary>
public class HexUsedArea
{
    public uint q, r, radius;
}

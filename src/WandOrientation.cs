/// <summary>
/// Wand orientations; Default is 0, so an unset value reads as Default.
/// </summary>
public enum WandOrientation
{
    Default,
    Clockwise90,
    Counterclockwise90,
    UpsideDown,
}

/// <summary>
/// Implementation of empty IPad.
/// </summary>
public sealed class EmptyPad : IPad
{
    /// <summary>
    /// Empty pads work with actual indeces, not with indeces - 1.
    /// </summary>
    /// <param name="index">Controller's id - dose not support IO system's enumeration - 0based, so index + 1 is controller id</param>
    public EmptyPad(int index) {
        // Zero-based; the controller id is Index + 1.
        Index = index;
    }
    /// <summary>
    /// Controller's id - dose not support IO system's enumeration - 0based, so index + 1 is controller id
    /// </summary>
    public int Index { get; private set; }

    /// <summary>
    /// Does nothing.
    /// </summary>
    public void Update(float deltaTime) {
    }

    /// <summary>
    /// Does nothing.
    /// </summary>
    public void Vibrate(float duration, float intensity) {
    }
}

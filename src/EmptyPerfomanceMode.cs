/// <summary>
/// Empty performance mode class. Stores only own flag and does nothing elsewhere.
/// </summary>
public sealed class EmptyPerfomanceMode : IPerfomanceMode
{
    /// <summary>
    /// Current battery saving mode.
    /// </summary>
    public bool IsActive { get; private set; }

    /// <summary>
    /// Sets the current battery saving state.
    /// </summary>
    /// <param name="active">Battery saving state.</param>
    public void SetActive(bool active) {
        // Only stores the flag and has no side effects.
        IsActive = active;
    }
}

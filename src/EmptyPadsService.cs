using System;

/// <summary>
/// Empty implementation of IPadsService. 
/// </summary>
public sealed class EmptyPadsService : IPadsService
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="count">Amount of pads to create.</param>
    public EmptyPadsService(int count) {
        // A negative count throws here; zero gives a service with no pads.
        pads = new IPad[count];
        for (int index = 0; index < count; ++index) {
            pads[index] = new EmptyPad(index);
        }
    }

    /// <summary>
    /// Numbers of connected pads.
    /// </summary>
    public int PadsCount {
        get {
            return pads.Length;
        }
    }

    /// <summary>
    /// Take a pad by a index. Returns null if pad is not exist.
    /// </summary>
    /// <param name="index">Target pad's index.</param>
    /// <returns>An instance of a pad or null.</returns>
    public IPad Pad(int index) {
        // Bounded by the fixed array, which never changes after construction.
        if (index >= 0 && index < pads.Length) {
            return pads[index];
        }

        return null;
    }

    /// <summary>
    /// Does nothing.
    /// </summary>
    public void DisconnectPad(int index) { }

    /// <summary>
    /// Does nothing.
    /// </summary>
    public void RequestPads(int count, Action requestFinishHandler) {
        requestFinishHandler.Invoke();
    }

    /// <summary>
    /// Does nothing.
    /// </summary>
    /// <param name="deltaTime">Delta time.</param>
    public void Update(float deltaTime) {
    }

    /// <summary>
    /// Never fires.
    /// </summary>
    public event Action OnPadsCountChanged;

    private IPad[] pads;
}

using System;

/// <summary>
/// Empty network service class realization. Returns the network state given on construction.
/// </summary>
public class EmptyNetworkService : INetworkService
{
    /// <summary>
    /// Empty network service constructor.
    /// </summary>
    /// <param name="isNetworkAvailable">Does network service available?</param>
    /// <param name="isNetworkWifi">Does network type is Wi-Fi?</param>
    public EmptyNetworkService(bool isNetworkAvailable, bool isNetworkWifi) {
        // The values stay fixed; OnNetworkStateChanged is never raised, so listeners never hear of
        // a change.
        IsNetworkAvailable = isNetworkAvailable;
        IsNetworkWifi = isNetworkWifi;
    }

    /// <summary>
    /// Network connection state.
    /// </summary>
    public bool IsNetworkAvailable { get; private set; }

    /// <summary>
    /// Network connection type.
    /// </summary>
    public bool IsNetworkWifi { get; private set; }

    /// <summary>
    /// Called to update the network service with delta time.
    /// </summary>
    /// <param name="deltaTime">Delta time.</param>
    public void Update(float deltaTime) {
    }

    /// <summary>
    /// Aciton is calling once the network state or type was changed.
    /// </summary>
    public event Action<bool> OnNetworkStateChanged;
}

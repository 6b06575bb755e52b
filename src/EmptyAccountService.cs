using System;
using System.Collections.Generic;

/// <summary>
/// Empty account service. Just returns input actions.
/// </summary>
public sealed class EmptyAccountService : IAccountService
{
    /// <summary>
    /// Empty account service constructor.
    /// </summary>
    /// <param name="isSignedIn">Signed in state to report.</param>
    /// <param name="hasNetworkServices">Network services state to report.</param>
    public EmptyAccountService(bool isSignedIn, bool hasNetworkServices) {
        // Both flags are fixed at construction, and this service never raises either event.
        IsSignedIn = isSignedIn;
        HasNetworkServices = hasNetworkServices;
    }

    /// <summary>
    /// Whether or not the user is signed into the network.
    /// </summary>
    public bool IsSignedIn { get; private set; }

    /// <summary>
    /// Whether or not online network services are available.
    /// </summary>
    public bool HasNetworkServices { get; private set; }

    /// <summary>
    /// The account of the player.
    /// </summary>
    public IAccount Account { get; private set; } = new DefaultAccount("Empty");

    /// <summary>
    /// Requests preparation of account if did not.
    /// </summary>
    /// <param name="networkServicesRequired">Whether or not the network is required to prepare.</param>
    /// <param name="requestFinishHandler">Called once the request process is done.</param>
    public void RequestAccount(bool networkServicesRequired, Action requestFinishHandler) {
        // Calls back right away on the same call, whatever networkServicesRequired says.
        requestFinishHandler.Invoke();
    }

    /// <summary>
    /// Requests friend list of account.
    /// </summary>
    /// <param name="requestFinishHandler">Called once the request process is done.</param>
    public void RequestFriends(Action<IEnumerable<IAccount>> requestFinishHandler) {
        // The list handed back is null, not empty, so handlers must check for null.
        requestFinishHandler.Invoke(null);
    }

    /// <summary>
    /// Does nothing.
    /// </summary>
    /// <param name="deltaTime">Delta time.</param>
    public void Update(float deltaTime) {
    }

    /// <summary>
    /// Called once the user's signed in state changes.
    /// </summary>
    public event Action<bool, bool> OnSignedInStateChanged;

    /// <summary>
    /// Called once current account has changed.
    /// </summary>
    public event Action OnAccountChanged;
}

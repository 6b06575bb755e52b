using System;
using System.Collections.Generic;

/// <summary>
/// Empty ranking system. Just returns call backs.
/// </summary>
public class EmptyRankingService : IRankingService
{
    /// <summary>
    /// Sends the player's rank to the current network.
    /// Does not send to the network when there is no network or account.
    /// </summary>
    /// <param name="category">	The category of the rank whether it daily rank or lifetime rank ..ect.</param>
    /// <param name="rank">	The rank of the player.</param>
    /// <param name="requestFinishHandler">Called once the request process is done.</param>
    public void SendRank(int category, IRank rank, Action<bool> requestFinishHandler) {
        // Always reports failure at once, so a caller can treat this as a failed send.
        requestFinishHandler.Invoke(false);
    }

    /// <summary>
    /// Requests the friend's ranks of a specific category from the current network service.
    /// Returns with null rank list when there is no network or account.
    /// </summary>
    /// <param name="category">The category of the rank whether it daily rank or lifetime rank ..ect.</param>
    /// <param name="offset">Rank start.</param>
    /// <param name="count">Ranks amount.</param>
    /// <param name="requestFinishHandler">Called once the request process is done.</param>
    public void RequestFriendRanks(int category, uint offset, uint count, Action<IEnumerable<IRank>, uint> requestFinishHandler) {
        // A null list and a total of zero mean there are no ranks.
        requestFinishHandler.Invoke(null, 0);
    }

    /// <summary>
    /// Requests the the global's ranks rank of a specific category from the current network service.
    /// Returns with null rank list when there is no network or account.
    /// </summary>
    /// <param name="category">The category of the rank whether it daily rank or lifetime rank ..ect.</param>
    /// <param name="offset">Rank start.</param>
    /// <param name="count">Ranks amount.</param>
    /// <param name="requestFinishHandler">Called once the request process is done.</param>
    public void RequestGlobalRanks(int category, uint offset, uint count, Action<IEnumerable<IRank>, uint> requestFinishHandler) {
        // Same result as friend ranks: a null list and a total of zero.
        requestFinishHandler.Invoke(null, 0);
    }

    /// <summary>
    /// Requests the the own player's rank of a specific category from the current network service.
    /// Returns with null rank when there is no network or account.
    /// </summary>
    /// <param name="category">The category of the rank whether it daily rank or lifetime rank ..ect.</param>
    /// <param name="requestFinishHandler">Called once the request process is done.</param>
    public void RequestOwnRank(int category, Action<IRank> requestFinishHandler) {
        // The rank is null, so handlers must not dereference it.
        requestFinishHandler.Invoke(null);
    }

    /// <summary>
    /// Called to update the ranking service with delta time.
    /// </summary>
    /// <param name="deltaTime">Delta time.</param>
    public void Update(float deltaTime) {
    }
}

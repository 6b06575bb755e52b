using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Test ranking system for network emulation.
/// </summary>
public class TestOfflineRankingService : IRankingService
{
    private DefaultRank ownRank;
    private DefaultRank[] friendRanks;
    private DefaultRank[] globalRanks;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="ownAccount">Own player account.</param>
    /// <param name="ranksCount">Amount of test ranks to generate.</param>
    /// <param name="scoreDiff">Score difference between neighbors.</param>
    public TestOfflineRankingService(IAccount ownAccount, uint ranksCount, uint scoreDiff) {
        // The float Range is cast down, giving 0 to ranksCount - 1 almost always; in the rare case
        // it returns ranksCount exactly, no slot equals it and the player is left out of both
        // tables.
        uint rank = (uint)UnityEngine.Random.Range(0f, ranksCount);
        // Score falls by scoreDiff per place. With ranksCount 10, scoreDiff 5 and rank 3, the
        // player is at position 4 with (10 - 3) * 5 = 35.
        ownRank = new DefaultRank(ownAccount, rank + 1, (ranksCount - rank) * scoreDiff);
        // With ranksCount of zero the tables are empty, and the float Range call returns 0.
        friendRanks = new DefaultRank[ranksCount];
        globalRanks = new DefaultRank[ranksCount];
        for (uint i = 0; i < ranksCount; i++) {
            if (i != rank) {
                DefaultAccount account = new DefaultAccount("Player " + (i + 1));
                // Both tables share each account and use the same scores, so friend and global
                // lists are identical.
                friendRanks[i] = new DefaultRank(account, i + 1, (ranksCount - i) * scoreDiff);
                globalRanks[i] = new DefaultRank(account, i + 1, (ranksCount - i) * scoreDiff);
            } else {
                // The player's own slot holds the ownRank instance itself, not a copy.
                friendRanks[i] = ownRank;
                globalRanks[i] = ownRank;
            }
        }
    }

    /// <summary>
    /// Sends the player's rank to the current network.
    /// Does not send to the network when there is no network or account.
    /// </summary>
    /// <param name="category">	The category of the rank whether it daily rank or lifetime rank ..ect.</param>
    /// <param name="rank">	The rank of the player.</param>
    /// <param name="requestFinishHandler">Called once the request process is done.</param>
    public void SendRank(int category, IRank rank, Action<bool> requestFinishHandler) {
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
        if (offset < friendRanks.Length) {
            // Skip and Take clamp to the end, so asking past the last rank returns fewer items;
            // the total is the whole table length.
            requestFinishHandler.Invoke(friendRanks.Skip((int)offset).Take((int)count), (uint)friendRanks.Length);
        } else {
            // An offset at or past the end gives a null list but still reports the real total.
            requestFinishHandler.Invoke(null, (uint)friendRanks.Length);
        }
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
        if (offset < globalRanks.Length) {
            requestFinishHandler.Invoke(globalRanks.Skip((int)offset).Take((int)count), (uint)globalRanks.Length);
        } else {
            requestFinishHandler.Invoke(null, (uint)globalRanks.Length);
        }
    }

    /// <summary>
    /// Requests the the own player's rank of a specific category from the current network service.
    /// Returns with null rank when there is no network or account.
    /// </summary>
    /// <param name="category">The category of the rank whether it daily rank or lifetime rank ..ect.</param>
    /// <param name="requestFinishHandler">Called once the request process is done.</param>
    public void RequestOwnRank(int category, Action<IRank> requestFinishHandler) {
        // Always the same rank object, whatever the category.
        requestFinishHandler.Invoke(ownRank);
    }

    /// <summary>
    /// Called to update the ranking service with delta time.
    /// </summary>
    /// <param name="deltaTime">Delta time.</param>
    public void Update(float deltaTime) {
    }
}

/*
 * Leaderboard requests by integer category: SendRank reports success as a bool, while global and
 * friend queries page by offset and count and return ranks with a uint.
 */
using System;
using System.Collections.Generic;

namespace VELTENOR.Tiltfive {
  public interface IRankingService {
    void SendRank(int category, IRank rank, Action<bool> requestFinishHandler);
    void RequestOwnRank(int category, Action<IRank> requestFinishHandler);
    void RequestGlobalRanks(int category, uint offset, uint count, Action<IEnumerable<IRank>, uint> requestFinishHandler);
    void RequestFriendRanks(int category, uint offset, uint count, Action<IEnumerable<IRank>, uint> requestFinishHandler);
    void Update(float deltaTime);
  }
}

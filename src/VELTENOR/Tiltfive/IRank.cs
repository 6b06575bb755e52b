/*
 * A leaderboard entry pairing an account with rank, scores and extra data.
 */
using System;

namespace VELTENOR.Tiltfive {
  public interface IRank : IEquatable<IRank> {
    IAccount Account { get; }
    uint Rank { get; }
    uint Scores { get; }
    object Data { get; }
  }
}

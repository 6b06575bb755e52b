using System;

/// <summary>
/// Implementation of one a rank.
/// </summary>
public class DefaultRank : IRank, IEquatable<IRank>
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="account">Owner of this rank.</param>
    /// <param name="rank">Position in the table.</param>
    /// <param name="scores">Rank's score value.</param>
    /// <param name="data">Optional data.</param>
    public DefaultRank(IAccount account, uint rank, uint scores, object data = null) {
        Account = account;
        Rank = rank;
        Scores = scores;
        Data = data;
    }

    /// <summary>
    /// Account of this rank's owner.
    /// </summary>
    public IAccount Account { get; private set; }

    /// <summary>
    /// The rank's position in the table.
    /// </summary>
    public uint Rank { get; private set; }

    /// <summary>
    /// The rank's value.
    /// </summary>
    public uint Scores { get; private set; }

    /// <summary>
    /// Optional field for some data.
    /// </summary>
    public object Data { get; private set; }

    /// <summary>
    /// Comare this rank with another.
    /// </summary>
    /// <param name="other">Other IRank.</param>
    /// <returns>True if two ranks have the same: reference, or account, rank and score values.</returns>
    public bool Equals(IRank other) {
        // Data is not compared; two ranks differ only by account, position or score.
        if (ReferenceEquals(this, other)) {
            return true;
        }

        // Throws if Account or other is null, and account equality follows the account's own
        // Equals.
        if (Account.Equals(other.Account) && Rank == other.Rank && Scores == other.Scores) {
            return true;
        }

        return false;
    }
}

using System;

/// <summary>
/// Default implementation of IAccount.
/// </summary>
public sealed class DefaultAccount : IAccount, IEquatable<IAccount>
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="name">Name of this IAccount.</param>
    public DefaultAccount(string name) {
        Name = name;
    }

    /// <summary>
    /// Name of this account.
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// Comapre two accounts. True if they are the same by reference or names are the same.
    /// </summary>
    /// <param name="other">another IAccount for comparison to this one.</param>
    /// <returns>True if two accounts are the same one.</returns>
    public bool Equals(IAccount other) {
        if (ReferenceEquals(this, other)) {
            return true;
        }

        // Names are compared with the current culture, and a null other or Name throws here rather
        // than returning false.
        if (Name.CompareTo(other.Name) == 0) {
            return true;
        }

        return false;
    }
}

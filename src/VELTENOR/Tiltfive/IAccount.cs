/*
 * A player account exposing a name and comparable with other accounts through IEquatable.
 */
using System;

namespace VELTENOR.Tiltfive {
  public interface IAccount : IEquatable<IAccount> {
    string Name { get; }
  }
}

/*
 * Account sign-in service: RequestAccount calls its handler when finished, Update takes frame
 * time, and two events report sign-in state and account changes.
 */
using System;
using System.Collections.Generic;

namespace VELTENOR.Tiltfive {
  public interface IAccountService {
    bool IsSignedIn { get; }
    bool HasNetworkServices { get; }
    IAccount Account { get; }
    void RequestAccount(bool networkServicesRequired, Action requestFinishHandler);
    void RequestFriends(Action<IEnumerable<IAccount>> requestFinishHandler);
    void Update(float deltaTime);
    event Action<bool, bool> OnSignedInStateChanged;
    event Action OnAccountChanged;
  }
}

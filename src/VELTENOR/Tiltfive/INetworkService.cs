/*
 * Reports network availability and Wi-Fi status, raising an event when the state changes.
 */
using System;

namespace VELTENOR.Tiltfive {
  public interface INetworkService {
    bool IsNetworkAvailable { get; }
    bool IsNetworkWifi { get; }
    void Update(float deltaTime);
    event Action<bool> OnNetworkStateChanged;
  }
}

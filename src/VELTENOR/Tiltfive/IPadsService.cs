/*
 * Manages gamepads: RequestPads asks for a count and calls back when done, and an event reports
 * count changes.
 */
using System;

namespace VELTENOR.Tiltfive {
  public interface IPadsService {
    int PadsCount { get; }
    IPad Pad(int index);
    void DisconnectPad(int index);
    void RequestPads(int count, Action requestFinishHandler);
    void Update(float deltaTime);
    event Action OnPadsCountChanged;
  }
}

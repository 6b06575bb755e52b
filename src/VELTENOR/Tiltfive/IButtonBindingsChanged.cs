/*
 * Event-system handler told which player's button bindings changed.
 */
using UnityEngine.EventSystems;

namespace VELTENOR.Tiltfive {
  public interface IButtonBindingsChanged : IEventSystemHandler {
    void OnChanged(int playerIndex);
  }
}

/*
 * Event-system handler notified through OnValueChanged when a value changes.
 */
using UnityEngine.EventSystems;

namespace VELTENOR.Tiltfive {
  public interface IValueChanged : IEventSystemHandler {
    void OnValueChanged();
  }
}

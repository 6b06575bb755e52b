/*
 * Event-system handler notified, without arguments, when localization changes.
 */
using UnityEngine.EventSystems;

namespace VELTENOR.Tiltfive {
  public interface ILocalizationChanged : IEventSystemHandler {
    void OnChanged();
  }
}

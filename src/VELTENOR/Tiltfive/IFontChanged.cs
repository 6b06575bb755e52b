/*
 * Event-system handler notified, without arguments, when fonts change.
 */
using UnityEngine.EventSystems;

namespace VELTENOR.Tiltfive {
  public interface IFontChanged : IEventSystemHandler {
    void OnChanged();
  }
}

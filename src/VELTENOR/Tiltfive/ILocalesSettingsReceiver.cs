/*
 * Exposes locale settings through a read-only property named Get.
 */
namespace VELTENOR.Tiltfive {
  public interface ILocalesSettingsReceiver {
    LocalesSettings Get { get; }
  }
}

/*
 * A performance mode switch set with SetActive and read through IsActive.
 */
namespace VELTENOR.Tiltfive {
  public interface IPerfomanceMode {
    bool IsActive { get; }
    void SetActive(bool active);
  }
}

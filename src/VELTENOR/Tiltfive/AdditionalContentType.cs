/*
 * Names the seasonal content variants, with None as the zero default.
 */
namespace VELTENOR.Tiltfive {
  public enum AdditionalContentType {
    None = 0,
    Halloween = 1,
    Christmas = 2,
  }
}

/*
 * Names hex field settings, numbered from zero starting with City.
 */
namespace VELTENOR.Tiltfive {
  public enum HexFieldType {
    City = 0,
    RoofTop,
    TrainStation,
    Venice,
  }
}

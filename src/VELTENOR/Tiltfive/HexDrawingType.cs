/*
 * Names hex drawing patterns; None is -1, leaving consecutive values from zero, so Target2 is 18
 * and Target1 is 19.
 */
namespace VELTENOR.Tiltfive {
  public enum HexDrawingType {
    None = -1,
    Background1 = 0,
    Background2,
    Background3,
    Background4,
    Floor1,
    Floor2,
    Floor3,
    Floor4,
    Floor5,
    Floor6,
    Mandala,
    Quake1,
    Quake2,
    Quake3,
    Quake4,
    RhinoHeightmap,
    Spikes,
    SpikesColor,
    Target2,
    Target1,
  }
}

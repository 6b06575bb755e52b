/*
 * Lists animation phases; Empty is zero, the default for an unset value.
 */
namespace VELTENOR.Tiltfive {
  public enum AnimationState {
    Empty = 0,
    Appear = 1,
    Idle = 2,
  }
}

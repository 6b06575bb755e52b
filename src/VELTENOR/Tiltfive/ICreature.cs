/*
 * Something with health that can take damage, passed by reference, or be killed.
 */
namespace VELTENOR.Tiltfive {
  using VELTENOR.Entities;

  public interface ICreature {
    float Health { get; }
    bool IsAlive { get; }

    void TakeDamage(ref DamageData damageData);
    void Kill();
  }
}

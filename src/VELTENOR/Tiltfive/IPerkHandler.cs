/*
 * Runs a perk on a hero through start, per-frame update and finish calls, reporting activity
 * through IsActive.
 */
namespace VELTENOR.Tiltfive {
  public interface IPerkHandler {
    bool IsActive { get; }
    void OnStart(HeroController hero, PerkConfig info);
    void OnUpdate(HeroController hero, PerkConfig info, float deltaTime);
    void OnFinish(HeroController hero, PerkConfig info);
  }
}

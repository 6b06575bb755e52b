/*
 * Forces every alive turret in TdManager to reload its weapon once when the perk starts; update
 * and finish do nothing.
 */
namespace PerkHandlers
{
    public class ReloadTurrets : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            foreach (var turret in SceneSingletonBehaviour<TdManager>.Instance.AliveTurrets)
            {
                turret.GetWeapon().ForceReload();
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {}
    }
}

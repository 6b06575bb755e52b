/*
 * Gives each alive player hero a random weapon from the current wave when the event starts.
 */
namespace GameEventsHandlers
{
    public class ChangeWeapon : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            foreach (var hero in HeroesManager.Instance.AlivePlayerHeroes)
            {
                // Drawn once per hero, so heroes can end up with different weapons; a None result
                // leaves that hero's weapon unchanged.
                var weapon = BonusesManager.Instance.GetCurrentWaveRandomWeapon();
                if (weapon != WeaponType.None)
                {
                    hero.SetWeapon(weapon, false);
                }
            }
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}

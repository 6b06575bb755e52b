/*
 * Refills the magazine of each alive player hero's current weapon to its full size when the event
 * starts.
 */
namespace GameEventsHandlers
{
    public class FullAmmo : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            foreach (var hero in HeroesManager.Instance.AlivePlayerHeroes)
            {
                var weapon = hero.GetWeapon();
                // Heroes without a weapon are skipped.
                if (weapon != null)
                {
                    weapon.MagazineBullets = weapon.MagazineSize;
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

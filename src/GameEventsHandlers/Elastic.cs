/*
 * Applies the Unstoppable perk to every alive player hero through the perks manager when the event
 * starts; dead heroes get nothing, and update and finish are empty.
 */
namespace GameEventsHandlers
{
    public class Elastic : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            foreach (var hero in HeroesManager.Instance.AlivePlayerHeroes)
            {
                PerksManager.Instance.UsePerk(hero, PerkType.Unstoppable, false);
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

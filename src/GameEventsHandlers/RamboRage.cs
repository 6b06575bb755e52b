/*
 * Sets Rambo on every alive player hero when the event starts and clears it on finish for the
 * heroes that are alive at that point.
 */
namespace GameEventsHandlers
{
    public class RamboRage : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            foreach (var hero in HeroesManager.Instance.AlivePlayerHeroes)
            {
                hero.Rambo = true;
            }
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
            foreach (var hero in HeroesManager.Instance.AlivePlayerHeroes)
            {
                hero.Rambo = false;
            }
        }
    }
}

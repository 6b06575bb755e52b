/*
 * Turns on FlipSticks for every player hero while the event runs and turns it off again when it
 * finishes.
 */
namespace GameEventsHandlers
{
    public class FlipSticks : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            // All player heroes, dead ones included, so the reset in OnFinish reaches every hero
            // set here.
            foreach (var hero in HeroesManager.Instance.AllPlayerHeroes)
            {
                hero.FlipSticks = true;
            }
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
            foreach (var hero in HeroesManager.Instance.AllPlayerHeroes)
            {
                hero.FlipSticks = false;
            }
        }
    }
}

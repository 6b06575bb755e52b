/*
 * Turns on FlipControls for every player hero while the event runs and turns it off again when it
 * finishes.
 */
namespace GameEventsHandlers
{
    public class FlipControls : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            // Uses all player heroes, not only alive ones, so this loop and the one in OnFinish
            // cover the same heroes.
            foreach (var hero in HeroesManager.Instance.AllPlayerHeroes)
            {
                hero.FlipControls = true;
            }
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
            foreach (var hero in HeroesManager.Instance.AllPlayerHeroes)
            {
                hero.FlipControls = false;
            }
        }
    }
}

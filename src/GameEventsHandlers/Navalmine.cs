/*
 * Spawns one NavalExploding arena unit through the arena units manager when the event starts;
 * nothing else happens.
 */
namespace GameEventsHandlers
{
    public class Navalmine : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            ArenaUnitsManager.Instance.Instantiate(ArenaUnitType.NavalExploding);
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}

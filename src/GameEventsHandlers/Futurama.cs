/*
 * Spawns one NibblersShit arena unit through the arena units manager when the event starts;
 * nothing else happens.
 */
namespace GameEventsHandlers
{
    public class Futurama : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            ArenaUnitsManager.Instance.Instantiate(ArenaUnitType.NibblersShit);
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}

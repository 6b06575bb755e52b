/*
 * Spawns one Hammer arena unit through the arena units manager when the event starts; nothing else
 * happens.
 */
namespace GameEventsHandlers
{
    public class Thor : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            ArenaUnitsManager.Instance.Instantiate(ArenaUnitType.Hammer);
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}

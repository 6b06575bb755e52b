/*
 * Spawns one Satellite arena unit through the arena units manager when the event starts; nothing
 * else happens.
 */
namespace GameEventsHandlers
{
    public class Sputnik : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            ArenaUnitsManager.Instance.Instantiate(ArenaUnitType.Satellite);
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}

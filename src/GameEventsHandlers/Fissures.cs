/*
 * Sets the arena units manager's FissuresPerSpawn to 10 when the event starts; OnFinish leaves
 * that value in place.
 */
namespace GameEventsHandlers
{
    public class Fissures : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            ArenaUnitsManager.Instance.FissuresPerSpawn = 10;
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}

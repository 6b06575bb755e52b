/*
 * Sets the arena units manager's KillUnits flag when the event starts; OnFinish leaves the flag as
 * it is.
 */
namespace GameEventsHandlers
{
    public class Badaboom : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            ArenaUnitsManager.Instance.KillUnits = true;
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}

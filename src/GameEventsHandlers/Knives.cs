/*
 * Spawns Swords arena units: one at start, one for each full second of updates, and one more on
 * finish.
 */
namespace GameEventsHandlers
{
    public class Knives : IGameEventHandler
    {
        /// <summary>
        /// Seconds since the last spawn; it is reset to zero rather than reduced, so with 0.3 s
        /// frames the spawn lands at 1.2 s and the extra 0.2 s is dropped.
        /// </summary>
        private float timeSinceLastAsk;

        public void OnStart(GameEventConfig info)
        {
            ArenaUnitsManager.Instance.Instantiate(ArenaUnitType.Swords);
            timeSinceLastAsk = 0f;
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
            timeSinceLastAsk += deltaTime;
            if (timeSinceLastAsk >= 1f)
            {
                ArenaUnitsManager.Instance.Instantiate(ArenaUnitType.Swords);
                timeSinceLastAsk = 0f;
            }
        }

        public void OnFinish(GameEventConfig info)
        {
            ArenaUnitsManager.Instance.Instantiate(ArenaUnitType.Swords);
        }
    }
}

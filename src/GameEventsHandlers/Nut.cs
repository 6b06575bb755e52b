/*
 * Spawns one Nut arena unit when the event starts, except in Td mode, where the event does nothing
 * at all.
 */
namespace GameEventsHandlers
{
    public class Nut : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            if (GameManager.Instance.CurrentGameMode != ModeType.Td)
            {
                ArenaUnitsManager.Instance.Instantiate(ArenaUnitType.Nut);
            }
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}

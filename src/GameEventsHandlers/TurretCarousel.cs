/*
 * In Td mode only, reloads every alive turret of TdManager when the event starts; in any other
 * mode the event does nothing.
 */
namespace GameEventsHandlers
{
    public class TurretCarousel : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            if (GameManager.Instance.CurrentGameMode == ModeType.Td)
            {
                foreach (var turret in TdManager.Instance.AliveTurrets)
                {
                    turret.Reload();
                }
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
